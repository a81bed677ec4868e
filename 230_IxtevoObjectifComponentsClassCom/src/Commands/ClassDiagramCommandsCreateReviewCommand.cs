/*
 * Adds a create command for Review elements to class diagram entities, placed and declared through
 * its attributes. The create-with-dialog base class does all the work with a ReviewDialogModel,
 * because both overrides here only return or run what the base gives.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Creates an model element of type Review.
    /// </summary>
    [CommandPosition(1100)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.Review")]
    public class ClassDiagramCommandsCreateReviewCommand : GenericCreateViewWithDialogCmd<ReviewDialogModel>
    {
        /// <summary>
        /// Leaves the choice between synchronous and asynchronous execution to the base class.
        /// </summary>
        protected override bool GetExecuteAsync(ViewModel contextViewModel, ReviewDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
