using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	  /// <summary>
	  /// The CustomElementCommandsDeleteCommand  class. Command for deleting a custom element
	  /// </summary>
	  [CommandPosition(100)]
	  [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement")]
	  public class CustomElementCommandsDeleteCommand : GenericDeleteViewCmd
	  {
			/// <summary>
			/// Keeps the base decision on whether the deletion runs asynchronously.
			/// </summary>
			protected override bool GetExecuteAsync(ViewModel contextViewModel)
			{
				 return base.GetExecuteAsync(contextViewModel);
			}
			public override bool CanExecute(ViewModel contextViewModel)
			{
				 return base.CanExecute(contextViewModel);
			
			}

		  /// <summary>
		  /// A localized text that starts with "@" is taken as a missing resource key, and the
		  /// built-in English caption is shown in its place.
		  /// </summary>
		  protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		  {
			  var locheader = LocalizationService.Localize("CustomElementCommandsDeleteCommand_ConfirmCaption");
			  if (locheader.StartsWith("@"))
			  {
				  locheader = "Delete Operation";
			  }
			  return locheader;
		  }

		  protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		  {
			  // The same "@" rule applies to the question, with the fallback text used when the
			  // key is not found.
			  var locmessage = LocalizationService.Localize("CustomElementCommandsDeleteCommand_ConfirmQuestion");
			  if (locmessage.StartsWith("@"))
			  {
				  locmessage = "Are you sure you want to delete the operation?";
			  }
			  return locmessage;
		  }

		  public override void Execute(ViewModel contextViewModel, object contextView)
		  {
			  base.Execute(contextViewModel, contextView);
		  }
		    /// <summary>
		    /// The element name used in the confirmation is resolved with the deviance context
		    /// entity.
		    /// </summary>
		    public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		    {
			    return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
		    }

		  /// <summary>
		  /// gets a value indicating whether a deletion request is verified for references
		  /// </summary>
		  public override bool DeleteWithReferencesCheck => true;

		  /// <summary>
		  /// Tries to get the element name and its references with stereotype.
		  /// </summary>
		  /// <param name="contextViewModel">The context view model.</param>
		  /// <param name="elementName">Name of the element.</param>
		  /// <param name="referenceNameWithStereoType">Type of the reference name with stereo.</param>
		  /// <returns>True or False</returns>
		  public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName,
																				out IList<ElementReferenceInfo> referenceNameWithStereoType)
		  {
			  // The name and references are resolved with the same deviance context entity, so
			  // they match the element named in the confirmation.
			  return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName,
				  out referenceNameWithStereoType);
		  }
    }
}
