/*
 * Platform details an implementation exposes: app version text and platform name.
 */
namespace Valsano.Common.Interfaces
{
    public interface IPlatformMeta
    {
        string AppVersionNumber { get; }
        string PlatformName { get; }
    }
}
