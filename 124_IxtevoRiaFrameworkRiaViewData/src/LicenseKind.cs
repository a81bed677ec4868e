/*
 * Enumerates license kinds; Unknown comes first, so it is the default value.
 */
namespace Ixtevo.RiaFramework.RiaViewData
{
    public enum LicenseKind
    {
        Unknown,
        FloatingClient,
        NamedUserClient
    }
}
