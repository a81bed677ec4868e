/*
 * Adds the project users picked in a dialog to a requirement's associated users and shares out
 * working-time percentages so the total stays near 100. GetFilters hides users who are already
 * associated. ProcessSelection adds each selected user in turn. It scales the new users' times
 * down when they exceed what is left, and then shrinks the existing users in proportion when the
 * combined total goes over 100.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(7800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    public class RequirementDialogAddAssociatedProjectUserCommand : SelectFromDialogAndProcessCmd<RequirementDialogModel, SelectProjectUsersWithRelativeWorkloadDialogModel>
    {
        /// <summary>
        /// Names the browser service and the operation that supply the selection dialog.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectProjectUsersWithRelativeWorkload"; }
        }

        protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            // Already associated users are left out by a negated ElementHasIdIn filter; their ids
            // are joined with "|", so ids a and b give "a|b".
            var projectUserIds = contextViewModel.AssociatedProjectUsers.Select(apu => apu.ProjectUserId.Id).ToList();
            var projectUserIdsAsString = string.Join("|", projectUserIds);

            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser",
                CollectionName = "ProjectUsers",
                Condition = new PredicateCondition
                    {
                        PredicateType = "ElementHasIdIn",
                        Param = projectUserIdsAsString,
                        Negate = true 
                    }
            };

            return new[] { filter };
        }

        public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel, SelectProjectUsersWithRelativeWorkloadDialogModel dialogModel)
        {
            if (!dialogModel.SelectedElements.Any())
            {
                // Nothing is changed when the dialog has no selection; both this path and the
                // normal path return null.
                return null;
            }

            var existingNumber = contextViewModel.AssociatedProjectUsers.Count();
            var newNumber = dialogModel.SelectedElements.Count();

            long otherUsersWorkingTime = 0;
            foreach (var existingUser in contextViewModel.AssociatedProjectUsers)
            {
                // Working time is a percentage; this adds up the users that were associated before
                // any additions, e.g. 60.
                otherUsersWorkingTime = otherUsersWorkingTime + existingUser.WorkingTime;
            }

            long newUsersWorkingTime = 0;

            // sum of working time of all new users selected
            foreach (var user in dialogModel.ProjectUsers.Where(pu => pu.IsSelected))
            {
                newUsersWorkingTime = newUsersWorkingTime + user.WorkingTime;
            }

            // The share still free for new users, e.g. 100 - 60 = 40.
            var remainingWorkPercentage = 100 - otherUsersWorkingTime;

            foreach (var user in dialogModel.ProjectUsers.Where(pu => pu.IsSelected))
            {
                // The new item is created first and then filled; if a MultiUserException is thrown
                // while it is filled, it is removed so no half-set entry is left, and the
                // exception is rethrown.
                var associatedUser = contextViewModel.CreateItemInAssociatedProjectUsers(true);
                try
                {
                    associatedUser.WorkingTime = user.WorkingTime;
                    associatedUser.DatabaseUserFullName = user.DatabaseUserFullName;
                    associatedUser.ProjectUserId = user.EntityId;
                    associatedUser.RequirementId = contextViewModel.EntityId;
                }
                catch (MultiUserException)
                {
                    contextViewModel.RemoveItemFromAssociatedProjectUsers(associatedUser);
                    throw;
                }

                // sum of workin time of existing users, (except the new user)
                long existingUsersWorkingTime = 0;
                // The item just created is skipped by InstanceId, so the sum covers everyone else,
                // including users added earlier in this loop.
                foreach (var userAssociated in contextViewModel.AssociatedProjectUsers)
                {
                    if (userAssociated.InstanceId != associatedUser.InstanceId)
                    {
                        existingUsersWorkingTime = existingUsersWorkingTime + userAssociated.WorkingTime;
                    }
                }

                var finalNumber = contextViewModel.AssociatedProjectUsers.Count();

                // if several new users exceed the remaining work percentage, working time for the new user is in relation with the overall working time of all new users
                if (newNumber > 1 && newUsersWorkingTime > remainingWorkPercentage)
                {
                    // Example: new users at 30 and 50 give 80 > 40, so they get floor(30/80*40) =
                    // 15 and floor(50/80*40) = 25.
                    double relativeWorkingTime = Convert.ToDouble(associatedUser.WorkingTime) / Convert.ToDouble(newUsersWorkingTime);
                    associatedUser.WorkingTime = Convert.ToInt64(Math.Floor(relativeWorkingTime * remainingWorkPercentage));
                }
                else if (associatedUser.WorkingTime == 100)
                    {
                        // A new user asking for 100% gets the remainder when alone (100 - 60 =
                        // 40), or an even integer share otherwise, e.g. 100 / (2 + 1) = 33.
                        associatedUser.WorkingTime = (newNumber <= 1) ? (100 - existingUsersWorkingTime) : associatedUser.WorkingTime = 100 / (newNumber + existingNumber);
                    }

                // set the rest of work percentage to existing users
                long totalWorkingTime = 100 - associatedUser.WorkingTime;

                // sum of workin time of existing users and the new user, the rest of workin time for update
                existingUsersWorkingTime = existingUsersWorkingTime + associatedUser.WorkingTime;

                // if there is new user selected, and the total working time of all users > 100
                if (finalNumber >= 2 && existingUsersWorkingTime > 100)
                {
                    // we need to update the working time of all users, except for the new one, in relation to there actual working time, at the moment of calculation
                    foreach (var existingUser in contextViewModel.AssociatedProjectUsers)
                    {
                        if (existingUser.InstanceId != associatedUser.InstanceId)
                        {
                            var item = contextViewModel.AssociatedProjectUsers.FirstOrDefault(r => r.InstanceId == existingUser.InstanceId);
                            if (item != null)
                            {
                                long existingUserWorkingTime = item.WorkingTime;
                                // Each other user keeps their share of the others' total and is
                                // rescaled to what the new user leaves. Example: others at 60 and
                                // 40 with a new user at 50 give 150 > 100, so they become
                                // floor(0.6*50) = 30 and floor(0.4*50) = 20.
                                double relativeWorkingTime = 1 / (Convert.ToDouble(existingUsersWorkingTime - associatedUser.WorkingTime) / Convert.ToDouble(existingUserWorkingTime));
                                item.WorkingTime = Convert.ToInt64(Math.Floor(relativeWorkingTime * totalWorkingTime));
                            }
                        }
                    }
                }
                            }

            return null;
        }

        public override SelectProjectUsersWithRelativeWorkloadDialogModel QueryDialog(RequirementDialogModel contextViewModel)
        {
            return QueryDialog(contextViewModel, true);
        }
    }
}
