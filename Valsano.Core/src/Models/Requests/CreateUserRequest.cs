/*
 * Carries only the username for creating a user.
 */
namespace Valsano.Core.Models.Requests
{
    public class CreateUserRequest
    {
        public string Username { get; set; }
    }
}
