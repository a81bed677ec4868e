/*
 * Go-to-definition command for forms and form revisions that hands all work to
 * GotoDefinitionService. It passes the browser service id, the QueryBrowserForGotoSemanticElement
 * operation, the context entity id and the view models to refresh. The UI entry point goes through
 * GotoDefinition, and the direct Execute overload goes through QueryContextBrowser. The service
 * also produces the input view model from the same entity id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Needs only list access and is also offered as a popup command.
    /// </summary>
    [CommandRequiredAccessRight( AccessKind.List )]
    [CommandPosition( 300 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.Form" )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.FormRevision" )]
    [PopupCommand( 1 )]
    public class FormCommandsGotoDefinitionCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryBrowserForGotoSemanticElement";
            }
        }

        protected override List<ViewModel> GetViewModelsToRefresh( ViewModel contextViewModel )
        {
            return new List<ViewModel>() { contextViewModel };
        }

        protected override bool GetExecuteAsync( ViewModel contextViewModel )
        {
            return base.GetExecuteAsync( contextViewModel );
        }

        public override void Execute( ViewModel contextViewModel, object contextView )
        {
            // Here the async flag comes from GetExecuteAsync; the other Execute overload receives
            // it from its caller.
            GotoDefinitionService.GotoDefinition( contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh( contextViewModel ), GetExecuteAsync( contextViewModel ) );
        }

        /// <summary>
        /// An iterator with a single yield, so exactly one input view model is produced, built when
        /// the sequence is enumerated.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels( ViewModel contextViewModel )
        {
            yield return GotoDefinitionService.GetInputViewModel( DevianceContextEntityId );
        }

        public override ViewModel Execute( ViewModel contextViewModel, bool executeAsync )
        {
            return GotoDefinitionService.QueryContextBrowser( contextViewModel, DevianceContextEntityId, ModelServiceId, OperationId, GetViewModelsToRefresh( contextViewModel ), executeAsync );
        }
    }
}
