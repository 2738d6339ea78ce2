// Stand-in for the CommunityToolkit.Maui package, which no registry serves.
// The app names these namespaces in `using` directives but calls nothing in them; each holds one
// empty class so that the namespace exists.
namespace CommunityToolkit.Maui.Behaviors
{
    public static class BehaviorsNamespace
    {
    }
}

namespace CommunityToolkit.Maui.Extensions
{
    public static class ExtensionsNamespace
    {
    }
}

namespace CommunityToolkit.Maui.Core.Extensions
{
    public static class CoreExtensionsNamespace
    {
    }
}
