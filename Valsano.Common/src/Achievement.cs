/*
 * Holds a name and a value for one achievement.
 */
namespace Valsano.Common
{
    public class Achievement
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
