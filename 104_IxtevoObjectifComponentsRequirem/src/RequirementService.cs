/*
 * Serves requirement commands that arrive as an operation id together with a session, a context
 * entity, input view data and filters. ExecuteCommand matches the id to one public handler and
 * returns that handler's result, and it throws for any id it does not know. Handlers take their
 * parameters from typed dialog data in the inputs and load entities through the session. Where the
 * code requires it, they check create rights, then build new requirements, references or
 * relationship entities with global or matched stereotypes and persist them with SaveOrUpdate.
 * Shared private builders copy data into new requirements, add references and rebalance
 * working-time percentages, and dialog queries delegate to the browser and messenger services by
 * name.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    /// <summary>
    /// This class encapsulates the service commands.
    /// </summary>
    public class RequirementService : IModelService
    {
        /// <summary>
        /// Executes the service command
        /// and returns the result as an ViewData.
        /// </summary>
        public ViewData ExecuteCommand(string operationId,
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Handlers that only change the model return null, so callers get null for them.
            // Dialog queries, GetIdentifier, the calendar export and chat creation return view
            // data.
            ViewData viewData = null;

            // Ids are compared with exact, case-sensitive string equality in a fixed chain, and
            // the first match wins. QueryReplaceRequirementDialog is matched through nameof, so
            // renaming that method changes its operation id. ReplaceRequirement receives its first
            // input cast directly to ReplaceRequirementDialogData, so a first input of another
            // type throws InvalidCastException, and an empty input list passes null on to it.
            if (operationId == "CreateRequirementReference")
                viewData = CreateRequirementReference(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "AddRealizeRequirementAndCreateRequirementReference")
                viewData = AddRealizeRequirementAndCreateRequirementReference(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "AssignRequirementsToGoal")
                viewData = AssignRequirementsToGoal(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "QueryAddAssociatedProjectUsersDialog")
                viewData = QueryAddAssociatedProjectUsersDialog(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "AddAssociatedProjectUsers")
                viewData = AddAssociatedProjectUsers(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "DeriveRequirement")
                viewData = DeriveRequirement(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "ReplaceRequirement")
                viewData = ReplaceRequirement(session, contextEntity, (ReplaceRequirementDialogData)inputViewDatas.FirstOrDefault(), filter);

            else if (operationId == nameof(QueryReplaceRequirementDialog))
                viewData = QueryReplaceRequirementDialog(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "CreateChatForRequirement")
                viewData = CreateChatForRequirement(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "UpdateAssociatedProjectUsers")
                viewData = UpdateAssociatedProjectUsers(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "QueryUpdateAssociatedProjectUsersDialog")
                viewData = QueryUpdateAssociatedProjectUsersDialog(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "CreateIcsFileAndSave")
                viewData = CreateIcsFileAndSave(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "GetIdentifier")
                viewData = GetIdentifier(session, contextEntity, inputViewDatas, filter);
            
            else if (operationId == "CreateDependOnRequirement")
                viewData = CreateDependOnRequirement(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "CreateDependentRequirement")
                viewData = CreateDependentRequirement(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "CreateContainedRequirement")
                viewData = CreateContainedRequirement(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "CreateFromUseCaseDerivedRequirement")
                viewData = CreateFromUseCaseDerivedRequirement(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "CreateFromGoalDerivedRequirement")
                viewData = CreateFromGoalDerivedRequirement(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "CreateDeriveRequirementFromMail")
                viewData = CreateDeriveRequirementFromMail(session, contextEntity, inputViewDatas, filter);

            else if (operationId == "CreateFromTestDerivedRequirement")
                viewData = CreateFromTestDerivedRequirement(session, contextEntity, inputViewDatas, filter);

            else
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));

            return viewData;
        }

        /// <summary>
        /// Creates the requirement reference
        /// </summary>
        public ViewData CreateRequirementReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The cast requires the context entity to be a Requirement; any other type throws
            // InvalidCastException before the dialog data is read.
            Requirement requirement = (Requirement)contextEntity;

            // A select-target dialog entry is optional. Without one, null is passed as the target
            // and the reference goes into the requirement's own package.
            SelectTargetDialogSettingElementViewData selectTarget = inputViewDatas.FirstOrDefault(vd => vd is SelectTargetDialogSettingElementViewData) as SelectTargetDialogSettingElementViewData;

            if (selectTarget != null)
            {
                CreateRequirementReference(session, requirement, selectTarget.TargetId);
            }
            else
            {
                CreateRequirementReference(session, requirement, null);
            }

            return null;
        }

        /// <summary>
        /// Adds a reference to the requirement inside a target package at most once, where a null
        /// target id means the requirement's own Package. It throws
        /// InsufficientAccessRightsException when create rights on that package are missing.
        /// </summary>
        private void CreateRequirementReference(RiaSession session, Requirement requirement, EntityId targetOwnerId)
        {
            IPackage owner;

            if (targetOwnerId != null)
            {
                owner = session.QueryEntity<IPackage>(targetOwnerId);
            }
            else
            {
                owner = requirement.Package;
            }

            // Rights are judged on the package that will hold the reference, not on the
            // requirement itself.
            EntityId ownerId = session.GetEntityId(owner);

            if (!ownerId.HasCreateAccessKind())
            {
                throw new InsufficientAccessRightsException(AccessKind.Create, ownerId.ElementAccessKind, "_MESSAGE_|InsufficientAccessRightsException");
            }

            // Existing references are matched by requirement Id, so repeating the command for the
            // same requirement and package saves nothing and raises no error.
            bool referenceExists = Enumerable.Any(owner.GetRequirementReferences(session), (reqReference) => reqReference.Requirement.Id == requirement.Id);

            if (!referenceExists)
            {
                // The package is both client and parent of the new reference, the name stays
                // empty, and the global stereotype registered for RequirementReference is used.
                RequirementReference reqReference = new RequirementReference(session);
                reqReference.ClientPackage = owner;
                reqReference.ParentPackage = owner;
                reqReference.Requirement = requirement;
                reqReference.Name = string.Empty;
                reqReference.StereoType = session.GetGlobalStereoTypeByType(typeof(RequirementReference));
                session.SaveOrUpdate(reqReference);
            }
        }

        /// <summary>
        /// Adds a realize requirement and creates a requirement reference.
        /// </summary>
        public ViewData AddRealizeRequirementAndCreateRequirementReference(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The cast requires a Requirement context, as in CreateRequirementReference.
            Requirement requirement = (Requirement)contextEntity;
            RequirementSchedulingDialogData scheduleDialog = inputViewDatas.FirstOrDefault(vd => vd is RequirementSchedulingDialogData) as RequirementSchedulingDialogData;

            // Missing dialog data or no chosen activity ends the command quietly with null; in
            // that case neither the realize relationship nor the backlog reference is created.
            if (scheduleDialog == null)
            {
                return null;
            }

            if (scheduleDialog.SelectedTargetActivityId == null)
            {
                return null;
            }

            Activity targetActivity = session.QueryEntity<Activity>(scheduleDialog.SelectedTargetActivityId);

            // The realize relationship is added first, so when AddRealizeRequirement throws for
            // mismatched patterns no backlog reference is created either.
            AddRealizeRequirement(session, targetActivity, requirement);

            // The backlog reference is optional; when SelectedTargetBacklogId is null, the private
            // overload falls back to the requirement's own package.
            if (scheduleDialog.CreateRequirementReferenceInBacklog)
            {
                CreateRequirementReference(session, requirement, scheduleDialog.SelectedTargetBacklogId);
            }

            return null;
        }

        /// <summary>
        /// Links an activity and a requirement when their owning patterns are equal, with both
        /// having none counting as a match; otherwise it throws with the pattern-mismatch message
        /// string. On this path the link starts with a relative workload of 1.0.
        /// </summary>
        private void AddRealizeRequirement(RiaSession session, Activity contextActivity, Requirement requirement)
        {
            Pattern contextActivityPattern = contextActivity.GetOwningPattern();
            Pattern requirementInstancePattern = requirement.Instance.GetOwningPattern();

            if (requirementInstancePattern == null && contextActivityPattern == null
                || requirementInstancePattern == contextActivityPattern)
            {
                AddNewRealizeRequirement(session, contextActivity, requirement, 1.0);
                return;
            }

            throw new Exception("_MESSAGE_|UnableToAddRealizeRShipBetweenPattern");
        }

        private void AddNewRealizeRequirement(RiaSession session, Activity parentActivity, Requirement requirement, double relativeWorkload)
        {
            // Duplicates are detected among the activity's realize relationships by requirement
            // Id. If the requirement is already linked, the method returns without saving anything
            // or scheduling revisions.
            var rships = parentActivity.GetChildActivityRealizeReqRships(session);
            var alreadyExists = rships.Any(rship => rship.Requirement.Id == requirement.Id);

            if (alreadyExists)
            {
                return;
            }

            // The activity is both the owner (Parent) and the Activity end of the relationship.
            var realizeRequirementRShip = new ActivityRealizeReqRship(session)
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByType(typeof(ActivityRealizeReqRship)),
                Activity = parentActivity,
                Parent = parentActivity,
                Requirement = requirement,
                RelativeWorkload = relativeWorkload,
            };

            // After saving, automatic revisions are scheduled for the activity and the
            // requirement, to be created when the transaction commits; the two extra flags are
            // passed only for the activity.
            session.SaveOrUpdate(realizeRequirementRShip);
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, parentActivity, false, true);
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);
        }

        /// <summary>
        /// Treats the context entity as the goal wrapper and each input view data as a requirement
        /// to link. Every input's EntityId is loaded as a Requirement, so all inputs must identify
        /// requirements, and an empty input list links nothing but still returns null.
        /// </summary>
        public ViewData AssignRequirementsToGoal(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var goalEw = (AbstractDomainEntityWrapper)contextEntity;

            foreach (ViewData requirementViewData in inputViewDatas)
            {
                var requirement = session.QueryEntity<Requirement>(requirementViewData.EntityId);
                CreateDerivedRshp(session, requirement, goalEw);
            }

            return null;
        }

        /// <summary>
        /// The relationship is owned by the requirement (ParentRequirement) and points at the goal.
        /// An existing link to the same goal is left untouched, and a revision of the requirement
        /// is scheduled only when a new link is saved.
        /// </summary>
        private void CreateDerivedRshp(RiaSession session, Requirement requirement, AbstractDomainEntityWrapper goal)
        {
            if (DerivedRelationShipExists(session, requirement, goal))
            {
                return;
            }

            var goalDerivedReqRship = new GoalDerivedReqRshp(session)
            {
                Name = string.Empty,
                Requirement = requirement,
                ParentRequirement = requirement,
                Goal = goal,
                StereoType = session.GetGlobalStereoTypeByType(typeof(GoalDerivedReqRshp)),
            };

            session.SaveOrUpdate(goalDerivedReqRship);
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);
        }

        private static bool DerivedRelationShipExists(RiaSession session, Requirement requirement, AbstractDomainEntityWrapper goal)
        {
            // Goals are compared by entity id with EqualsIgnoreVersion, so a link made to another
            // version of the same goal still counts as existing.
            return requirement.GoalDeriveReqRshps.Any(rShip => session.GetEntityId(rShip.Goal).EqualsIgnoreVersion(session.GetEntityId(goal)));
        }

        public ViewData QueryAddAssociatedProjectUsersDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Both guards must pass before delegating: a null context throws
            // ArgumentNullException, and a non-requirement throws ArgumentException.
            if (contextEntity == null)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            var requirement = contextEntity as Requirement;

            if (requirement == null)
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            // The caller's filters are not forwarded. The browser query gets only the filter built
            // below, which hides project users already associated with the requirement.
            return ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService", "QueryBrowserForSelectProjectUsersWithRelativeWorkload", contextEntity, inputViewDatas, GetSelectProjectUsersDialogFilters(requirement));
        }

        /// <summary>
        /// Yields a single ProjectUser filter whose negated ElementHasIdIn predicate excludes the
        /// listed ids, which are joined with '|', so users 5 and 9 give "5|9". Because this is an
        /// iterator, the association list is read when the browser service enumerates the filters,
        /// not when this method is called.
        /// </summary>
        private IEnumerable<Filter> GetSelectProjectUsersDialogFilters(Requirement requirement)
        {
            yield return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser",
                CollectionName = "ProjectUsers",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = string.Join("|", requirement.AssociatedProjectUsers.Select(apu => apu.ProjectUser.Id.ToString())),
                    Negate = true
                }
            };
        }

        /// <summary>
        /// Appends each selected project user as a new association and then adjusts working-time
        /// percentages through RescheduleAssociatedProjectUserWorkingTime. The context must be a
        /// Requirement, and the revision is scheduled once after all users are added.
        /// </summary>
        public ViewData AddAssociatedProjectUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            var requirement = contextEntity as Requirement;

            if (requirement == null)
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            // The inputs are materialised once so the checks below do not enumerate them again. An
            // empty list throws ArgumentNullException, and a list without
            // SelectProjectUserWithRelativeWorkloadViewData entries throws ArgumentException.
            IList<ViewData> inputViewDatasAsList = inputViewDatas as IList<ViewData> ?? inputViewDatas.ToList();

            if (!inputViewDatasAsList.Any())
            {
                throw new ArgumentNullException(nameof(inputViewDatas));
            }

            var projectUsers = inputViewDatasAsList.OfType<SelectProjectUserWithRelativeWorkloadViewData>().ToList();

            if (!projectUsers.Any())
            {
                throw new ArgumentException(nameof(inputViewDatas));
            }

            // One stereotype lookup serves every new association; if none is registered, nothing
            // is created.
            var associatedProjectUserType = session.GetGlobalStereoTypeByType(typeof(AssociatedProjectUser));

            if (associatedProjectUserType == null)
            {
                throw new ArgumentException("Stereotype of AssociatedProjectUser could not be retrieved");
            }

            // These snapshots are taken before any new user is added: the existing association
            // count, the existing working-time sum, the sum of the requested times, and the share
            // still unassigned. For example, existing users holding 40 leave 60, and two requests
            // of 50 each sum to 100.
            var contextAssociatedProjectUserCount = requirement.AssociatedProjectUsers.Count;
            var projectUserCount = projectUsers.Count;
            var projectUserWorkingTime = requirement.AssociatedProjectUsers.Sum(user => user.WorkingTime); //원본에서 선택한 일정량
            var inputTotalWorkingTime = projectUsers.Sum(user => user.WorkingTime); // 새로입력된 일정량
            var originalRemainWorkingTime = 100 - projectUserWorkingTime;    // 원본에서 선택하지 않은 일정량

            foreach (var projectUser in projectUsers)
            {
                // This sum is recomputed on each pass, so it includes users added earlier in this
                // loop with their already rescaled times; the rescaling step treats it as the
                // total before the current user.
                long oldWorkingTime = requirement.AssociatedProjectUsers.Sum(user => user.WorkingTime);

                var newProjectUser = new AssociatedProjectUser(session)
                {
                    Name = string.Empty,
                    StereoType = associatedProjectUserType,
                    Parent = requirement,
                    WorkingTime = projectUser.WorkingTime,
                    ProjectUser = session.QueryEntity<ProjectUser>(projectUser.EntityId),
					Requirement = requirement,
                };

                // The new user joins the collection before rescheduling because the rescaling
                // counts and iterates the collection including this entry. It is saved only after
                // its time has been adjusted.
                requirement.AssociatedProjectUsers.Add(newProjectUser);
                RescheduleAssociatedProjectUserWorkingTime(requirement, newProjectUser, projectUserCount, inputTotalWorkingTime, originalRemainWorkingTime, contextAssociatedProjectUserCount, oldWorkingTime);
                session.Save(newProjectUser);
            }

            session.SaveOrUpdate(requirement);
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);

            return null;
        }

        /// <summary>
        /// Adjusts the new user's WorkingTime and, when the running total then exceeds 100, scales
        /// the other associations into what the new user leaves free. The parameters carry the
        /// number of requested users, their summed request, the share unused before the command,
        /// the association count before the command, and the total before this user.
        /// </summary>
        private static void RescheduleAssociatedProjectUserWorkingTime(Requirement requirement, AssociatedProjectUser associatedProjectUser, int inputViewDataCount, long inputViewDataTotalWorkingTime, long originalRemainWorkingTime, int contextAssociatedProjectUserCount, long contextTotalWorkingTime)
        {
            // This count includes the new user, so reaching 2 means there is at least one other
            // association that could be rescaled.
            int associatedProjectUserCount = requirement.AssociatedProjectUsers.Count;

            // Input역시 다수입력인경우 일정량을 자동감소시킨다. (원본)
            if (inputViewDataCount > 1 && inputViewDataTotalWorkingTime > originalRemainWorkingTime)
            {
                // When several requests together exceed the free share, each request is scaled to
                // its proportion of that share and rounded down. With 60 free and requests of 50
                // and 50, each becomes floor(50/100*60)=30.
                var relativeRate = Convert.ToDouble(associatedProjectUser.WorkingTime) / Convert.ToDouble(inputViewDataTotalWorkingTime);
                associatedProjectUser.WorkingTime = Convert.ToInt64(Math.Floor(relativeRate * originalRemainWorkingTime));
            }

            // Input일정량이 100이고
            // 원본노드의 총일정량과 새로입력된 노드의 합계가 100이 넘으면 적절하게 계산해준후 등록한다.
            else if (associatedProjectUser.WorkingTime == 100)
            {
                // A single request of 100 receives what the previous total leaves, so a previous
                // total of 60 gives 40. With several requests, 100 is divided by the requested
                // plus earlier association count with integer division, so a count of 3 gives 33
                // and drops the fraction.
                associatedProjectUser.WorkingTime = (inputViewDataCount <= 1
                    ? (100 - contextTotalWorkingTime)  // 입력된 값이 하나인 경우 남은량으로 처리
                    : (associatedProjectUser.WorkingTime = (100 / (inputViewDataCount + contextAssociatedProjectUserCount))));
            }

            // What this user leaves free is the room the other associations are scaled into below.
            var remainingWorkingTime = 100 - associatedProjectUser.WorkingTime;

            // totalWorkingTime = 원본 + input
            contextTotalWorkingTime += associatedProjectUser.WorkingTime;

            // >= 2번째 입력을 처리하고
            // input일정량과 원본의 합계가 100이 넘으면 일정량 감소계산 (최초등록은 패스)
            if (associatedProjectUserCount >= 2 && contextTotalWorkingTime > 100)
            {
                // Each other association's time becomes floor(time / previous total * free room),
                // which is its share of the previous total applied to what the new user leaves.
                // For example, one existing user at 100 and a new request of 50 give a total of
                // 150 and free room of 50, and the existing user drops to floor(100/100*50)=50. A
                // total of 100 or less changes nothing.
                foreach(var user in requirement.AssociatedProjectUsers)
                {
                    // The new entry is matched by Id and skipped so it keeps the time set above.
                    if(user.Id == associatedProjectUser.Id)
                    {
                        continue;
                    }
                    var editUser = requirement.AssociatedProjectUsers.FirstOrDefault(r => r.Id == user.Id);
                    if(editUser != null)
                    {
                        long workingTime = editUser.WorkingTime;
                        // The nested division is the reciprocal of the previous total over this
                        // user's time, so it equals this user's fraction of the previous total;
                        // subtracting the new user's time undoes the addition made above.
                        var absoluteRate = 1 / Convert.ToDouble(((contextTotalWorkingTime - associatedProjectUser.WorkingTime) / Convert.ToDouble(workingTime)));
                        editUser.WorkingTime = Convert.ToInt64(Math.Floor(absoluteRate * remainingWorkingTime));
                    }
                }
            }
        }

        /// <summary>
        /// Creates a copy of the requirement in a chosen package and links the copy back to the
        /// original. Each missing piece of input throws ArgumentException: a non-requirement
        /// context, no dialog or no selected target, no setting entry for that target, or a target
        /// the session does not return.
        /// </summary>
        public ViewData DeriveRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var requirement = contextEntity as Requirement;

            if (requirement == null)
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            SelectTargetAndStereoTypeDialogData selectDialog = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();

            if (selectDialog == null || selectDialog.SelectedTargetId == null)
            {
                throw new ArgumentException(nameof(inputViewDatas));
            }

            // The selected target must also appear among the dialog's setting elements, and that
            // entry's TargetId is the one loaded.
            SelectTargetDialogSettingElementViewData dialogSetting = selectDialog.SettingElementViews.Items.FirstOrDefault(se => se.TargetId == selectDialog.SelectedTargetId);

            if (dialogSetting == null || dialogSetting.TargetId == null)
            {
                throw new ArgumentException(nameof(inputViewDatas));
            }

            var target = session.QueryEntity<IPackage>(dialogSetting.TargetId);

            if (target == null)
            {
                throw new ArgumentException(nameof(inputViewDatas));
            }

            // Two stereotypes are kept apart: the global one for the DerivedReqRship, and the
            // optional one chosen in the dialog for the new requirement. When none is chosen, the
            // source requirement's stereotype is used instead.
            var stereoType = session.GetGlobalStereoTypeByType(typeof(DerivedReqRship));
            IStereoType selectedStereoType = null;

            if (selectDialog.SelectedStereoTypeId != null)
            {
                selectedStereoType = session.QueryEntity<IStereoType>(selectDialog.SelectedStereoTypeId);
            }

            CreateDerivedRequirement(session, requirement, target, stereoType, selectedStereoType);

            return null;
        }

        /// <summary>
        /// The new requirement copies Content, ApproachAndReason and PlannedWorkload and gets a
        /// name unique within the target package. It owns the relationship, acting as source with
        /// the original as target, and it is the only entity saved explicitly, with the
        /// relationship reaching the session through its OutgoingDerivedReqRships collection.
        /// </summary>
        private static void CreateDerivedRequirement(RiaSession session, Requirement derivedFromRequirement, IPackage targetPackage, IStereoType rshipStereoType,
            IStereoType stereoTypeToDerive)
        {
            var stereoType = stereoTypeToDerive ?? derivedFromRequirement.StereoType;
            var newReq = new Requirement(session)
            {
                Package = targetPackage,
                StereoType = GetMatchingStereoType(session, targetPackage.GetElementContext(), stereoType, typeof(Requirement)),
                Name = GetNewRequirementName(session, derivedFromRequirement.Name, targetPackage),
                Content = derivedFromRequirement.Content,
                ApproachAndReason = derivedFromRequirement.ApproachAndReason,
                PlannedWorkload = derivedFromRequirement.PlannedWorkload
            };

            newReq.OutgoingDerivedReqRships.Add(new DerivedReqRship(session)
            {
                Name = string.Empty,
                StereoType = rshipStereoType,
                Parent = newReq,
                SourceRequirement = newReq,
                TargetRequirement = derivedFromRequirement
            });

            session.SaveOrUpdate(newReq);
        }

        /// <summary>
        /// Uniqueness is checked against the names of the requirements returned for the target
        /// package.
        /// </summary>
        private static string GetNewRequirementName(RiaSession session, string sourceName, IPackage targetPackage)
        {
            return GetUniqueName(targetPackage.GetRequirements(session).Select(req => req.Name).ToList(), sourceName);
        }

        /// <summary>
        /// Returns the candidate unchanged if it is free; otherwise it appends " (n)" starting at 1
        /// and counts up until the name is free. With "Login" and "Login (1)" taken, "Login"
        /// becomes "Login (2)". List.Contains compares strings exactly and case-sensitively.
        /// </summary>
        private static string GetUniqueName(IList<string> existingNames, string newNameCandidate)
        {
            string uniqueName = newNameCandidate;

            if (!existingNames.Contains(uniqueName))
            {
                return uniqueName;
            }

            long index = 1;
            uniqueName = $"{newNameCandidate} ({index})";

            while (existingNames.Contains(uniqueName))
            {
                index++;
                uniqueName = $"{newNameCandidate} ({index})";
            }

            return uniqueName;
        }

        /// <summary>
        /// Only a same-named stereotype from the package's context that has the global stereotype
        /// for the element type among its parents is kept. A stereotype with no counterpart there,
        /// or with an unrelated one, falls back to that global stereotype.
        /// </summary>
        private static IStereoType GetMatchingStereoType(RiaSession session, IElement context, IStereoType stereoType, Type elementType)
        {
            IStereoType globalStereotype = session.GetGlobalStereoTypeByType(elementType);

            // Try to get stereotype by name, project stereotype has priority
            if (!IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, stereoType.Name, context, out IStereoType contextStereoType))
            {
                return globalStereotype;
            }

            // Check if context stereotype derives from matching global stereotype.
            if (contextStereoType.GetParentStereoTypes(session).Contains(globalStereotype))
            {
                return contextStereoType;
            }

            return globalStereotype;
        }

        public ViewData QueryReplaceRequirementDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Accepts either a requirement reference, using its requirement and its parent
            // package, or a requirement, using its own package; anything else throws
            // ArgumentNullException.
            var reqRef = contextEntity as RequirementReference;
            var requirement = reqRef?.Requirement ?? contextEntity as Requirement;
            if (requirement == null)
            {
                throw new ArgumentNullException(nameof(contextEntity), "contextEntity must be Requirement or RequirementReference.");
            }

            var requirementOwner = reqRef?.ParentPackage ?? requirement.Package;
            // The package's existing requirements are its own requirements plus those reached
            // through its references, combined with Union.
            var existingReqs = requirementOwner.GetRequirements(session).Union(requirementOwner.GetRequirementReferences(session).Select(reqref => reqref.Requirement));
            var dialogData = ViewDataServiceFactory.QueryViewData<ReplaceRequirementDialogData>(session, requirement);

            // Contained requirements are listed only in the reference context. The outgoing
            // contains relationships whose target is not already in the package pass through the
            // caller's filters and become the dialog's candidates.
            dialogData.IsReferenceContext = reqRef != null;
            if (dialogData.IsReferenceContext)
            {
                dialogData.PackageId = session.GetEntityId(reqRef.ParentPackage);
                dialogData.PackageName = reqRef.ParentPackage.Name;
                var contains = RiaFramework.RiaServices.RiaFilter.FilterService.GetItems(session, requirement.OutgoingContainsReqRship.Where(rshp => existingReqs.All(req => req.Id != rshp.TargetRequirement.Id)), nameof(requirement.OutgoingContainsReqRship), filter);
                dialogData.ContainedRequirements = ViewDataServiceFactory.QueryViewDataCollection<ReplaceRequirementContainedReqViewData>(session, contains, 0, filter, new GrandChildCounts());
            }
            else
            {
                // Outside a reference context the dialog targets the requirement's own package.
                dialogData.PackageId = session.GetEntityId(requirement.Package);
                dialogData.PackageName = requirement.Package.Name;
            }

            return dialogData;
        }

        /// <summary>
        /// Adds a reference in the dialog's package for each selected requirement not yet present
        /// there and can remove the package's references to the dialog's own requirement. Missing
        /// dialog data or PackageId throws, a package the session does not return ends quietly with
        /// null, and create rights on the package are asserted.
        /// </summary>
        public ViewData ReplaceRequirement(RiaSession session, object contextEntity, ReplaceRequirementDialogData inputViewData, IEnumerable<Filter> filter)
        {
            if (inputViewData == null)
            {
                throw new ArgumentNullException(nameof(inputViewData));
            }

            if (inputViewData.PackageId == null)
            {
                throw new InvalidOperationException("The PackageId is needed.");
            }

            var parentPackage = session.QueryEntity<IPackage>(inputViewData.PackageId);
            if (parentPackage == null)
            {
                return null;
            }

            parentPackage.AssertCreateAccessKind(session);
            var refPackageElementType = session.GetGlobalStereoTypeByType(typeof(RequirementReference));
            var existingReqs = parentPackage.GetRequirements(session).Union(parentPackage.GetRequirementReferences(session).Select(reference => reference.Requirement));

            foreach (var selectedReq in inputViewData.SelectedRequirements.Items)
            {
                // Ids are compared as strings against EntityId.Id. Selections with no entity id,
                // or already in the package directly or through a reference, are skipped.
                if (selectedReq.EntityId == null || existingReqs.Any(req => req.Id.ToString() == selectedReq.EntityId.Id))
                    continue;

                var req = session.QueryEntity<Requirement>(selectedReq.EntityId);
                var reference = new RequirementReference(session)
                {
                    Name = string.Empty,
                    StereoType = refPackageElementType,
                    Requirement = req,
                    ParentPackage = parentPackage,
                    ClientPackage = parentPackage
                };

                session.SaveOrUpdate(reference);
            }
            // New references are created before removal. Removal matches references whose
            // requirement Id string equals the dialog's own EntityId.Id, so with this flag the
            // package ends up referencing the selected requirements instead of the original one.
            if (inputViewData.RemoveRequirementReference)
            {
                foreach (var reference in parentPackage.GetRequirementReferences(session).Where(reference => reference.Requirement.Id.ToString() == inputViewData.EntityId.Id))
                {
                    reference.Instance.Remove();
                }
            }

            session.SaveOrUpdate(parentPackage); 
            return null;
        }

        /// <summary>
        /// Starts a chat through the messenger service with the requirement's associated users and
        /// the creator of its first revision as participants. A non-requirement context throws
        /// ArgumentException with a message string.
        /// </summary>
        public ViewData CreateChatForRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var requirement = contextEntity as Requirement;
            if (!(contextEntity is Requirement))
                throw new ArgumentException("_MESSAGE_|Create_Chat_Contextentity_Is_No_Requirement");

            // Null-conditional access drops associations that lack a project user, a user or a
            // database user instead of throwing.
            var users = requirement.AssociatedProjectUsers.Select(pu => pu.ProjectUser?.User?.DatabaseUser).Where(dbu => dbu != null);
            var userViewDatas= ViewDataServiceFactory.QueryViewDataCollectionAsList<SimpleElementViewData>(session, users, 0, new List<Filter>());

            //add creator as participant          
            var creator = requirement.CastToIElement().GetCreatingUserOfFirstRevision(session).GetElement(session) as DatabaseUser;
            // The creator is added only when the first revision's creating user resolves to a
            // DatabaseUser.
            if (creator != null)
            {
                userViewDatas.Add(ViewDataServiceFactory.QueryViewData<SimpleElementViewData>(session, creator));
            }
            return ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.CollaborationComponent.CollaborationServices.MessengerService", "CreateChatForElement", contextEntity, userViewDatas, new List<Filter>());
        }

        /// <summary>
        /// Replaces the requirement's associations with the submitted set. The requirement id comes
        /// as text in a ResultViewData, every existing association is removed, and each
        /// SelectProjectUserWithRelativeWorkloadViewData input is added again through the same
        /// rescaling that AddAssociatedProjectUsers uses.
        /// </summary>
        public ViewData UpdateAssociatedProjectUsers(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var resultViewData = inputViewDatas?.OfType<ResultViewData>().FirstOrDefault();
            if (resultViewData == null)
            {
                throw new ArgumentException("InputViewData must be of type ResultViewData");
            }
            string reqId = resultViewData.StringResult;

            // long.Parse throws FormatException or OverflowException when the text is not a valid
            // long.
            Requirement requirement = session.QueryEntity<Requirement>(long.Parse(reqId));

            // With no user entries, removal still runs but nothing is added back.
            var updatedProjectUsers = inputViewDatas.OfType<SelectProjectUserWithRelativeWorkloadViewData>().ToList();

            var associatedProjectUserType = session.GetGlobalStereoTypeByType(typeof(AssociatedProjectUser));

            if (associatedProjectUserType == null)
            {
                throw new ArgumentException("Stereotype of AssociatedProjectUser could not be retrieved");
            }

            // 기존연결 관계 모두 삭제
            foreach (var apu in requirement.AssociatedProjectUsers)
            {
                apu.CastToIElement().Remove();
            }

            // These values are read after the removal loop, so they reflect whatever the
            // collection still holds once removal has run; with an empty collection the free share
            // is the full 100.
            int contextAssociatedProjectUserCount = requirement.AssociatedProjectUsers.Count;
            var projectUserCount = updatedProjectUsers.Count;
            var totalUserWorkingtime = requirement.AssociatedProjectUsers.Sum(user => user.WorkingTime);    // 원본에서 선택한 일정량 =0
            var inputTotalWorkingTime = updatedProjectUsers.Sum(user => user.WorkingTime);                  // 새로입력된 일정량
            var contextRemainTotalWorkingTime = 100 - totalUserWorkingtime;                                 // 원본에서 선택하지 않은 일정량

            foreach (var projectUser in updatedProjectUsers)
            {
                long oldWorkingTime = requirement.AssociatedProjectUsers.Sum(user => user.WorkingTime); // 일정량 cal

                var newProjectUser = new AssociatedProjectUser(session)
                {
                    Name = string.Empty,
                    StereoType = associatedProjectUserType,
                    Parent = requirement,
                    WorkingTime = projectUser.WorkingTime,
                    ProjectUser = session.QueryEntity<ProjectUser>(projectUser.EntityId),
                    Requirement = requirement,
                };

                // The order of add, reschedule and then save matches AddAssociatedProjectUsers for
                // the same reason: rescaling iterates the collection including the new entry.
                requirement.AssociatedProjectUsers.Add(newProjectUser);
                RescheduleAssociatedProjectUserWorkingTime(requirement, newProjectUser, projectUserCount, inputTotalWorkingTime, contextRemainTotalWorkingTime, contextAssociatedProjectUserCount, oldWorkingTime);
                session.Save(newProjectUser);
            }
            
            session.SaveOrUpdate(requirement);
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);

            return null;
        }

        /// <summary>
        /// Builds the edit dialog for the requirement whose id arrives as text in a ResultViewData.
        /// It fetches all project users from the browser service with the caller's filters and then
        /// marks the current associations in that list.
        /// </summary>
        public ViewData QueryUpdateAssociatedProjectUsersDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // get Cur requirement id
            var resultViewData = inputViewDatas?.OfType<ResultViewData>().FirstOrDefault();
            if (resultViewData == null)
            {
                throw new ArgumentException("InputViewData must be of type ResultViewData");
            }
            string reqId = resultViewData.StringResult;

            Requirement requirement = session.QueryEntity<Requirement>(long.Parse(reqId));

            // get all project users and make datas from dialog
            var dialogData = ModelServiceFactory
                .ExecuteCommand(session, "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService", "QueryBrowserForSelectProjectUsersWithRelativeWorkload", requirement, inputViewDatas, filter) 
                as SelectProjectUsersWithRelativeWorkloadDialogData;

            InitUpdateAssociatedProjectUsersDialogData(dialogData, requirement);

            return dialogData;
        }

        /// <summary>
        /// For each association whose project user appears in the dialog list, its id is marked as
        /// preselected and its stored working time is copied. Associations without a project user,
        /// or not in the list, are skipped, and the preselected list is replaced rather than
        /// appended to.
        /// </summary>
        private void InitUpdateAssociatedProjectUsersDialogData(SelectProjectUsersWithRelativeWorkloadDialogData dialogData, Requirement requirement)
        {
            dialogData.PreSelectedProjectUserIds = new List<string>();
            foreach (var apu in requirement.AssociatedProjectUsers)
            {
                var projectUserId = apu.ProjectUser?.Id.ToString();
                if (!string.IsNullOrEmpty(projectUserId))
                {
                    var projectUser = dialogData.ProjectUsers.Items.FirstOrDefault(pu => pu.Id == projectUserId);
                    if(projectUser != null)
                    {
                        dialogData.PreSelectedProjectUserIds.Add(projectUserId);
                        projectUser.WorkingTime = apu.WorkingTime;
                    }
                }
            }
        }

        /// <summary>
        /// Writes an ICS calendar file for the requirement using the project's first ICS settings
        /// and returns the service's string result as StringResult. Each missing prerequisite
        /// throws an Exception carrying a message string.
        /// </summary>
        public ViewData CreateIcsFileAndSave(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var result = new ResultViewData();
            var requirement = contextEntity as Requirement;
            if (requirement == null)
                throw new Exception("_MESSAGE_|RequirementCalendarExport_Error_EntityIsNotAnActivity");

            // The requirement's element context must be a Project; otherwise the project-not-found
            // message is thrown.
            var project = requirement.Instance.GetElementContext() as Project;
            if (project == null)
                throw new Exception("_MESSAGE_|RequirementCalendarExport_Error_ProjectNotFound");

            //Get calendar and setting data from project
            var settings = project.GetProjectIcsFileSettings(session).FirstOrDefault();
            if (settings == null)
                throw new Exception("_MESSAGE_|RequirementCalendarExport_Error_IcsSettingsNotFound");
            if (settings.IcsDirectoryProduct == null)
                throw new Exception("_MESSAGE_|RequirementCalendarExport_Error_DirectoryNotFound");

            if (string.IsNullOrEmpty(settings.RequirementStartDateProperty))
                throw new Exception("_MESSAGE_|RequirementCalendarExport_Error_IcsSettingsRequirementStartPropertyHasNoValue");

            // Dates come from properties whose type name matches the configured names. When no end
            // property matches, the start property is used for both, so start and end carry the
            // same value.
            IProperty requirementStartDateProperty = requirement.AllProperties.FirstOrDefault(p => p.PropertyType.Name == settings.RequirementStartDateProperty);
            IProperty requirementEndDateProperty = requirement.AllProperties.FirstOrDefault(p => p.PropertyType.Name == settings.RequirementEndDateProperty) ?? requirementStartDateProperty;

            // Only the start property is mandatory, and its message string carries the configured
            // property name and the requirement name after '|' separators.
            if (requirementStartDateProperty == null)
                throw new Exception("_MESSAGE_|RequirementCalendarExport_Error_ValueNotFound" + "|" + settings.RequirementStartDateProperty + "|" + requirement.Name);

            List<IElement> attachments = null;
            List<DatabaseUser> attendees = null;
            // Attachments and attendees stay null unless the settings enable them; attendees are
            // taken from each association's ProjectUser.User.DatabaseUser.
            if (settings.AppendAttachments)
                attachments = requirement.RequirementAttachRships.Select(rr => rr.Instance.ServerElement).ToList();
            if (settings.AppendAttendees)
                attendees = requirement.AssociatedProjectUsers.Select(pu => pu.ProjectUser.User.DatabaseUser).ToList();

            // ValueAsDateTime.Value throws InvalidOperationException when a matched property holds
            // no date. The requirement's instance timestamp is passed along with its name and
            // content.
            result.StringResult = IcsFileService.CreateOrUpdateIcsFileProduct(
                session,
                requirement.Name,
                requirement.Content,
                requirement.Instance.TimeStamp,
                requirementStartDateProperty.ValueAsDateTime.Value,
                requirementEndDateProperty.ValueAsDateTime.Value,
                attendees,
                attachments,
                settings.IcsDirectoryProduct);

            return result;
        }

        /// <summary>
        /// Returns the identifier of a requirement.
        /// </summary>
        public ViewData GetIdentifier(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A non-requirement context gives null rather than an error; otherwise the
            // requirement's Identifier is returned in the Name field.
            if (!(contextEntity is Requirement))
                return null;

            return new EntityNameViewData
            {
                Name = ((Requirement)contextEntity).Identifier
            };
        }

        /// <summary>
        ///     Creates a depend requirement for the given requirement.
        /// </summary>
        public ViewData CreateDependOnRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context requirement is taken from the first input's EntityId, not from
            // contextEntity, and First throws InvalidOperationException on empty input.
            Requirement contextRequirement = session.QueryEntity<Requirement>(inputViewDatas.First().EntityId);
            if (contextRequirement == null)
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            // We have to ensure that the new requirement is in the same package as the client requirement.
            IPackage owner = (RequirementDialogService.GetRequirementOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>()) ?? contextRequirement.Instance.Owner) as IPackage;
            // The owner falls back to the context requirement's owner when the dialog settings
            // name none, and anything that is not an IPackage throws.
            if (owner == null)
            {
                throw new ArgumentException("owner must be of type IPackage");
            }

            SelectTargetAndStereoTypeDialogData dialogData = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
            if (dialogData == null)
            {
                throw new ArgumentException("inputViewDatas must contain SelectTargetAndStereoTypeDialogData");
            }

            // Rights are asserted before anything is created, so a refusal leaves the model
            // unchanged.
            RequirementDialogService.AssertCreateClientRelationshipRights(session, owner, contextRequirement.Instance);

            Requirement newRequirement = CreateNewRequirement(session, contextRequirement, owner, dialogData);

            // Create depend rship
            var dependRShip = new DependsReqRship(session)
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByName("DependsReqRship")
            };

            // The context requirement owns the relationship and is its client, with the new
            // requirement as server, so the context requirement depends on the new one.
            dependRShip.SetOwnerWrapper(contextRequirement);
            dependRShip.ClientRequirement = contextRequirement;
            dependRShip.ServerRequirement = newRequirement;

            // The new requirement is saved before the relationship that refers to it.
            session.SaveOrUpdate(newRequirement);
            session.SaveOrUpdate(dependRShip);

            return null;
        }

        public ViewData CreateDependentRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The inputs are read exactly as in CreateDependOnRequirement; only the direction of
            // the relationship differs.
            Requirement contextRequirement = session.QueryEntity<Requirement>(inputViewDatas.First().EntityId);
            if (contextRequirement == null)
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            // We have to ensure that the new requirement is in the same package as the client requirement.
            IPackage contextPackage = (RequirementDialogService.GetRequirementOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>()) ?? contextRequirement.Instance.Owner) as IPackage;
            if (contextPackage == null)
            {
                throw new ArgumentException("owner must be of type IPackage");
            }

            SelectTargetAndStereoTypeDialogData dialogData = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
            if (dialogData == null)
            {
                throw new ArgumentException("inputViewDatas must contain SelectTargetAndStereoTypeDialogData");
            }

            RequirementDialogService.AssertCreateClientRelationshipRights(session, contextPackage, contextRequirement.Instance);

            Requirement newRequirement = CreateNewRequirement(session, contextRequirement, contextPackage, dialogData);

            // Create depend rship
            var dependRShip = new DependsReqRship(session)
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByName("DependsReqRship")
            };

            // Here the new requirement owns the relationship and is its client, with the context
            // requirement as server, so the new requirement depends on the context requirement.
            dependRShip.SetOwnerWrapper(newRequirement);
            dependRShip.ClientRequirement = newRequirement;
            dependRShip.ServerRequirement = contextRequirement;

            session.SaveOrUpdate(newRequirement);
            session.SaveOrUpdate(dependRShip);

            return null;
        }

        public ViewData CreateContainedRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The inputs are read exactly as in CreateDependOnRequirement, and a ContainsReqRship
            // is created instead of a dependency.
            Requirement contextRequirement = session.QueryEntity<Requirement>(inputViewDatas.First().EntityId);
            if (contextRequirement == null)
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            // We have to ensure that the new requirement is in the same package as the client requirement.
            IPackage owner = (RequirementDialogService.GetRequirementOwnerFromInputViewDatas(session, inputViewDatas.OfType<SelectTargetDialogSettingElementViewData>()) ?? contextRequirement.Instance.Owner) as IPackage;
            if (owner == null)
            {
                throw new ArgumentException("owner must be of type IPackage");
            }

            SelectTargetAndStereoTypeDialogData dialogData = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
            if (dialogData == null)
            {
                throw new ArgumentException("inputViewDatas must contain SelectTargetAndStereoTypeDialogData");
            }

            RequirementDialogService.AssertCreateClientRelationshipRights(session, owner, contextRequirement.Instance);

            Requirement newRequirement = CreateNewRequirement(session, contextRequirement, owner, dialogData);

            // Create contains rship
            var containsRShip = new ContainsReqRship(session)
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByName("ContainsReqRship")
            };

            // The context requirement owns the relationship as its source, with the new
            // requirement as target.
            containsRShip.SetOwnerWrapper(contextRequirement);
            containsRShip.SourceRequirement = contextRequirement;
            containsRShip.TargetRequirement = newRequirement;

            session.SaveOrUpdate(newRequirement);
            session.SaveOrUpdate(containsRShip);

            return null;
        }

        public ViewData CreateFromUseCaseDerivedRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The use case is loaded from the first input's EntityId, and First throws on an empty
            // input list.
            IUseCase contextUseCase = session.QueryEntity<IUseCase>(inputViewDatas.First().EntityId);
            if (contextUseCase == null)
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            var dialogData = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
            if (dialogData == null)
            {
                throw new Exception("dialogData not set");
            }

            // The selected target must come back as an IPackage; other elements throw
            // ArgumentException.
            var owner = session.QueryEntity<IElement>(dialogData.SelectedTargetId) as IPackage;
            if (owner == null)
            {
                throw new ArgumentException("owner must be of type IPackage");

            }

            SelectTargetAndStereoTypeDialogData selectDialog = inputViewDatas.OfType<SelectTargetAndStereoTypeDialogData>().FirstOrDefault();
            if (selectDialog == null)
            {
                throw new ArgumentException("inputViewDatas must contain SelectTargetAndStereoTypeDialogData");
            }

            RiaContextService.GetElementContext<object>(session, session.GetEntityId(owner), ContextSearchOption.Recursive);

            Requirement newRequirement = CreateNewRequirement(session, contextUseCase, owner, selectDialog);

            var useCaseDerivedReqRshp = new UseCaseDerivedReqRshp(session)
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByName("UseCaseDerivedReqRshp")
            };

            // The new requirement owns the relationship and is its client element, with the use
            // case as server element.
            useCaseDerivedReqRshp.SetOwnerWrapper(newRequirement);
            useCaseDerivedReqRshp.Instance.ClientElement = newRequirement.CastToIElement();
            useCaseDerivedReqRshp.Instance.ServerElement = contextUseCase;

            session.SaveOrUpdate(newRequirement);
            session.SaveOrUpdate(useCaseDerivedReqRshp);

            return null;
        }

        /// <summary>
        /// Copies Content, ApproachAndReason and PlannedWorkload from the context requirement and
        /// names the copy within the owner package. The stereotype is the dialog's choice when
        /// IsSelectStereoType is set and the context's otherwise, and the identifier is generated
        /// from the context requirement's instance and stereotype. The requirement is not saved
        /// here, though a requested reference is.
        /// </summary>
        private Requirement CreateNewRequirement(RiaSession session,
            Requirement contextRequirement,
            IPackage owner,
            SelectTargetAndStereoTypeDialogData selectDialog)
        {
            var newRequirement = new Requirement(session);
            newRequirement.Name = RequirementDialogService.GetNewRequirementName(session, contextRequirement, owner);
            newRequirement.Content = contextRequirement.Content;
            newRequirement.ApproachAndReason = contextRequirement.ApproachAndReason;
            newRequirement.PlannedWorkload = contextRequirement.PlannedWorkload;
            newRequirement.StereoType = selectDialog.IsSelectStereoType
                ? session.QueryEntity<IStereoType>(selectDialog.SelectedStereoTypeId)
                : contextRequirement.StereoType;
            newRequirement.Identifier = GenerateIdentifier(session, contextRequirement, contextRequirement.StereoType);
            newRequirement.Package = owner;

            if (selectDialog.IsSelectReferenceTarget && selectDialog.SelectedReferenceTargetId != null)
            {
                CreateReference(session, selectDialog, newRequirement);
            }

            return newRequirement;
        }

        /// <summary>
        /// The use-case variant takes the name from the use case, the content from its short
        /// description, and the stereotype from the dialog or else the global Requirement
        /// stereotype.
        /// </summary>
        private Requirement CreateNewRequirement(RiaSession session,
            IUseCase contextUseCase,
            IPackage owner,
            SelectTargetAndStereoTypeDialogData selectDialog)
        {
            var newRequirement = new Requirement(session);
            newRequirement.Name = RequirementDialogService.GetNewRequirementName(session, contextUseCase.Name, owner);

            newRequirement.StereoType = selectDialog.IsSelectStereoType
                ? session.QueryEntity<IStereoType>(selectDialog.SelectedStereoTypeId)
                : session.GetGlobalStereoTypeByType(typeof(Requirement));

            newRequirement.Content = contextUseCase.ShortDescription;
            newRequirement.Package = owner;
            // Planned workload: with no derived requirements yet, it is the use case's full
            // workload. With derived requirements and a fixed use case, it is the remainder after
            // their sum, floored at 0, so workload 10 with derived 7 gives 3 and derived 12 gives
            // 0. A non-fixed use case with derived requirements does not assign it here.
            var derivedReqRshps = contextUseCase.GetUseCaseDerivedReqRshp(session).ToList();

            // No derived requirement, set the workload to the one of use case
            if (!derivedReqRshps.Any())
            {
                newRequirement.PlannedWorkload = contextUseCase.PlannedWorkload;
            }
            else if (contextUseCase.IsFixed) // Derived requirements exist already and the use case is fixed, the planned workload of the new requirement differs the amount left
            {
                long plannedWorkloadOfDerivedReqs = derivedReqRshps.Sum(r => r.Requirement.PlannedWorkload);
                newRequirement.PlannedWorkload = Math.Max(0L, contextUseCase.PlannedWorkload - plannedWorkloadOfDerivedReqs);
            }

            if (selectDialog.IsSelectReferenceTarget && selectDialog.SelectedReferenceTargetId != null)
            {
                CreateReference(session, selectDialog, newRequirement);
            }

            return newRequirement;
        }

        /// <summary>
        /// Adds a RequirementReference for the new requirement in the dialog's reference target
        /// package after asserting create rights on that package and on the reference stereotype in
        /// its context. When the package has no element context, it returns without creating the
        /// reference.
        /// </summary>
        private void CreateReference(RiaSession session, SelectTargetAndStereoTypeDialogData selectDialog, Requirement requirement)
        {
            IPackage referenceTarget = null;
            IStereoType referenceStereoType = null;

            if (selectDialog.IsSelectReferenceTarget && selectDialog.SelectedReferenceTargetId != null)
            {
                referenceTarget = session.QueryEntity<IPackage>(selectDialog.SelectedReferenceTargetId);
                referenceTarget.AssertCreateAccessKind(session);
                referenceStereoType = session.GetGlobalStereoTypeByType(typeof(RequirementReference));

                IElement referenceContext = referenceTarget.GetElementContext();
                if (referenceContext == null)
                {
                    return;
                }

                referenceContext.AssertStereoTypeHasCreateAccessKind(session, referenceStereoType);
            }

            if (referenceTarget != null && referenceStereoType != null)
            {
                referenceTarget.AssertCreateAccessKind(session);

                var reference = new RequirementReference(session);
                reference.Name = string.Empty;
                reference.StereoType = referenceStereoType;
                reference.Requirement = requirement;
                reference.ParentPackage = referenceTarget;
                reference.ClientPackage = referenceTarget;

                session.SaveOrUpdate(reference);
            }
        }

        /// <summary>
        /// Delegates to IdentifierGeneration.GenerateIdentifier with the given stereotype and the
        /// requirement's instance, passing true as the final flag.
        /// </summary>
        private string GenerateIdentifier(RiaSession session, Requirement requirement, IStereoType stereoType)
        {
            return IdentifierGeneration.GenerateIdentifier(session, stereoType, requirement.Instance, true);
        }

		/// <summary>
		/// Creates a requirement named after a goal in the package chosen in SelectTargetDialogData
		/// and links them with a GoalDerivedReqRshp. The goal wrapper is resolved by its type name
		/// from the first input's entity.
		/// </summary>
		public ViewData CreateFromGoalDerivedRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // OfType<ViewData> skips null entries, so the first non-null input is used whatever
            // its concrete type.
            var devianceContextViewData = inputViewDatas.OfType<ViewData>().FirstOrDefault();
            if (devianceContextViewData == null)
            {
                throw new ArgumentException("devianceContextViewData is not set");
            }

            IDomainEntityWrapper contextGoal = EntityService.GetWrapperInstance(session, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", session.QueryEntity<IDomainElement>(devianceContextViewData.EntityId));
            if (contextGoal == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var dialogData = inputViewDatas.OfType<SelectTargetDialogData>().FirstOrDefault();
            if (dialogData == null)
            {
                throw new Exception("dialogData not set");
            }

            var owner = session.QueryEntity<IElement>(dialogData.SelectedTargetId) as IPackage;
            if (owner == null)
            {
                throw new ArgumentException("owner must be of type IPackage");

            }

            RiaContextService.GetElementContext<object>(session, session.GetEntityId(owner), ContextSearchOption.Recursive);

            // This path uses the global Requirement stereotype. The identifier is generated after
            // stereotype and package are set, from the new requirement's own instance.
            IStereoType stereoType = session.GetGlobalStereoTypeByType(typeof(Requirement));
            var newRequirement = new Requirement(session)
            {
                Name = RequirementDialogService.GetNewRequirementName(session, contextGoal.CastToIElement().Name, owner),
                StereoType = stereoType,
                Package = owner
            };

            newRequirement.Identifier = GenerateIdentifier(session, newRequirement, stereoType);

            var newGoalDerivedReqRshp = new GoalDerivedReqRshp(session)
            {
                Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByName("GoalDerivedReqRshp")
            };

            // The new requirement owns the relationship and is its requirement end, with the goal
            // as the other end.
            newGoalDerivedReqRshp.SetOwnerWrapper(newRequirement);
            newGoalDerivedReqRshp.Requirement = newRequirement;
            newGoalDerivedReqRshp.Goal = contextGoal;

            session.SaveOrUpdate(newRequirement);
            session.SaveOrUpdate(newGoalDerivedReqRshp);

            return null;
        }

		/// <summary>
		/// Creates a requirement from a mail, taking name, body and attachments from it, in the
		/// package chosen in SelectTargetDialogData, and links them with a MailDerivedReqRshp.
		/// </summary>
		public ViewData CreateDeriveRequirementFromMail(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
            var devianceContextViewData = inputViewDatas.OfType<ViewData>().FirstOrDefault();
            if (devianceContextViewData == null)
            {
                throw new ArgumentException("devianceContextViewData is not set");
            }

            var mail = session.QueryEntity<Mail>(devianceContextViewData.EntityId);
			if (mail == null)
			{
				throw new ArgumentException("contextEntity");
			}

			var dialogData = inputViewDatas.OfType<SelectTargetDialogData>().FirstOrDefault();
            if (dialogData == null)
            {
                throw new Exception("dialogData not set");
            }

            var owner = session.QueryEntity<IElement>(dialogData.SelectedTargetId) as IPackage;
			if (owner == null)
			{
				throw new ArgumentException("owner must be of type IPackage");

			}

			RiaContextService.GetElementContext<object>(session, session.GetEntityId(owner), ContextSearchOption.Recursive);

			IStereoType stereoType = session.GetGlobalStereoTypeByType(typeof(Requirement));
            // The thread topic is preferred, and a null or empty topic falls back to the subject.
            string requirementName = !string.IsNullOrEmpty(mail.ThreadTopic) ? mail.ThreadTopic : mail.Subject;
			var newRequirement = new Requirement(session)
			{
				Name = RequirementDialogService.GetNewRequirementName(session, requirementName, owner),
                StereoType = stereoType,
                Package = owner,
                Content = mail.Body
			};

            // Each mail attachment becomes an attach relationship on the new requirement that
            // refers to the same FileProduct entity instead of a new product.
            foreach(var mailAttachmentRship in mail.MailAttachmentRships)
            {
                newRequirement.RequirementAttachRships.Add(new RequirementAttachRship(session) 
                { 
                    Name = String.Empty,
                    StereoType = session.GetGlobalStereoTypeByName("RequirementAttachRship"),
                    ParentRequirement = newRequirement,
                    FileProduct = mailAttachmentRship.FileProduct,
                    Requirement = newRequirement
                });
            }

            // The identifier is generated once stereotype, package and attachments are in place.
            newRequirement.Identifier = GenerateIdentifier(session, newRequirement, stereoType);

			var newMailDerivedReqRshp = new MailDerivedReqRshp(session)
			{
				Name = string.Empty,
                StereoType = session.GetGlobalStereoTypeByName("MailDerivedReqRshp"),
                ParentRequirement = newRequirement,
                Requirement = newRequirement,
                Mail = mail
            };

			session.SaveOrUpdate(newRequirement);
			session.SaveOrUpdate(newMailDerivedReqRshp);

			return null;
		}

		/// <summary>
		/// Creates a requirement with the global "Bug" stereotype from an artifact relationship and
		/// links the two with a new artifact relationship of stereotype "BugTestRship".
		/// </summary>
		public ViewData CreateFromTestDerivedRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
		{
            var devianceContextViewData = inputViewDatas.OfType<ViewData>().FirstOrDefault();
            if (devianceContextViewData == null)
            {
                throw new ArgumentException("devianceContextViewData is not set");
            }

            // The first non-null input must identify an ArtifactRelationship; otherwise
            // ArgumentException is thrown.
            var artifactRshipContext = session.QueryEntity<ArtifactRelationship>(devianceContextViewData.EntityId);
            if (artifactRshipContext == null)
            {
                throw new ArgumentException("contextEntity");
            }

            var dialogData = inputViewDatas.OfType<SelectTargetDialogData>().FirstOrDefault();
            if (dialogData == null)
            {
                throw new Exception("dialogData not set");
            }

            var owner = session.QueryEntity<IElement>(dialogData.SelectedTargetId) as IPackage;
            if (owner == null)
            {
                throw new ArgumentException("owner must be of type IPackage");

            }

            RiaContextService.GetElementContext<object>(session, session.GetEntityId(owner), ContextSearchOption.Recursive);

			IStereoType stereoTypeTest = session.GetGlobalStereoTypeByName("Bug");

			var newRequirement = new Requirement(session)
			{
				Name = RequirementDialogService.GetNewRequirementName(session, artifactRshipContext.CastToIElement().Name, owner),
				StereoType = stereoTypeTest,
                Package = owner
			};

			newRequirement.Identifier = GenerateIdentifier(session, newRequirement, stereoTypeTest);

            IStereoType stereoTypeArtifactRship = session.GetGlobalStereoTypeByName("BugTestRship");

			// The new relationship has the new requirement's instance as parent and client and the
			// context relationship as server, and it gets its own identifier generated from the
			// BugTestRship stereotype.
			var newBugTestRship = new ArtifactRelationship
            {
                Name = string.Empty,
                StereoType = stereoTypeArtifactRship,
                ArtifactRshipParent = newRequirement.Instance,
                ArtifactRshipClient = newRequirement.Instance,
                ArtifactRshipServer = artifactRshipContext,
                Identifier = IdentifierGeneration.GenerateIdentifier(session, stereoTypeArtifactRship, newRequirement.Instance, true),
			};

			// The requirement is saved before the relationship that points at its instance.
			session.SaveOrUpdate(newRequirement);
			session.SaveOrUpdate(newBugTestRship);

            return null;
		}
    }
}
