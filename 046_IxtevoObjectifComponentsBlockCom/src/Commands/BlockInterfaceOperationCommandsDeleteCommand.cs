/*
 * Deletes a BlockInterfaceOperation through the generic delete command, whose overrides here
 * supply a localized confirmation caption and question, the element name and its references. Each
 * text falls back to a fixed English string when the localized value starts with "@".
 * DeleteWithReferencesCheck is fixed to true, and both the name lookup and the reference lookup
 * resolve DevianceContextEntityId through the context view model.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command for Delete Block Interface Operation
	/// </summary>
	[CommandPosition(100), GenericeCommandForEntityType(typeof(BlockInterfaceOperation))]
	public class BlockInterfaceOperationCommandsDeleteCommand : GenericDeleteViewCmd
	{
		/// <summary>
		/// Like CanExecute and Execute below, this is a plain pass-through that leaves the
		/// inherited behaviour unchanged.
		/// </summary>
		protected override bool GetExecuteAsync(ViewModel contextViewModel)
		{			
			return base.GetExecuteAsync(contextViewModel);
		}

		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{			
			var resource = LocalizationService.Localize("BlockInterfaceOperationCommandsDeleteCommand_ConfirmCaption");
			string blResult = resource;
			// A localized value beginning with "@" is replaced by the English caption; any other
			// value is returned as is.
			if (resource.StartsWith("@"))
			{
				blResult = "Delete Operation";
			}
			return blResult;
		}

		protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		{						
			var resource = LocalizationService.Localize("BlockInterfaceOperationCommandsDeleteCommand_ConfirmQuestion");
			string blResult = resource;
			// Same rule as the caption: a value starting with "@" yields the fixed English
			// question instead.
			if (resource.StartsWith("@"))
			{
				blResult = "Are you sure you want to delete the operation?";
			}
			return blResult;
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{			
			return base.CanExecute (contextViewModel);
		}

		public override void Execute ( ViewModel contextViewModel, object contextView )
		{			
			base.Execute (contextViewModel, contextView);
		}


		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			// The name is resolved from the entity id rather than from the view model's own data,
			// and the extension's bool result is passed back unchanged.
			return contextViewModel.TryGetElementName
				(
					DevianceContextEntityId, out elementName
				);
		}

		/// <summary>
		/// Indicates whether delete operation should occur if references to the entity exist.
		/// </summary>
		public override bool DeleteWithReferencesCheck
		{
			// The value is fixed to true for operations; the base delete flow reads this flag.
			get { return true; }
		}

		/// <summary>
		/// Gets the element name and reference elements.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="elementName">Name of the element.</param>
		/// <param name="referenceNameWithStereoType">Element reference list.</param>
		/// <returns>True if element reference elements are obtained.</returns>
		public override bool TryGetElementNameAndReferences
		(
			ViewModel contextViewModel,
			out string elementName,
			out System.Collections.Generic.IList<Ixtevo.RiaFramework.RiaViewModel.ElementReferenceInfo> referenceNameWithStereoType
		)
		{
			// The element name and the list of referencing elements are filled in one call keyed
			// by DevianceContextEntityId, and its result is returned unchanged.
			return contextViewModel.TryGetElementNameAndReferences
				(
					DevianceContextEntityId,
					out elementName,
					out referenceNameWithStereoType
				);
		}
	}
}
