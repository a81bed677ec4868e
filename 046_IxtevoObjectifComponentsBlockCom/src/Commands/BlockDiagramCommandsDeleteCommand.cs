/*
 * Delete command for block diagram entities, bound by its attributes to the BlockDiagram entity
 * type at position 300. It supplies the confirmation caption and question, each read from
 * localization with a fixed English fallback. It resolves the element name, and optionally the
 * list of referencing elements, from DevianceContextEntityId on the context view model.
 * DeleteWithReferencesCheck is switched on; the remaining overrides forward to
 * GenericDeleteViewCmd unchanged.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
    [CommandPositionAttribute(300)]
    public class BlockDiagramCommandsDeleteCommand : GenericDeleteViewCmd
    {
        protected override bool GetExecuteAsync( ViewModel contextViewModel ) => base.GetExecuteAsync( contextViewModel );
        public override bool CanExecute( ViewModel contextViewModel ) => base.CanExecute( contextViewModel );

        protected override string GetConfirmCaption( ViewModel contextViewModel, object contextView )
        {
            string caption = LocalizationService.Localize( "BlockDiagramCommandsDeleteCommand_ConfirmCaption" );
            // When the localized caption begins with '@', the fixed English caption below is shown
            // instead; any other text is returned as it is.
            if ( caption.StartsWith( "@" ) )
            {
                caption = "Delete Block Diagram";
            }

            return caption;
        }

        protected override string GetConfirmQuestion( ViewModel contextViewModel, object contextView )
        {
            string question = LocalizationService.Localize( "BlockDiagramCommandsDeleteCommand_ConfirmQuestion" );
            // Same '@' fallback as the caption, applied to the question text.
            if ( question.StartsWith( "@" ) )
            {
                question = "Are you sure you want to delete the block diagram?";
            }

            return question;
        }

        public override void Execute( ViewModel contextViewModel, object contextView ) => base.Execute( contextViewModel, contextView );

        public override bool TryGetElementName( ViewModel contextViewModel, out string elementName ) => contextViewModel.TryGetElementName( DevianceContextEntityId, out elementName );

        public override bool DeleteWithReferencesCheck { get; } = true;

        /// <summary>
        /// Both the name and the reference list come from one lookup on DevianceContextEntityId,
        /// and its success flag is passed through unchanged.
        /// </summary>
        public override bool TryGetElementNameAndReferences( ViewModel contextViewModel, out string elementName, out IList<ElementReferenceInfo> referenceNameWithStereoType ) {
            return contextViewModel.TryGetElementNameAndReferences( DevianceContextEntityId, out elementName, out referenceNameWithStereoType );
        }
    }
}
