// Replacement for Caliburn.Micro.Maui, which no registry serves: view model first navigation over
// a MAUI NavigationPage, with named parameters set onto the view model and screen activation.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace Caliburn.Micro.Maui
{
    /// <summary>
    /// This interface offers only going back and navigating to a view model, unlike
    /// Caliburn.Micro's, which also offers going back to the root and navigating straight to a
    /// view.
    /// </summary>
    public interface INavigationService
    {
        Task GoBackAsync(bool animated = true);
        Task NavigateToViewModelAsync(Type viewModelType, object parameter = null, bool animated = true);
        Task NavigateToViewModelAsync<TViewModel>(object parameter = null, bool animated = true);
    }

    public class NavigationPageAdapter : INavigationService
    {
        private readonly NavigationPage _navigationPage;

        public NavigationPageAdapter(NavigationPage navigationPage)
        {
            _navigationPage = navigationPage;
        }

        public async Task GoBackAsync(bool animated = true)
        {
            var page = await _navigationPage.PopAsync(animated);
            if (page?.BindingContext is IDeactivate deactivate)
            {
                await deactivate.DeactivateAsync(true);
            }

            if (_navigationPage.CurrentPage?.BindingContext is IActivate activate)
            {
                await activate.ActivateAsync();
            }
        }

        public Task NavigateToViewModelAsync<TViewModel>(object parameter = null, bool animated = true)
        {
            return NavigateToViewModelAsync(typeof(TViewModel), parameter, animated);
        }

        /// <summary>
        /// A dictionary's entries are set onto the view model's properties of the same names; any
        /// other parameter is set onto a property named Parameter, if there is one.
        /// </summary>
        public async Task NavigateToViewModelAsync(Type viewModelType, object parameter = null, bool animated = true)
        {
            var view = (Page)ViewLocator.LocateForModelType(viewModelType, null, null);
            var viewModel = IoC.GetInstance(viewModelType, null);

            if (parameter is IDictionary<string, object> values)
            {
                foreach (var value in values)
                {
                    SetProperty(viewModel, value.Key, value.Value);
                }
            }
            else if (parameter != null)
            {
                SetProperty(viewModel, "Parameter", parameter);
            }

            ViewModelBinder.Bind(viewModel, view, null);

            var previous = _navigationPage.CurrentPage?.BindingContext;
            await _navigationPage.PushAsync(view, animated);

            if (previous is IDeactivate deactivate)
            {
                await deactivate.DeactivateAsync(false);
            }

            if (viewModel is IActivate activate)
            {
                await activate.ActivateAsync();
            }
        }

        private static void SetProperty(object target, string name, object value)
        {
            var property = target.GetType().GetProperty(name);
            if (property == null || !property.CanWrite)
            {
                return;
            }

            property.SetValue(target, MessageBinder.CoerceValue(property.PropertyType, value));
        }
    }
}
