/*
 * Opens the element a review comment refers to by finding the command that shows that element and
 * running it. The element's entity type id decides how the command is found. Packages and
 * directory products use a named edit command from the generic command list. The listed diagram
 * types use their default command attribute. Any other type tries a default form command first,
 * then the default command attribute. Without an element, an entity id or a command nothing
 * happens, and exceptions go to the error provider.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System;
    using System.Linq;

    /// <summary>
    /// Shows the element to review of a review comment dialog.
    /// </summary>
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class ReviewCommentDialogShowElementToReviewCommand : ViewModelCommand<ReviewCommentDialogModel>
    {
        /// <summary>
        /// Executes the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(ReviewCommentDialogModel contextViewModel, object? contextView)
        {
            try
            {
                // A null dialog model, element or entity id ends the command silently; the lookup
                // below reads EntityId.EntityTypeId and needs it set.
                if (contextViewModel?.ElementToReview?.EntityId == null)
                {
                    return;
                }

                var viewCommand = GetDefaultCommandForElementToReview(contextViewModel.ElementToReview);
                // Finding no matching command also ends silently, for example when a package's
                // generic commands lack the edit command.
                if (viewCommand == null)
                {
                    return;
                }

                // The command runs against the element's view model rather than the dialog, and
                // with no view.
                viewCommand.Execute(contextViewModel.ElementToReview, contextView: null);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
        }


        /// <summary>
        /// Gets the default command for button element to review.
        /// </summary>
        /// <param name="elementToReviewViewModel">The element to review view model.</param>
        public static IViewModelCommand? GetDefaultCommandForElementToReview(ViewModel elementToReviewViewModel)
        {
            // Matching is on the full entity type id string, so any type not listed falls to the
            // default branch.
            switch (elementToReviewViewModel.EntityId.EntityTypeId)
            {
                case "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage":
                    // The command is picked by its full type name among the element's generic
                    // commands. FirstOrDefault yields null when no command has that name.
                    return CommandService.GetGenericViewModelCommands(elementToReviewViewModel, true)
                        .FirstOrDefault(cmd => cmd.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands.PackageCommandsEditPackageCommand");

                case "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct":
                    return CommandService.GetGenericViewModelCommands(elementToReviewViewModel, true)
                        .FirstOrDefault(cmd => cmd.GetType().FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands.DirectoryProductCommandsEditPropertiesCommand");

                // These nine diagram types skip the form lookup and use the command given by the
                // default command attribute.
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram":
                case "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram":
                case "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram":
                case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram":
                case "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram":
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram":
                case "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram":
                case "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram":
                case "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram":
                    return DefaultCommandAttributeExtension.GetDefaultCommand(elementToReviewViewModel);

                default:
                    // A default form command for the entity id takes precedence. Only when it is
                    // null does the default command attribute decide.
                    return DefaultCommandExtension.GetDefaultFormCommandForEntityId(elementToReviewViewModel, elementToReviewViewModel.EntityId)
                           ?? DefaultCommandAttributeExtension.GetDefaultCommand(elementToReviewViewModel);
            }
        }
    }
}
