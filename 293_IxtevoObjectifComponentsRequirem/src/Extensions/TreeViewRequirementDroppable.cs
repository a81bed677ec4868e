/*
 * Decides whether a dragged requirement may be dropped on a tree target and which rights the move
 * needs. IsDroppableOn checks in a fixed order. It refuses the requirement's current owner. Test
 * case targets depend on whether a verify relationship can be created, and specification targets
 * on whether a SpecHierarchy relationship can. Packages and element groups are accepted, and every
 * other target is refused. The two rights methods ask for Write access on the dragged element for
 * group, test case and specification targets. Test case targets also need the function-scope right
 * to create the verify relationship.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop.DragDropElementExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions
{
	/// <summary>
	/// See inherited method documentation. Used for requirements now, see <see cref="SystemRequirementViewModel"/>.
	/// </summary>
	public class TreeViewRequirementDroppable : ViewModelDroppable<SystemRequirementViewModel, ViewModel>
	{
		/// <summary>
		/// Targets are recognised by comparing against these fully qualified view model type names,
		/// passed as strings.
		/// </summary>
		private const string ElementGroupModelType = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupViewModel";
		private const string PackageViewModelType = "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel";

		//Test case elements
		private const string TestCaseModelType = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseViewModel";
		private const string TestCaseNodeModelType = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.TestCaseNodeViewModel";

		//Specification elements
		private const string SpecificationPaneModelType = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.SpecificationPaneModel";
		private const string SystemSpecificationViewModelType = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.SystemSpecificationViewModel";
		private const string SpecHierarchyViewModelType = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.SpecHierarchyViewModel";
		private const string SystemSpecHierarchyViewModelType = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels.SystemSpecHierarchyViewModel";

		/// <inheritdoc />
		public override bool IsDroppableOn(SystemRequirementViewModel dragViewModel, ViewModel targetViewModel, DragDropType dropType)
		{
			// Prevent drag drop to own parent
			if (dragViewModel.OwnerEntityId != null && dragViewModel.OwnerEntityId.EqualsIgnoreVersion(targetViewModel.EntityId))
			{
				// A requirement with a null owner skips this check. Owner and target ids are
				// compared ignoring version.
				return false;
			}

			// The test case id comes either from a test case context view model or from a node
			// whose semantic element is a test case. The same out variable is reused for both
			// lookups.
			if (targetViewModel.TryGetContextViewModelEntityId(TestCaseModelType, out EntityId verifiedRequirementEntityId) ||
				targetViewModel.TryGetNodeSemanticElement(TestCaseNodeModelType, out verifiedRequirementEntityId))
			{
				// For test case targets this result is final, so a test case never falls through
				// to the package or group checks.
				return verifiedRequirementEntityId.CanCreateRelationship(dragViewModel.EntityId, "TestCaseVerifyReqRshp", true);
			}

			//If the target is a specification, check if we can create a new SpecHierarchy relationship
			if (targetViewModel.TryGetContextViewModelEntityId(SpecificationPaneModelType, out EntityId entityId) ||
				targetViewModel.TryGetContextViewModelEntityId(SystemSpecificationViewModelType, out entityId) ||
				targetViewModel.TryGetContextViewModelEntityId(SpecHierarchyViewModelType, out entityId) ||
				targetViewModel.TryGetContextViewModelEntityId(SystemSpecHierarchyViewModelType, out entityId))
			{
				// The four specification types are tried in order, and the first match supplies
				// the entity id.
				return entityId.CanCreateRelationship(dragViewModel.EntityId, "SpecHierarchy", true);
			}

			// Packages are accepted without any relationship check once the owner check has
			// passed.
			if (targetViewModel.IsViewModel(PackageViewModelType))
			{
				return true;
			}

			// Element groups return true; any target not matched above returns false.
			return targetViewModel.IsViewModel(ElementGroupModelType);
		}

		/// <inheritdoc />
		public override AccessKind GetRequiredDragViewModelAccessKindForMove(ViewModel dragViewModel,
			ViewModel targetViewModel, DragDropType dropType)
		{
			// We need Update rights in case we are dropping into an element group, a test case or a specification element.
			if (targetViewModel.IsViewModel(ElementGroupModelType) ||
				targetViewModel.IsViewModel(TestCaseModelType) ||
				targetViewModel.IsViewModel(TestCaseNodeModelType) || 
				targetViewModel.IsViewModel(SpecificationPaneModelType) ||
				targetViewModel.IsViewModel(SystemSpecificationViewModelType) ||
				targetViewModel.IsViewModel(SpecHierarchyViewModelType) ||
				targetViewModel.IsViewModel(SystemSpecHierarchyViewModelType))
			{
				// Packages are not in this list, so a drop on a package uses the base rule.
				return AccessKind.Write;
			}

			// Other targets fall back to the base rule for the dragged element's access kind.
			return base.GetRequiredDragViewModelAccessKindForMove(dragViewModel, targetViewModel, dropType);
		}

		/// <inheritdoc />
		public override bool HasTargetViewModelFunctionalScopeRightForMove(ViewModel dragViewModel, ViewModel castedTargetViewModel,
		    DragDropType dropType)
		{
			// Only test case targets get this extra right check. Specification, group and package
			// targets keep the base functional-scope rule.
			if (castedTargetViewModel.IsViewModel(TestCaseModelType) ||
				castedTargetViewModel.IsViewModel(TestCaseNodeModelType))
			{
				return HasFunctionScopeRightToCreateTestCaseVerifyReqRshp();
			}

			return base.HasTargetViewModelFunctionalScopeRightForMove(dragViewModel, castedTargetViewModel, dropType);
		}
	}
}
