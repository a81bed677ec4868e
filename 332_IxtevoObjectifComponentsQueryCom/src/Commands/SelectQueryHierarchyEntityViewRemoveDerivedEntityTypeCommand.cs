/*
 * Removes a derived entity type from the select query hierarchy, with write access required. It is
 * offered only for a derived entity whose parent is also a hierarchy entity. After a localized
 * confirmation naming the entity, it asks that parent to drop the entity from its sub-entities.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
	[CommandPosition(2400)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class SelectQueryHierarchyEntityViewRemoveDerivedEntityTypeCommand : DeleteViewCmd<SelectQueryHierarchyEntityViewModel>
	{
		public override bool CanExecute(SelectQueryHierarchyEntityViewModel contextViewModel)
		{
			// Requiring this parent type matches the cast in DeleteViewModel; for any other parent
			// type, the delete would do nothing.
			return contextViewModel != null && contextViewModel.IsDerived && contextViewModel.ParentViewModel is SelectQueryHierarchyEntityViewModel;
		}

		public override void DeleteViewModel(SelectQueryHierarchyEntityViewModel contextViewModel, bool executeAsync)
		{
			if (contextViewModel.ParentViewModel is SelectQueryHierarchyEntityViewModel selectQueryHierarchyEntityViewModel)
			{
				selectQueryHierarchyEntityViewModel.RemoveItemFromSubEntities(contextViewModel);
			}
		}

		protected override string GetConfirmCaption(SelectQueryHierarchyEntityViewModel contextViewModel, object contextView)
		{
			return LocalizationManager.Instance.LocalizeString("RemoveDerivedEntityTypeCommand_Caption");
		}

		protected override string GetConfirmQuestion(SelectQueryHierarchyEntityViewModel contextViewModel, object contextView)
		{
			// The entity's Name fills the placeholder in the localized message text.
			return string.Format(LocalizationManager.Instance.LocalizeString("RemoveDerivedEntityTypeCommand_Message"), contextViewModel.Name);
		}
	}
}
