/*
 * Creates a new functional scope through a dialog from a system package context. The base
 * CreateViewWithDialogCmd does the creation, and "AdditionalChildren" is passed to its
 * constructor. This class adds BeginExecute, which runs Execute on a background task. When that
 * task faults, BeginExecute reports each inner exception and then clears IsWorking. The command is
 * also flagged as administrative.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(100)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.FunctionalScope")]
    [CommandContext("Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.SystemPackageViewModel")]
    public class SystemPackageCommandsCreateFunctionalScopeCommand
        : CreateViewWithDialogCmd<ViewModel, FunctionalScopeDialogModel, FunctionalScopeViewModel>,
            IAsyncViewModelCommand
    {
        public SystemPackageCommandsCreateFunctionalScopeCommand()
            : base("AdditionalChildren")
        {
        }

        protected override bool GetExecuteAsync(ViewModel contextViewModel, FunctionalScopeDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            this.IsWorking = true;

            var task = Task.Factory.StartNew(() => Execute(contextViewModel, contextView));
            task.ContinueWith(a =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (Exception t in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(t);
                    }
                }

                this.IsWorking = false;
            });
        }

        public override bool IsAdministrativeCommand
        {
            get { return true; }
        }
    }
}
