using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Show or edit RTF binding or value of property for FormDesignerPropertiesItemViewModel.
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(2500)]
    public class FormDesignerPropertiesItemViewShowOrEditRtfCommand : ViewModelCommand<FormDesignerPropertiesItemViewModel>
    {
        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        /// <param name="contextView">The view that the command is operating on.</param>
        public override void Execute(FormDesignerPropertiesItemViewModel contextViewModel, object contextView)
        {
            FormDesignerWindowModel topLevelViewModel = contextViewModel.TopMostViewModel as FormDesignerWindowModel;
            // The previous default is saved so that a cancelled dialog can restore it.
            string defaultValueBackup = contextViewModel.BindingDefaultValue as string;
            // Restoring happens only when the dialog is cancelled and the designer is editable; in
            // a read-only designer nothing could have changed.
            if (!ViewModelService.ViewService.ShowDialog(contextViewModel, contextView, null, FormDesignerPropertyItemDialogKind.ShowOrEditRtf) && topLevelViewModel != null && !topLevelViewModel.IsReadOnly)
            {
                contextViewModel.BindingDefaultValue = defaultValueBackup;
            }
        }

        /// <summary>
        /// Determines whether the command can be executed in its current state and in the specified context.
        /// </summary>
        /// <param name="contextViewModel">The view model that is the target of the currently executing command.</param>
        public override bool CanExecute(FormDesignerPropertiesItemViewModel contextViewModel)
        {
            // Enabled only once a binding default value has been set, for example by the
            // create-default command.
            return contextViewModel != null && contextViewModel.IsBindingDefaultValueSet;
        }
    }
}
