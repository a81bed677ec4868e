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
	/// Delete command for a BlockValueType. A value type that is still in use is never deleted; an
	/// error listing its users is reported instead.
	/// </summary>
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
	[CommandPosition(200)]
	public class BlockValueTypeCommandsDeleteCommand : GenericDeleteViewCmd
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
			// Localize returns the key prefixed with "@" when no translation exists, and the
			// English default is used in that case.
			string caption = LocalizationService.Localize("BlockValueTypeCommandsDeleteCommand_ConfirmCaption");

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
			string question = LocalizationService.Localize("BlockValueTypeCommandsDeleteCommand_ConfirmQuestion");

			if (question.StartsWith("@"))
				question = "Are you sure you want to delete {0}?";

			// Node view models carry the value type directly; any other view model falls back to
			// TryGetName. If neither yields a name, the word "ValueType" fills the placeholder.
			string vtName = contextViewModel is BlockValueTypeNodeViewModel ? (contextViewModel as BlockValueTypeNodeViewModel).ValueType.Name : (contextViewModel.TryGetName());
			return string.Format(question, vtName ?? "ValueType");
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
			// The element is rebuilt from DevianceContextEntityId rather than taken from the
			// context view model, so the usage check and the delete act on the same entity.
			SimpleElementViewModel valueTypeSimpleEle = new SimpleElementViewModel();
			valueTypeSimpleEle.Init(DevianceContextEntityId);

			// The usage check runs synchronously before the delete. A null result is treated as
			// "no usages" and the delete goes ahead.
			ElementUsageContextViewModel valueTypeUsages = this.GetElementUsages(valueTypeSimpleEle);
			if (valueTypeUsages != null && valueTypeUsages.UsageEntries.Count > 0)
			{
				// The delete is abandoned and nothing is removed; the user sees the error instead.
				this.WriteValueTypeUsagesError(contextViewModel.TryGetName() ?? "ValueType", valueTypeUsages);
				return;
			}

			ViewModelService.DeleteViewModel(valueTypeSimpleEle, executeAsync);
		}

		/// <summary>
		/// Gets the usages of the input valueType, for which some elements depends on.
		/// </summary>
		/// <param name="element">The valueType accepted which some elements may depends on.</param>
		/// <returns>The usages which lists the valueType usages.</returns>
		private ElementUsageContextViewModel GetElementUsages(ViewModel element)
		{
			// Called with executeAsync false because its result is needed immediately to decide
			// whether to delete.
			return ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockService",
					"GetElementUsages", element, element, Enumerable.Empty<ViewModel>(), false) as ElementUsageContextViewModel;
		}

		/// <summary>
		/// Adds error to error provider singleton for selected element whose ValueType is used in any semantic element and cannot be deleted.
		/// </summary>
		/// <param name="contextName">The name of the element for which the ValueType is used.</param>
		/// <param name="valueTypeUsages">The uages of ValueType</param>
		private void WriteValueTypeUsagesError(string contextName, ElementUsageContextViewModel valueTypeUsages)
		{
			List<string> genSetUsagesNames = new List<string>();
			foreach (ElementUsageContextEntryViewModel genSetUsage in valueTypeUsages.UsageEntries)
			{
				// Entries with an owner show it, for example "Property 'speed' of Block 'Car'";
				// entries without an owner give only "Property 'speed'".
				if (genSetUsage.ElementOwnerId != null)
					genSetUsagesNames.Add(string.Format("{0} '{1}' of {2} '{3}'", genSetUsage.ElementStereoTypeName, genSetUsage.ElementName, genSetUsage.ElementOwnerStereoTypeName, genSetUsage.ElementOwnerName));
				else
					genSetUsagesNames.Add(string.Format("{0} '{1}'", genSetUsage.ElementStereoTypeName, genSetUsage.ElementName));
			}

			// Message arguments in order: the context name first, then every usage joined by ", ".
			List<string> elements = new List<string>() { contextName, string.Join(", ", genSetUsagesNames) };
			string message = LocalizationService.BuildMessage("BlockComponent_Exceptions_CouldNotDeleteUsedValueType", elements);

			// The error is queued on the shared error provider rather than thrown, so the command
			// returns normally.
			ErrorProvider.Instance.AddError(new GeneralError(message, ""));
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
				// Always true, so the base class gathers references through
				// TryGetElementNameAndReferences before deleting.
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
