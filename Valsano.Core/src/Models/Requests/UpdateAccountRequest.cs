/*
 * Carries the username and the first and last names for an account update.
 */
namespace Valsano.Core.Models.Requests
{
    public class UpdateAccountRequest
    {
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
