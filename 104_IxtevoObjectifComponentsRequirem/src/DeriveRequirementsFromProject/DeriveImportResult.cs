/*
 * Lists the three possible results of a derive import.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    internal enum DeriveImportResult
    {
        Created,
        Updated,
        Skipped
    }
}
