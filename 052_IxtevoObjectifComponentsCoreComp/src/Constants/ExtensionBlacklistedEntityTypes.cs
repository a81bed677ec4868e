/*
 * Lists the full type names of nine diagram wrapper types, filled once by the static constructor
 * before the field is first read.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    using System.Collections.Generic;

    public static class ExtensionBlacklistedEntityTypes
    {
        /// <summary>
        /// Readonly stops reassignment only; the List behind the IList can still be changed by
        /// callers.
        /// </summary>
        public static readonly IList<string> EntitiesOrWrappers;

        static ExtensionBlacklistedEntityTypes()
        {
            // Entries must match namespace-qualified type names exactly, as each is a plain string
            // and no type is loaded to check it.
            EntitiesOrWrappers = new List<string>
            {
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram",
                "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram",
                "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram",
                "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram",
                "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram",
                "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram",
                "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram",
                "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
                "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"
            };
        }
    }
}
