// Replacement for Caliburn.Micro.Maui, which no registry serves: finds a view for a view model by
// name (Valsano.ViewModels.XViewModel gives Valsano.Views.XView) and binds the two.
using System;
using System.Linq;
using Microsoft.Maui.Controls;

namespace Caliburn.Micro.Maui
{
    public static class ViewLocator
    {
        public static Type LocateTypeForModelType(Type modelType)
        {
            var viewTypeName = modelType.FullName.Replace(".ViewModels.", ".Views.");
            if (viewTypeName.EndsWith("ViewModel"))
            {
                viewTypeName = viewTypeName.Substring(0, viewTypeName.Length - "Model".Length);
            }

            return modelType.Assembly.GetType(viewTypeName)
                   ?? AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(viewTypeName)).FirstOrDefault(x => x != null);
        }

        /// <summary>
        /// A model with no view gets a label that says so, as Caliburn.Micro shows.
        /// </summary>
        public static BindableObject LocateForModelType(Type modelType, BindableObject displayLocation, object context)
        {
            var viewType = LocateTypeForModelType(modelType);
            if (viewType == null)
            {
                return new ContentView { Content = new Label { Text = $"Cannot find view for {modelType}." } };
            }

            return (BindableObject)Activator.CreateInstance(viewType);
        }

        public static BindableObject LocateForModel(object model, BindableObject displayLocation, object context)
        {
            return LocateForModelType(model.GetType(), displayLocation, context);
        }
    }

    public static class ViewModelBinder
    {
        /// <summary>
        /// Sets the view model as the view's binding context, shows its display name as a page's
        /// title unless the page sets one, and tells a view aware model of its view.
        /// </summary>
        public static void Bind(object viewModel, BindableObject view, object context)
        {
            view.BindingContext = viewModel;

            if (viewModel is IHaveDisplayName && view is Page page && !page.IsSet(Page.TitleProperty))
            {
                page.SetBinding(Page.TitleProperty, nameof(IHaveDisplayName.DisplayName));
            }

            if (viewModel is IViewAware viewAware)
            {
                viewAware.AttachView(view, context);
            }
        }
    }

    /// <summary>
    /// Bind.Model binds an existing view to the model it is given.
    /// </summary>
    public static class Bind
    {
        public static readonly BindableProperty ModelProperty =
            BindableProperty.CreateAttached("Model", typeof(object), typeof(Bind), null, propertyChanged: OnModelChanged);

        public static object GetModel(BindableObject view) => view.GetValue(ModelProperty);

        public static void SetModel(BindableObject view, object value) => view.SetValue(ModelProperty, value);

        private static void OnModelChanged(BindableObject view, object oldValue, object newValue)
        {
            if (newValue != null && newValue != view.BindingContext)
            {
                ViewModelBinder.Bind(newValue, view, null);
            }
        }
    }

    /// <summary>
    /// View.Model shows, inside a content view or page, the view located for the model it is given.
    /// </summary>
    public static class View
    {
        public static readonly BindableProperty ModelProperty =
            BindableProperty.CreateAttached("Model", typeof(object), typeof(View), null, propertyChanged: OnModelChanged);

        public static object GetModel(BindableObject host) => host.GetValue(ModelProperty);

        public static void SetModel(BindableObject host, object value) => host.SetValue(ModelProperty, value);

        private static void OnModelChanged(BindableObject host, object oldValue, object newValue)
        {
            if (newValue == null)
            {
                return;
            }

            var view = ViewLocator.LocateForModel(newValue, host, null);
            ViewModelBinder.Bind(newValue, view, null);

            switch (host)
            {
                case ContentView contentView:
                    contentView.Content = view as Microsoft.Maui.Controls.View;
                    break;
                case ContentPage contentPage:
                    contentPage.Content = view as Microsoft.Maui.Controls.View;
                    break;
            }
        }
    }
}
