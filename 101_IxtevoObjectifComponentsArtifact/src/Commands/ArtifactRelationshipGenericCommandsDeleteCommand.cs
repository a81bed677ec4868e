/*
 * Delete command for artifact relationships, shown in the context menu at position 400. It builds
 * on the generic delete flow with its own confirmation texts and a reference check. Each
 * confirmation text falls back to a fixed English string when the localized value starts with "@".
 * The element name and references are looked up through the context view model using the inherited
 * entity id.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands; 
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Commands
{
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship")]
    [GenericCommandContextMenuBehavior]
    public class ArtifactRelationshipGenericCommandsDeleteCommand : GenericDeleteViewCmd
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

		protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
		{
			string confirmCaption = LocalizationService.Localize("ArtifactRelationshipGenericCommandsDeleteCommand_ConfirmCaption");
			// A localized result starting with "@" is treated here as untranslated, so the
			// built-in caption replaces it; the question below follows the same rule.
			if (confirmCaption.StartsWith("@")){
				confirmCaption = "Delete Artifact Relationship";
			}
			return confirmCaption;
		}

		protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
		{
			string confirmQuestion = LocalizationService.Localize("ArtifactRelationshipGenericCommandsDeleteCommand_ConfirmQuestion");
			if (confirmQuestion.StartsWith("@")){
				confirmQuestion = "Are you sure you want to delete the artifact relationship?";
			}
			return confirmQuestion;
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName); 
		}

		/// <summary>
		/// This is always true for this command, so deletion is set to check references; the name
		/// and reference lookup for that check is provided below.
		/// </summary>
		public override bool DeleteWithReferencesCheck => true;

		public override bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			// Both out values come from the context view model's lookup for the inherited entity
			// id, and its bool result is returned unchanged.
			return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType); 
		}
	}
}
