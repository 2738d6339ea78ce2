/*
 * Club with name and id; only IsActive raises PropertyChanged, so bound views see its changes but
 * not those to Name or Id.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Valsano.Common
{
    public class ValsanoClub : INotifyPropertyChanged
    {
        private bool _isActive;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; set; }
        public string Id { get; set; }
        public bool IsActive
        {
            get => this._isActive;
            set
            {
                this._isActive = value;
                this.OnPropertyChanged();
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
