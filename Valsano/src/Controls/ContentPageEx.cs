/*
 * Lets a page's toolbar be set through a bindable list: each time that property changes, the
 * page's toolbar is cleared and refilled from the new list.
 */
using System.Collections;
using Caliburn.Micro.Maui;

namespace Valsano.Controls;

public class ContentPageEx : ContentPage
{
    public static readonly BindableProperty ToolbarItemsBindableProperty = BindableProperty.Create(
        nameof(ToolbarItemsBindableProperty), typeof(IList<ToolbarItem>), typeof(ContentPageEx), default(IList<ToolbarItem>),
        propertyChanged: OnToolbarItemsChanged);

    public IList<ToolbarItem> ToolbarItemsBindable {
        get => (IList<ToolbarItem>)GetValue(ToolbarItemsBindableProperty);
        set => SetValue(ToolbarItemsBindableProperty, value);
    }

    private static void OnToolbarItemsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var view = bindable as ContentPageEx;
        // Clearing first means a null or non-list value leaves an empty toolbar; later edits
        // inside the same list are not copied, since only reassigning the property runs this.
        view.ToolbarItems.Clear();
        var items = newValue as IList<ToolbarItem>;
        if (items != null) {
            foreach (var item in items)
                view.ToolbarItems.Add(item);
        }
    }
}
