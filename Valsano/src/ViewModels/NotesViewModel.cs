/*
 * Edits one free-text note kept as JSON in storage. Each activation reloads the text into Content,
 * and Save writes Content back as a Notes object and then navigates back.
 */
using Caliburn.Micro;
using Valsano.Common;
using Valsano.Core.Framework;
using Valsano.Data;

namespace Valsano.ViewModels
{
    public class NotesViewModel : Screen
    {
        private string _content;
        private readonly IStorage _storage;
        private readonly IToastProvider _toastProvider;
        private readonly INavigator _navigator;

        public string Content
        {
            get => _content;
            set
            {
                _content = value;
                NotifyOfPropertyChange(() => Content);
            }
        }

        public NotesViewModel(IStorage storage, IToastProvider toastProvider, INavigator navigator)
        {
            _storage = storage;
            _toastProvider = toastProvider;
            _navigator = navigator;
            DisplayName = "Notes";
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The note reloads on every activation, so edits left unsaved on an earlier visit are
            // replaced by the stored text.
            Load();
            return base.OnActivateAsync(cancellationToken);
        }

        public async Task Save()
        {

            try
            {
                var notes = new Notes
                {
                    Text = Content
                };

                _storage.SaveJson(notes, Filename.Notes);
                await _navigator.GoBack(true);
            }
            catch
            {
                // An exception from either the write or the navigation lands here, and the screen
                // stays open with the text intact.
                _toastProvider.Show("Failed to save", true);
            }
        }

        private void Load()
        {
            try
            {
                var notes = _storage.LoadJson<Notes>(Filename.Notes);
                Content = notes.Text;
            }
            catch
            {
                // Any load failure, including a missing file or a null result whose Text read
                // throws, leaves an empty note.
                Content = string.Empty;
            }
        }
    }
}
