/*
 * Lets the user pick project users in the BrowserService's QueryBrowserForSelectProjectUsers
 * dialog and adds one review comment per chosen user as a reviewer. GetFilters limits the list to
 * active project users who are not already reviewers on this review. ProcessSelection copies each
 * user's name and id, plus the current state when the user view model exposes one.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;

[CommandRequiredAccessRight(AccessKind.Create)]
[CommandPosition(800)]
public class ReviewDialogAddReviewerCommand : SelectFromDialogAndProcessCmd<ReviewDialogModel, SelectProjectUsersDialogModel>
{
    protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

    protected override string OperationId => "QueryBrowserForSelectProjectUsers";

    protected override IEnumerable<Filter> GetFilters(ReviewDialogModel contextViewModel)
    {
        // The existing reviewers are taken from the ReviewerId of each comment, since each comment
        // stands for one reviewer.
        var reviewerIds = contextViewModel.ChildReviewComments.Select(review => review.ReviewerId.Id).ToList();

        // The ids are joined with "|", so reviewers x and y give "x|y", which ElementHasIdIn
        // negates below.
        var reviewerIdList = string.Join("|", reviewerIds);

        var filter = new Filter
        {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser",
            CollectionName = "ProjectUsers",
            Condition = new CombinedCondition
            {
                new PredicateCondition
                {
                    PredicateType = "IsActiveProjectUser",
                    CombinationOperatorToPreviousCondition = Operator.AND
                },
                new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = reviewerIdList,
                    Negate = true,
                    CombinationOperatorToPreviousCondition = Operator.AND
                }
            },
        };

        return new List<Filter> {filter};
    }

    public override IEnumerable<ViewModel> ProcessSelection(ReviewDialogModel contextViewModel, SelectProjectUsersDialogModel dialogModel)
    {
        // When SelectedElements is empty, the method returns null and adds no comments.
        if (!dialogModel.SelectedElements.Any()) return null;

        // Users are taken from ProjectUsers by their IsSelected flag; SelectedElements is used
        // only for the emptiness check above.
        foreach (var projectUserViewModel in dialogModel.ProjectUsers.Where(pu => pu.IsSelected))
        {
            var reviewCommentViewModel = contextViewModel.CreateItemInChildReviewComments(true);

            reviewCommentViewModel.DatabaseUserFullName = projectUserViewModel.Name;
            reviewCommentViewModel.ReviewerId = projectUserViewModel.EntityId;

            var type = projectUserViewModel.GetType();

            // The property is found by reflection, so a user type without CurrentStateId leaves
            // the comment's state as it was created.
            var currentStatePropertyInfo = type.GetProperty("CurrentStateId");
            if (currentStatePropertyInfo != null)
            {
                var currentStateId = (EntityId)currentStatePropertyInfo.GetValue(projectUserViewModel, null);
                reviewCommentViewModel.CurrentStateId = currentStateId;
            }
        }
        // Returns the whole comment collection, old and new items alike, unlike the attachment
        // command, which returns null.
        return contextViewModel.ChildReviewComments;
    }
}
