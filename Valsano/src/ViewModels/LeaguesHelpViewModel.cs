/*
 * Help screen for leagues that only sets its title.
 */
using Caliburn.Micro;

namespace Valsano.ViewModels
{
    public class LeaguesHelpViewModel : Screen
    {
        public LeaguesHelpViewModel()
        {
            this.DisplayName = "Leagues Help";
        }
    }
}
