using System.Collections.Generic;

namespace Valsano.Common
{
    /// <summary>
    /// Holder for user profiles; the list starts empty rather than null.
    /// </summary>
    public class Users
    {
        public List<User> UserProfiles { get; set; }

        public Users()
        {
            UserProfiles = new List<User>();
        }
    }
}
