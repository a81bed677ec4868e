/*
 * Supplies a delete command for directory products on top of the generic delete flow. It sets the
 * confirmation caption and question from localized text, with English fallbacks. It turns on the
 * reference check and resolves the element name and its references from the context view model
 * using the command's DevianceContextEntityId. The remaining overrides pass straight through to
 * the base class.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewModel.Extensions;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services;

using log4net;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")]
    public class DirectoryProductCommandsDeleteCommand : GenericDeleteViewCmd
    {
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        override public bool CanExecute(ViewModel contextViewModel)
        {
            return base.CanExecute(contextViewModel);
        }

        protected override string GetConfirmCaption(ViewModel contextViewModel, object contextView)
        {
            // A localized result starting with '@' is replaced by the built-in English caption;
            // any other result is used as is.
            string caption = LocalizationService.Localize("DirectoryProductCommandsDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("DirectoryProductCommandsDeleteCommand_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the directory?";
            }
            // Format fills a {0} placeholder with an empty string, so 'Delete {0}?' becomes
            // 'Delete ?', and the English fallback, which has no placeholder, comes back
            // unchanged. Localized text with higher indices or unbalanced braces throws
            // FormatException.
            return string.Format(question, string.Empty);
        }

        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        override public bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Looks up the name for the command's DevianceContextEntityId through a view-model
            // extension method; the bool reports whether a name was obtained.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        override public Boolean DeleteWithReferencesCheck
        {
            get
            {
                // Constant true, so every delete through this command asks for the reference
                // check.
                return true;
            }
        }

        override public bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Uses the same entity id as TryGetElementName but also yields the referencing
            // elements that the check above needs.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
