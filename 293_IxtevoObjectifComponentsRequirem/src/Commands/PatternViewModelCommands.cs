/*
 * Holds a command that creates a requirement from a pattern view model, plus a filter helper for
 * patterns. The create command checks for redirection of a "Requirement" creation on the context
 * entity. Its Execute sets up a requirement dialog model and opens it editable in a floating pane
 * instead of using the base dialog flow, with a wait cursor held throughout. The static extension
 * adds two type filter sub-conditions that match Pattern entities and elements in the owner's
 * pattern hierarchy.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
	/// <summary>
	/// The command context is given as the full type name string of the pattern view model, and its
	/// position is 100.
	/// </summary>
	[CommandContext("Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.PatternViewModel")]
	[CommandPosition(100)]
	public class PatternRequirementCommandsCreateRequirementCommand : CreateViewWithDialogCmd<ViewModel, RequirementDialogModel, SystemRequirementViewModel>
	{
		public PatternRequirementCommandsCreateRequirementCommand() : base("AdditionalChildren")
		{
		}

		public override bool IsViewModelCommandRedirected(ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
		{
			// Redirection is checked for creating a "Requirement" under the context view model's
			// own entity id.
			return contextViewModel.IsCreateViewModelCommandRedirected(contextViewModel.EntityId, "Requirement", areModifierKeysPressed, out redirectionCommand);
		}

		protected override bool GetExecuteAsync(ViewModel contextViewModel, RequirementDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The wait cursor is forced for the ViewModel type and reset in finally. This happens
			// whether the pane opens, a multi-user conflict is reported, or another exception
			// escapes.
			ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
			try
			{
				// The dialog model is initialized from the context view model at the base class's
				// dialog query depth and then explicitly made editable.
				RequirementDialogModel requirementDialogModel = ViewModelService.InitViewModel<RequirementDialogModel>(contextViewModel, base.DialogModelQueryDepth, null);
				requirementDialogModel.IsReadOnly = false;

				// Opening a floating pane replaces the base create flow, so no result is awaited
				// or processed here.
				WpfViewService.PaneService.OpenFloatingPane(requirementDialogModel, false, null);
			}
			catch (MultiUserException ex)
			{
				// Multi-user conflicts are reported through the error provider instead of being
				// thrown; any other exception propagates after the cursor reset.
				ErrorProvider.Instance.AddError(new MultiUserError(ex));
			}
			finally
			{
				ViewModelService.CursorService.ResetOverrideCursor();
			}
		}
	}

	/// <summary>
	/// Utility class to extend Filter functionality for Pattern.
	/// </summary>
	internal static class PatternFilterExtension
	{
		/// <summary>
		/// Adds sub conditions for patterns and for elements in the pattern hierarchy of the view model's owner.
		/// </summary>
		/// <param name="typeFilterCondition">The type filter condition where we are going to add more sub conditions.</param>
		/// <param name="contextViewModel">The view model on which the filter works on.</param>
		internal static void AddTypeFilterPatternSubConditions(this CombinedCondition typeFilterCondition, ViewModel contextViewModel)
		{
			// The first condition joins whatever the filter already holds with OR and matches
			// Pattern entities by their full type name.
			typeFilterCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
				CombinationOperatorToPreviousCondition = Operator.OR
			}
			);
			// The second condition joins with AND and limits matches to the pattern hierarchy of
			// the context view model's owner entity, so OwnerEntityId must be set.
			typeFilterCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsElementInPatternHierarchy",
				Param = contextViewModel.OwnerEntityId.Id,
				CombinationOperatorToPreviousCondition = Operator.AND,
				Negate = false
			});
		}
	}
}
