/*
 * Import outcome codes; with no explicit values, Inserted is 0 and Information is 6.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData
{
    public enum ArtefactImportResult
    {
        Inserted, 
        Updated, 
        Unchanged,
        SkippedDueToAnError, 
        SkippedDueToTheImportSettings,
        Deleted,
        Information
    }
}
