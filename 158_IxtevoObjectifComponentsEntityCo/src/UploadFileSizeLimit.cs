/*
 * Upload size limit modes; Inherited is 0 and so the default.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum UploadFileSizeLimit
    {
        Inherited = 0,
        Disabled = 1,
        Limited = 2,
    }
}
