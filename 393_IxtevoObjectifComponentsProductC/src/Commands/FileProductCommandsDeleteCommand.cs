/*
 * Provides a delete command for file products built on the generic delete flow. It supplies the
 * confirmation caption and question from localization, falling back to English text. It always
 * requests a reference check and fetches the element name and references for the command's
 * DevianceContextEntityId from the context view model. The remaining overrides defer to the base
 * class.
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
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct")]
    public class FileProductCommandsDeleteCommand : GenericDeleteViewCmd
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
            // If localization returns text beginning with '@', the fixed English caption is used
            // instead.
            string caption = LocalizationService.Localize("FileProductCommandsDeleteCommand_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption = "Delete element";
            }
            return caption;
        }

        protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
        {
            string question = LocalizationService.Localize("FileProductCommandsDeleteCommand_ConfirmQuestion");
            // The same '@' rule applies to the question: such a result is swapped for the English
            // default.
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the file?";
            }
            // Any {0} is filled with an empty string, so 'Delete file {0}?' yields 'Delete file
            // ?'. The fallback has no placeholder and is unchanged. Other indices or stray braces
            // in localized text raise FormatException.
            return string.Format(question, string.Empty);
        }

        override public void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        override public bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            // Name resolution goes through an extension method keyed by DevianceContextEntityId;
            // the result tells whether a name was found.
            return contextViewModel.TryGetElementName(DevianceContextEntityId, out elementName);
        }

        override public Boolean DeleteWithReferencesCheck
        {
            get
            {
                // Fixed true, so the base delete flow always gets a request for the reference
                // check on this entity type.
                return true;
            }
        }

        override public bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            // Returns the name together with the referencing elements, keyed by the same entity id
            // as TryGetElementName.
            return contextViewModel.TryGetElementNameAndReferences(DevianceContextEntityId, out elementName, out referenceNameWithStereoType);
        }
    }
}
