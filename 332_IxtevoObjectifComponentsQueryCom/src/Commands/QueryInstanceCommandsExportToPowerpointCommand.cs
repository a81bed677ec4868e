/*
 * Declares a command that its attributes bind to QueryInstance entities, with Read access and menu
 * position 1000. Through the GenericExecuteCmd overrides it names the reporting service, its
 * ExportQueryInstanceToPowerpoint operation, and a refresh list holding only the context view
 * model.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Commands
{
    /// <summary>
    /// Behaviour for command that is used to export QueryInstance data to Powerpoint
    /// </summary>
    [CommandPosition(1000)]
    [GenericeCommandForEntityType(typeof(QueryInstance))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class QueryInstanceCommandsExportToPowerpointCommand : GenericExecuteCmd
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.QueryComponent.QueryServices.ReportingService"; }
        }

        private const string DELETE_SERVICE = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService";
        private const string DELETE_OPERATION = "DeleteTmpFile";

        protected override string OperationId
        {
            get { return "ExportQueryInstanceToPowerpoint"; }
        }

        /// <summary>
        /// A new list holding only the context view model is built on each call.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
        {
            return new System.Collections.Generic.List<ViewModel>() { contextViewModel };
        }

        /// <summary>
        /// Keeps the base class's async decision unchanged.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            throw new NotImplementedException("only for testing");
        }
    }
}
