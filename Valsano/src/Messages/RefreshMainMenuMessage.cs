/*
 * Message with no data; only its type is sent, as a signal to refresh the main menu.
 */
namespace Valsano.Messages
{
    public class RefreshMainMenuMessage
    {
    }
}
