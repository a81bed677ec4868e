/*
 * Holds 18 string constants, each the namespace-qualified name of a diagram, lane, region or lane
 * node reference revision wrapper type. The values are plain strings, so they create no
 * compile-time reference to those types, and a misspelt value only shows when a lookup by name
 * fails at run time. As const fields they are copied into every caller at compile time, so
 * changing a value means rebuilding the assemblies that use it. Namespace segments differ between
 * components, for example RequirementEntityWrapperRevisions, GoalEntityWrapperRevisions and
 * ModelActivityEntityWrappersRevisions, so the names cannot be built from one pattern.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants
{
    /// <summary>
    /// Use the member names as they stand: ModelActivityDiagramRevision holds the name of a type
    /// called ActivityDiagramRevision, so a member name need not equal the last segment of its
    /// value. The class is not static but has only constants, so an instance carries nothing.
    /// </summary>
    public class WrapperRevisionTypeNames
    {
        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityLaneNodeReferenceRevision"/>.
        /// </summary>
        public const string ActivityLaneNodeReferenceRevision = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityLaneNodeReferenceRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityLaneRevision"/>.
        /// </summary>
        public const string ActivityLaneRevision = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityLaneRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityRegionRevision"/>.
        /// </summary>
        public const string ActivityRegionRevision = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityRegionRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramLaneNodeReferenceRevision"/>.
        /// </summary>
        public const string BlockDiagramLaneNodeReferenceRevision = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramLaneNodeReferenceRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramLaneRevision"/>.
        /// </summary>
        public const string BlockDiagramLaneRevision = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramLaneRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRegionRevision"/>.
        /// </summary>
        public const string BlockDiagramRegionRevision = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRegionRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision"/>.
        /// </summary>
        public const string BlockDiagramRevision = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockDiagramRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision"/>.
        /// </summary>
        public const string ClassDiagramRevision = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision"/>.
        /// </summary>
        public const string InternalBlockDiagramRevision = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.InternalBlockDiagramRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision"/>.
        /// </summary>
        public const string GoalDiagramRevision = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision"/>.
        /// </summary>
        public const string ModelActivityDiagramRevision = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision"/>.
        /// </summary>
        public const string PackageDiagramRevision = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision"/>.
        /// </summary>
        public const string RequirementsDiagramRevision = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision"/>.
        /// </summary>
        public const string SystemContextDiagramRevision = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramLaneNodeReferenceRevision"/>.
        /// </summary>
        public const string RequirementsDiagramLaneNodeReferenceRevision = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramLaneNodeReferenceRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramLaneRevision"/>.
        /// </summary>
        public const string RequirementsDiagramLaneRevision = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramLaneRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRegionRevision"/>.
        /// </summary>
        public const string RequirementsDiagramRegionRevision = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRegionRevision";

        /// <summary>
        /// The <see cref="Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision"/>.
        /// </summary>
        public const string UseCaseDiagramRevision = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision";
    }
}
