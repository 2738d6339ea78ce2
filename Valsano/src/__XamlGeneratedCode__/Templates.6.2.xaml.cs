using System.Runtime.CompilerServices;
using Xamarin.Forms.Xaml;

namespace __XamlGeneratedCode__ {

    public partial class __Type06b1f87bc6fa4980a1563c53693a6ecc : global::Xamarin.Forms.ResourceDictionary {
    }
}
