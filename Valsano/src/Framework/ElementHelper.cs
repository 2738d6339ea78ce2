/*
 * On iOS only, walks up from an item to the ancestor sitting directly under a CollectionView and
 * calls PlatformSizeChanged on it to prompt a re-measure.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;

namespace Valsano.Framework;

public static class ElementHelper
{
    public static void RaisePlatformSizeChangedForCollectionViewItem(object item)
    {
        if (Microsoft.Maui.Devices.DeviceInfo.Platform == Microsoft.Maui.Devices.DevicePlatform.iOS)
        {
            if (item is Element element)
            {
                var parent = element.Parent;
                // The exact type check skips CollectionView subclasses; with no match the walk
                // ends at the topmost ancestor.
                while (parent.Parent != null && parent.Parent.GetType() != typeof(CollectionView))
                    parent = parent.Parent;

                if (parent is VisualElement view)
                {
                    view.PlatformSizeChanged();
                }
            }
        }
    }
}
