/*
 * Message with no data; only its type is sent, as a signal to refresh the profile.
 */
namespace Valsano.Messages
{
    public class RefreshProfileMessage
    {
    }
}
