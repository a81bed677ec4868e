/*
 * Generates code for a system package on a background task, inside a conversation of its own. The
 * conversation is committed on success and rolled back on failure. Generation goes through
 * GeneratePackage.Generate with the ProgrammingService and GetPackageInfo ids declared here. A
 * failure appends a note to the last output message and raises a general error carrying the
 * exception text. The elapsed time is written to the output in every case.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command to generate a system package.
    /// </summary>
    [CommandPosition(CommandPositionValues.Primary_02700)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class SystemPackageViewGenerateCommand : ExecuteCmd<SystemPackageViewModel>
    {
        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.ProgrammingComponent.ProgrammingServices.ProgrammingService";

        /// <inheritdoc />
        protected override string OperationId => "GetPackageInfo";

        /// <inheritdoc />
        protected override List<ViewModel> GetViewModelsToRefresh(SystemPackageViewModel contextViewModel)
        {
            // Only the package view model itself is listed for refresh.
            return new List<ViewModel> { contextViewModel };
        }

        /// <inheritdoc />
        protected override bool GetExecuteAsync(SystemPackageViewModel contextViewModel)
        {
            // The work already runs on its own task, so the flag passed to Generate is false.
            return false;
        }

        /// <inheritdoc />
        public override void Execute(SystemPackageViewModel contextViewModel, object contextView)
        {
            // Execute returns as soon as the task is started, so the caller cannot wait for
            // generation to finish.
            var task = new Task(() =>
            {
                var start = DateTime.Now;
                var conversationCommited = false;

                var conversationDate = ViewModelService.StartConversation();
                conversationDate.ClearSessionAfterOperationCompleted = true;

                string msg;
                try
                {
                    var asynchronous = this.GetExecuteAsync(contextViewModel);
                    GeneratePackage.Generate(
                        UtilsComponent.Constants.MSBuild.GenerateKind.GenerateCodePackageWithProjectRefs,
                        conversationDate,
                        contextViewModel,
                        ModelServiceId,
                        OperationId,
                        asynchronous);

                    ViewModelService.CommitConversation(conversationDate);
                    // The flag is set only after Commit returns. If Commit itself throws, the flag
                    // is still false and the catch rolls the conversation back.
                    conversationCommited = true;
                }
                catch (Exception ex)
                {
                    // The failure note is appended to the last output message. A separate error,
                    // holding the exception message, is then raised with the package name.
                    msg = LocalizationService.BuildMessage("OutputProvider_Failed");
                    OutputProvider.Instance.AddToLastMessage(msg);

                    var errorMsg = LocalizationService.BuildMessage(
                        "PackageComponent_Messages_GeneratingXFailed",
                        contextViewModel.Name);

                    ErrorProvider.Instance.AddError(
                        new GeneralError(errorMsg, ex.Message));
                    if (!conversationCommited)
                    {
                        ViewModelService.RollbackConversation(conversationDate);
                    }
                }
                finally
                {
                    // Runs on success and on failure alike, so a duration line is always written.
                    // DateTime.Now is wall-clock time, so a clock change during generation skews
                    // the value.
                    var duration = DateTime.Now - start;
                    msg = LocalizationService.BuildMessage("OutputProvider_Duration", duration.ToString());
                    OutputProvider.Instance.AddMessage(msg);
                }
            });
            task.Start();
        }
    }
}
