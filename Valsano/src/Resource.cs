/*
 * Empty subclass exposing the Android designer resource IDs under this namespace.
 */
using Android.Runtime;

namespace Valsano
{
    public class Resource : _Microsoft.Android.Resource.Designer.Resource
    {
    }
}
