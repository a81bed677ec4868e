/*
 * Offers creation of a new query type from a package, requiring create access. Execute asks the
 * query type service's QueryNew operation for a fresh dialog model for the target entity and shows
 * it as a dialog. A null or wrongly typed result raises an exception instead of opening anything.
 * Only the view model the command was started from is listed for refresh.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    [CommandPosition(100)]
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandRequiredAccessRight(AccessKind.Create)]
    [CommandCreatingTypes(typeof(QueryType))]
    public class PackageCommandsCreateQueryTypeCommand : GenericExecuteWithDialogCmd<QueryTypeDialogModel>
    {
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryTypeService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryNew";
            }
        }

        /// <summary>
        /// This names the service's save operation for new query types. It is internal, so it can
        /// be read elsewhere in the assembly.
        /// </summary>
        internal string SaveOperationId
        {
            get
            {
                return "SaveNew";
            }
        }

        protected override List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel, QueryTypeDialogModel inputViewModel)
        {
            // Refresh is limited to the invoking view model, and other open views are not listed.
            return new List<ViewModel> { contextViewModel };
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, QueryTypeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var queryTypeViewModel = ViewModelService.ExecuteOperation(ModelServiceId, OperationId,
                contextViewModel, DevianceContextEntityId) as QueryTypeDialogModel;

            // A missing or wrongly typed model stops the command here with an exception.
            if (queryTypeViewModel == null)
            {
                throw new System.Exception("Get QueryTypeDialogModel failed.");
            }

            ViewModelService.ViewService.ShowDialog(queryTypeViewModel, contextView);
        }
    }
}
