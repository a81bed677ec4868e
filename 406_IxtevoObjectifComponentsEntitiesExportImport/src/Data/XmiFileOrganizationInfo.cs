namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Data
{
    /// <summary>
    /// Scan result for an organization export.
    /// </summary>
    public class XmiFileOrganizationInfo : XmiFileInfoBase
    {
    }
}
