/*
 * Defines the create command on a variation point. It opens a VariationDialogModel dialog and
 * yields a VariationViewModel, leaving all work to the CreateViewWithDialogCmd base.
 */
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels.Commands
{
    [CommandPosition(400)]
    public class VariationPointViewCreateVariationCommand : CreateViewWithDialogCmd<VariationPointViewModel, VariationDialogModel, VariationViewModel>
    {
        /// <summary>
        /// The name Variations matches the case in VariationPointViewModel.AddChild that appends to
        /// its variation list.
        /// </summary>
        public VariationPointViewCreateVariationCommand() : base("Variations") { }

        protected override bool GetExecuteAsync(VariationPointViewModel contextViewModel, VariationDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(VariationPointViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
