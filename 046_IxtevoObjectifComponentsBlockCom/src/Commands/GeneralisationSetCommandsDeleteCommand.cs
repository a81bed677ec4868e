#region Using Directives
using System;
using System.Linq;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
#endregion


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Delete command for a GeneralisationSet. Unlike the value-type delete, no usage check happens
	/// here; deletion and validation are left to the validation service.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet")]
	[CommandPosition(200)]
	public class GeneralisationSetCommandsDeleteCommand : GenericDeleteViewCmd
	{
		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		/// <summary>
		/// Determines the selected command can be executed or not.
		/// </summary>
		/// <param name="contextViewModel">ViewModel whose command to execute.</param>
		/// <returns>True if command can be executed, Otherwise return false</returns>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		/// <summary>
		/// Gets specific confirm caption message from derive class for delete command. It must be overrided 
		/// </summary>
		/// <param name="contextViewModel">Target view model.</param>
		/// <param name="contextView">Target view on which command has called.</param>
		/// <returns>Specific Confirm caption message from derive class for delete command</returns>
		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{
			// A leading "@" marks a missing translation, in which case the English caption is
			// used.
			string caption = LocalizationService.Localize("GeneralisationSetCommandsDeleteCommand_ConfirmCaption");

			if (caption.StartsWith("@"))
				caption = "Delete element";

			return caption;
		}

		/// <summary>
		/// Gets specific confirm dialog message from derive class for delete command.
		/// </summary>
		/// <param name="contextViewModel">Target view model.</param>
		/// <param name="contextView">Target view on which command has called.</param>
		/// <returns>Specific Confirm dailog message from derive class for delete command</returns>
		protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		{
			string question = LocalizationService.Localize("GeneralisationSetCommandsDeleteCommand_ConfirmQuestion");

			if (question.StartsWith("@"))
				question = "Are you sure you want to delete {0}?";

			// Node view models expose the set directly; any other view model uses TryGetName, and
			// "GeneralisationSet" is the fallback name.
			string vtName = contextViewModel is GeneralisationSetNodeViewModel ? (contextViewModel as GeneralisationSetNodeViewModel).GeneralisationSet.Name : (contextViewModel.TryGetName());
			return string.Format(question, vtName ?? "GeneralisationSet");
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		/// <summary>
		/// Delete specified viewmodel.
		/// </summary>
		/// <param name="contextViewModel">Input viewmodel asked for being deleted.</param>
		/// <param name="executeAsync">Indicates if the input viewmodel is deleted asynchronously or not.</param>
		public override void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
		{
			// The element is built from the context entity id, not from the view model passed in.
			SimpleElementViewModel genSetSimpleEle = new SimpleElementViewModel();
			genSetSimpleEle.Init(DevianceContextEntityId);

			// A single service operation both deletes and validates. Empty refresh and input lists
			// are passed, and the async flag comes from the caller.
			ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.ValidationService", "DeleteGeneralisationSetAndValidate",
				genSetSimpleEle, Enumerable.Empty<ViewModel>(), Enumerable.Empty<ViewModel>(), executeAsync);
		}

		/// <summary>
		/// Get name of the element for which the delete operation is executed.
		/// </summary>
		/// <param name="contextViewModel">ViewModel whose command to execute.</param>
		/// <param name="elementName">Name of the element which is to be deleted.</param>
		/// <returns>Return true if element has name, otherwise return false.</returns>
		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
		}

		/// <summary>
		/// Indicates whether the selected command checks for references or not before execution for Delete command.
		/// </summary>
		public override bool DeleteWithReferencesCheck
		{
			get
			{
				// Always true, so references are collected and checked by the base class before
				// deletion.
				return true;
			}
		}

		/// <summary>
		/// Get the elementName and its all reference name if it exist and can be derived from content viewmodel of delete command.
		/// </summary>
		/// <param name="contextViewModel">Viewmodel for which delete operation is executed.</param>
		/// <param name="elementName">Name of the element for which command is to be executed.</param>
		/// <param name="referenceNameWithStereotype">List of references names of element with its stereotype name.</param>
		public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
		}
	}
}
