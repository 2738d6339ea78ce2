// Replacement for Caliburn.Micro.Maui, which no registry serves: the application base class that
// wires Caliburn.Micro's IoC to the app's container and shows the root view for a view model.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;

namespace Caliburn.Micro.Maui
{
    public class MauiApplication : Application
    {
        /// <summary>
        /// Hands the app's container to IoC and lets the app register its services.
        /// </summary>
        protected void Initialize()
        {
            IoC.GetInstance = GetInstance;
            IoC.GetAllInstances = GetAllInstances;
            IoC.BuildUp = BuildUp;

            Configure();
        }

        protected virtual void Configure()
        {
        }

        protected virtual object GetInstance(Type service, string key)
        {
            return Activator.CreateInstance(service);
        }

        protected virtual IEnumerable<object> GetAllInstances(Type service)
        {
            return new[] { Activator.CreateInstance(service) };
        }

        protected virtual void BuildUp(object instance)
        {
        }

        /// <summary>
        /// Called with the navigation page that the root view holds, before any view model that
        /// navigates is resolved.
        /// </summary>
        protected virtual void PrepareViewFirst(NavigationPage navigationPage)
        {
        }

        protected Task DisplayRootViewForAsync<TViewModel>()
        {
            return DisplayRootViewForAsync(typeof(TViewModel));
        }

        /// <summary>
        /// The view is built first, so that its navigation page can be handed to PrepareViewFirst
        /// before the view model and its services are resolved; a view without one is wrapped in a
        /// new navigation page.
        /// </summary>
        protected async Task DisplayRootViewForAsync(Type viewModelType)
        {
            var view = (Page)ViewLocator.LocateForModelType(viewModelType, null, null);
            var navigationPage = FindNavigationPage(view);
            if (navigationPage == null)
            {
                navigationPage = new NavigationPage(view);
            }

            PrepareViewFirst(navigationPage);

            var viewModel = IoC.GetInstance(viewModelType, null);
            ViewModelBinder.Bind(viewModel, view, null);

            MainPage = view.Parent as Page ?? view;

            if (viewModel is IActivate activate)
            {
                await activate.ActivateAsync();
            }
        }

        private static NavigationPage FindNavigationPage(Page page)
        {
            return page switch
            {
                NavigationPage navigationPage => navigationPage,
                FlyoutPage flyoutPage => FindNavigationPage(flyoutPage.Detail),
                TabbedPage tabbedPage => tabbedPage.Children.Select(FindNavigationPage).FirstOrDefault(x => x != null),
                _ => null
            };
        }
    }
}
