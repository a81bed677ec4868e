/*
 * Names the directory groups an assembly search can cover, one value per group.
 */
namespace Ixtevo.RiaFramework.RiaAssemblyService
{
    public enum AssemblySearchOption
    {
        ApplicationDirectory,
        ApplicationSubDirectories,
        ThirdPartyDirectories,
        ComponentsDirectories,
        CoreComponentDirectories,
        ExtensionsDirectories
    }
}
