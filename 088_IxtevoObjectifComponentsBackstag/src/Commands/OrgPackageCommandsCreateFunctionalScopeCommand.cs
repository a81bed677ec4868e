/*
 * Creates a new FunctionalScope from an org package context through a FunctionalScopeDialogModel
 * dialog, producing a FunctionalScopeViewModel via CreateViewWithDialogCmd. It also offers an
 * asynchronous entry point that runs the inherited Execute on a background task.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.OrgPackageViewModel")]
    [CommandPosition(100)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope")]
    public class OrgPackageCommandsCreateFunctionalScopeCommand :
        CreateViewWithDialogCmd<ViewModel, FunctionalScopeDialogModel, FunctionalScopeViewModel>,
        IAsyncViewModelCommand
    {
        #region Constructors

        /// <summary>
        /// Passes "AdditionalChildren" to the base constructor, which takes it as its only
        /// argument.
        /// </summary>
        public OrgPackageCommandsCreateFunctionalScopeCommand() : base("AdditionalChildren") { }

        #endregion

        #region Overrides

        /// <summary>
        /// Both overrides only forward to the base class and add no behaviour of their own.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, FunctionalScopeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// Sets IsWorking and runs Execute on a task. The continuation runs on success or failure.
        /// It adds each inner exception of a faulted task to ErrorProvider and then clears
        /// IsWorking.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            Task beginExecute = Task.Factory.StartNew(() => this.Execute(contextViewModel, contextView));

            beginExecute.ContinueWith((a) =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (Exception exception in beginExecute.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }

                this.IsWorking = false;
            });
        }

        #endregion
    }
}
