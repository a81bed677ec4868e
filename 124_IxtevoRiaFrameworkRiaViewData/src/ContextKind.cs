/*
 * Enumerates context kinds; Undefined comes first, so it is the default value.
 */
namespace Ixtevo.RiaFramework.RiaViewData
{
    public enum ContextKind
    {
	    Undefined,
	    None,
	    Project,
	    Organization
    }
}
