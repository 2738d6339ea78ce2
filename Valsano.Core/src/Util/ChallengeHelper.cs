/*
 * Splits region strings into two integer ID lists, returned as a named tuple, depending on whether
 * each entry contains a hyphen.
 */
namespace Valsano.Core.Util
{
    public static class ChallengeHelper
    {
        public static (List<int> Valsanoners, List<int> Volunteers) GetRegions(List<string> regions)
        {
            List<int> valsanoners = new List<int>();
            List<int> volunteers = new List<int>();
            foreach (string region in regions)
            {
                string[] ids = region.Split('-');
                // Without a hyphen the whole entry is parsed; otherwise only the piece after the
                // first hyphen is used, so "3-7" adds 7 to volunteers.
                if (ids.Length == 1)
                {
                    valsanoners.Add(int.Parse(ids[0]));
                }
                else
                {
                    volunteers.Add(int.Parse(ids[1]));
                }
            }

            return (Valsanoners: valsanoners, Volunteers: volunteers);
        }
    }
}
