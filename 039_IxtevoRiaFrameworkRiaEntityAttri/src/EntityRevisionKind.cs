/*
 * Lists revision kinds with signed values; Invalid follows Create, so it equals 2.
 */
namespace Ixtevo.RiaFramework.RiaEntityAttributes
{
    public enum EntityRevisionKind
    {
        Delete = -1,
        Update = 0,
        Create = 1,
        Invalid
    }
}
