/*
 * Delete command for Form entities built on the generic delete command. It supplies the
 * confirmation caption, the confirmation question and the element name used for the deletion. A
 * localized text that comes back starting with "@" is treated as unresolved and replaced by a
 * fixed English fallback. The remaining overrides defer to the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// No required access right attribute is declared on this command.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.Form" )]
    public class FormCommandsDeleteCommand : GenericDeleteViewCmd
    {
        protected override bool GetExecuteAsync( ViewModel contextViewModel )
        {
            return base.GetExecuteAsync( contextViewModel );
        }

        public override bool CanExecute( ViewModel contextViewModel )
        {
            return base.CanExecute( contextViewModel );
        }

        protected override string GetConfirmCaption( ViewModel contextViewModel, object contextView )
        {
            string returnString = LocalizationService.Localize("FormCommandsDeleteCommand_ConfirmCaption");

            // A result starting with "@" is taken as a missing translation, so the fixed English
            // caption is used instead.
            if( returnString.StartsWith( "@" ) )
            {
                returnString = "Delete Form";
            }

            return returnString;
        }

        protected override string GetConfirmQuestion( ViewModel contextViewModel, object contextView )
        {
            string returnString = LocalizationService.Localize("FormCommandsDeleteCommand_ConfirmQuestion");

            // Same "@" check as the caption, falling back to a fixed English question.
            if( returnString.StartsWith( "@" ) )
            {
                returnString = "Are you sure you want to delete the form?";
            }

            return returnString;
        }

        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            base.Execute( contextViewModel, contextView );
        }

        public override bool TryGetElementName( ViewModel contextViewModel, out string elementName )
        {
            // The name is looked up on the context view model for the entity in
            // DevianceContextEntityId, and the method returns whether one was found.
            return contextViewModel.TryGetElementName( DevianceContextEntityId, out elementName );
        }
    }
}
