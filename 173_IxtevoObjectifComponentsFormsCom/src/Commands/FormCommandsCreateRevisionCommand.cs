/*
 * Command for Form entities that shows a RevisionInfoDialogModel dialog and then calls the
 * CreateRevision operation of the revision model service. After the operation it refreshes the
 * context view model. The two Execute overloads split the error handling: the dialog-model
 * overload writes a start line to the output provider, appends success or failure to it, and
 * rethrows. The UI overload catches any exception that reaches it and shows a localized error
 * message box instead of passing it on. The command is enabled only when the base check passes and
 * the session allows creating revisions.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Requires write access and is attached to the Form entity type.
    /// </summary>
    [CommandRequiredAccessRight( AccessKind.Write )]
    [CommandPosition( 400 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.Form" )]
    public class FormCommandsCreateRevisionCommand : GenericExecuteWithDialogCmd<RevisionInfoDialogModel>
    {
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "CreateRevision";
            }
        }

        /// <summary>
        /// Only the context view model is refreshed after the revision is created.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh( ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel )
        {
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync( ViewModel contextViewModel, RevisionInfoDialogModel inputViewModel )
        {
            return base.GetExecuteAsync( contextViewModel, inputViewModel );
        }

        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            try
            {
                base.Execute( contextViewModel, contextView );
            }
            catch( Exception )
            {
                // The exception is swallowed here, so the user sees only this localized caption
                // and message.
                string title = LocalizationService.Localize("CoreComponent_Exceptions_CannotCreateRevision_ErrorCaption");
                string text = LocalizationService.Localize("CoreComponent_Exceptions_ConnotCreateRevision_ErrorMessage");

                ViewModelService.ViewService.ShowErrorMessageBox( text, title, contextViewModel );
            }
        }

        public override ViewModel Execute( ViewModel contextViewModel, RevisionInfoDialogModel dialogModel, bool executeAsync )
        {
            try
            {
                // The start line is written before the base call so that AddToLastMessage can
                // append the success or failure text to this same line.
                OutputProvider.Instance.AddMessage( LocalizationService.BuildMessage( "Revision_CreateRevision" ) );
                ViewModel result = base.Execute( contextViewModel, dialogModel, executeAsync );
                OutputProvider.Instance.AddToLastMessage( LocalizationService.BuildMessage( "OutputProvider_Succeeded" ) );
                return result;
            }
            catch( Exception )
            {
                OutputProvider.Instance.AddToLastMessage( LocalizationService.BuildMessage( "OutputProvider_Failed" ) );
                // Rethrown after the failure text is recorded, so callers still see the exception.
                throw;
            }
        }

        public override bool CanExecute( ViewModel contextViewModel )
        {
            // The session info is cast to ObjectifSessionInfo. When its CreateRevisions flag is
            // false, the command is disabled even with write access.
            return base.CanExecute( contextViewModel ) && ( (ObjectifSessionInfo)ViewModelService.SessionInfo ).CreateRevisions;
        }
    }
}
