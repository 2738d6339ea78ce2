/*
 * Has the same three name fields as UpdateAccountRequest, used here for updating a user.
 */
namespace Valsano.Core.Models.Requests
{
    public class UpdateUserRequest
    {
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
