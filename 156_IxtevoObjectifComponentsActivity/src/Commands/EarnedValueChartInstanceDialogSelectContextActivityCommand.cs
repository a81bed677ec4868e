/*
 * Lets the user pick the context activity of an earned value chart instance dialog. Execute asks
 * the browser service for a select-element-or-activity dialog, restricted by an IsOfType filter on
 * Activity. If a context activity is already set, the dialog is expanded to it first, and then the
 * dialog is shown. On confirmation, the chosen element's id and name are stored on the dialog
 * model, or the context activity is cleared when nothing is selected.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
	/// <summary>
	/// Opens the dialog for selecting the context activity.
	/// </summary>
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class EarnedValueChartInstanceDialogSelectContextActivityCommand :
		ExecuteCmd<EarnedValueChartInstanceDialogModel>
	{
		protected override string ModelServiceId
		{
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		protected override string OperationId
		{
			get { return "QueryBrowserForSelectElementOrActivity"; }
		}

		/// <inheritdoc />
		protected override List<ViewModel> GetViewModelsToRefresh(EarnedValueChartInstanceDialogModel contextViewModel)
		{
			return new List<ViewModel> { contextViewModel };
		}

		/// <inheritdoc />
		protected override bool GetExecuteAsync(EarnedValueChartInstanceDialogModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="contextViewModel">The model on which the command was called.</param>
		/// <param name="contextView">The view on which the command was called.</param>
		public override void Execute(EarnedValueChartInstanceDialogModel contextViewModel, object contextView)
		{
			var entities = new List<ViewModel>();
			var filter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
				Condition = new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity" }
			};

			// The dialog model serves as both context and input for the browser query; the
			// explicit cast throws InvalidCastException if the service returns a different
			// non-null type.
			var dialogModel = (SelectElementOrActivityDialogModel)ViewModelService.ExecuteOperation(
				ModelServiceId, OperationId, contextViewModel, contextViewModel, new[] { filter }, entities);

			if (contextViewModel.ContextActivityId != null)
			{
				// when there was an activity selected by command, select it as an initial selection
				BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.ContextActivityId);
			}

			// A cancelled dialog changes nothing, so the existing context activity is kept.
			if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
			{
				if(dialogModel.SelectedElement != null)
				{
					ViewModel selectedActivity = dialogModel.SelectedElement;
					
					// Reselecting the current activity, compared without version, returns early
					// and skips SetContextActivity.
					if (contextViewModel.ContextActivityId != null &&
					    contextViewModel.ContextActivityId.EqualsIgnoreVersion(selectedActivity.EntityId))
					{
						return;
					}

					contextViewModel.SetContextActivity(selectedActivity.EntityId, GetSelectedElementName(selectedActivity));
				}
				else
				{
					// Confirming with no selection clears the context activity and uses an empty
					// name.
					contextViewModel.SetContextActivity(null, string.Empty);
				}
			}
		}

		/// <summary>
		/// Reads a public Name property by reflection so that any view model type can be handled.
		/// If the property is missing, null or not a string, the element's Id is used instead.
		/// </summary>
		private string GetSelectedElementName(ViewModel selectedElement)
		{
			var nameProperty = selectedElement.GetType().GetProperty("Name");
			if (nameProperty != null)
			{
				var objectValue = nameProperty.GetValue(selectedElement, null);
				if (objectValue != null && objectValue is string)
				{
					return (string)objectValue;
				}
			}

			return selectedElement.Id;
		}
	}
}
