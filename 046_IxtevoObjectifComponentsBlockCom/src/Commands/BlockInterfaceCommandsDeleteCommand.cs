/*
 * Delete command for BlockInterface entities, listed at position 400 and built on the generic
 * delete command. It supplies localized confirmation caption and question texts, with fixed
 * English wording as a fallback, and fills the question with the element's name. Element-name and
 * reference lookups go through the context view model, keyed by this command's
 * DevianceContextEntityId.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")]
    public class BlockInterfaceCommandsDeleteCommand : GenericDeleteViewCmd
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
        string caption =
            CoreComponent.CoreViewServices.
                LocalizationService.
                Localize(@"BlockInterfaceCommandsDeleteCommand_ConfirmCaption");
        // A localization result starting with '@' is taken as an unresolved key, so the fixed
        // English caption is used instead.
        if (caption.StartsWith("@"))
        {
            caption = "Delete element";
        }


        return caption;         

    }
    protected override string GetConfirmQuestion(ViewModel contextViewModel, object contextView)
    {
        string question =
            CoreComponent.CoreViewServices.
                LocalizationService.
                Localize(@"BlockInterfaceCommandsDeleteCommand_ConfirmQuestion");
        if (question.StartsWith("@"))
        {
            question = "Are you sure you want to delete {0}?";
        }

        // Node view models give the wrapped BlockInterface's Name, and any other view model goes
        // through TryGetName. A null name becomes 'BlockInterface', so with the fallback text the
        // result reads 'Are you sure you want to delete BlockInterface?'.
        var blockInterfaceName = contextViewModel is BlockInterfaceNodeViewModel
                                     ? (contextViewModel as BlockInterfaceNodeViewModel).BlockInterface.Name
                                     : contextViewModel.TryGetName();
        return String.Format(question, blockInterfaceName ?? "BlockInterface");          

    }
        public override void Execute(ViewModel contextViewModel, object contextView)
    {
        base.Execute(contextViewModel, contextView);

    }

        /// <summary>
        /// Both lookups are keyed on DevianceContextEntityId as well as the view model, so they
        /// resolve the entity identified by that id.
        /// </summary>
        public override bool TryGetElementName(ViewModel contextViewModel, out string elementName)
        {
            return contextViewModel.TryGetElementName(this.DevianceContextEntityId, out elementName);
        }

        /// <summary>
        /// Always returns true. TryGetElementNameAndReferences below supplies the element name and
        /// the reference list that go with this flag.
        /// </summary>
        public override bool DeleteWithReferencesCheck
        {
            get { return true; }
        }

        public override bool TryGetElementNameAndReferences(
            ViewModel contextViewModel,
            out string elementName,
            out IList<ElementReferenceInfo> referenceNameWithStereoType)
        {
            return contextViewModel.TryGetElementNameAndReferences(
                this.DevianceContextEntityId,
                out elementName,
                out referenceNameWithStereoType);
        }
    }
}
