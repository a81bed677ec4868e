/*
 * Holds one list of 22 full type names, mixing entity classes and component wrapper types such as
 * diagrams.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    /// <summary>
    /// Nothing is computed here, so membership depends entirely on exact string entries.
    /// </summary>
    public static class MultiReviewConstants
    {
        /// <summary>
        /// This field is not readonly, so any caller can replace the whole sequence, and checking
        /// membership through it is a linear scan over the array. All nine diagram wrapper names in
        /// ExtensionBlacklistedEntityTypes also appear here. Entries must match full type names
        /// exactly, including interface names such as IPackage and IStateMachine.
        /// </summary>
        public static IEnumerable<string> ValidEntityTypes = new[]
        {
            "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.Document",
            "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal",
            "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementGroup",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
            "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block",
            "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram",
            "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram",
            "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram",
            "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram",
            "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram",
            "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram",
            "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram",
            "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateMachine"
        };
    }
}
