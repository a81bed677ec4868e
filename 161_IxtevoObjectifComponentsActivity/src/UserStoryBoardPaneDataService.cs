/*
 * Loads and saves the user story board pane for one activity. The pane holds the activity's name,
 * state and owner, its realized requirement links, the state columns, and the current user's view
 * settings for this board. Reading first gathers the activity's requirement relationships. It then
 * derives the columns from those requirements' state machines and looks up the user's settings,
 * keyed by the activity's Uuid string. Writing saves the settings, then the activity's state, then
 * the requirement links. Both directions find the current user through the session's
 * ObjectifSessionInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class UserStoryBoardPaneDataService : EntityViewDataServiceBase<UserStoryBoardPaneData, Activity>
    {
        protected override void CopyFromEntity(RiaSession session, UserStoryBoardPaneData resultViewData,
            object parentEntity,
            Activity sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Used only for the nested settings view data. Depth 0 or 1 gives 0, and depth 3 gives
            // 2; requirements and states still get the full depth.
            var depthOfChildren = Math.Max(0, depth - 1);
            IEnumerable<IState> orderedStates = new List<IState>();
            // Starts empty, so a pane with no activity has no relationships. The state lookup
            // below then falls back to the project's requirement state machine.
            IEnumerable<ActivityRealizeReqRship> activityRealizeReqRships = new List<ActivityRealizeReqRship>();
            if (sourceEntity != null)
            {
                activityRealizeReqRships =
                    GetItems(session,
                        sourceEntity.GetChildActivityRealizeReqRships(session),
                        "ChildActivityRealizeReqRships", filter);
            }
            UserStoryBoardInstanceSettings userStoryBoardInstanceSettings =null;
            // Runs whether or not there is an activity, so even a pane without one gets state
            // columns.
            orderedStates = GetAllStatesOfRequirementStateMachines(session, activityRealizeReqRships);
           
            if (sourceEntity != null)
            {
                // The cast throws InvalidCastException if the session carries another kind of
                // session info.
                ObjectifSessionInfo objectifSessionInfo=(ObjectifSessionInfo) session.SessionInfo;
                
                User user = session.QueryEntity<User>(objectifSessionInfo.UserEntityId);

                // A null user makes this return null, and ViewSettings is then left unset below.
                userStoryBoardInstanceSettings = GetUserStoryBoardInstanceSettings(session, user, sourceEntity);

            }
           
            // The hierarchy comes from the global UserStoryBoard stereotype, not from the
            // activity's own stereotype.
            IStereoType storyboardStereoType = session.GetGlobalStereoTypeByType(typeof (UserStoryBoard));
            if (storyboardStereoType != null)
            {
                resultViewData.StereoTypeHierarchy = storyboardStereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched by the activity's id only at depth 1 and passed to
                // the Requirements query; at any other depth null is passed.
                if (depth == 1)
                {
                    EntityId Id = session.GetEntityId(sourceEntity);
                    grandChildCounts = base.GetGrandChildCounts(session, Id);
                }
                resultViewData.ActivityName = sourceEntity.Name;
                resultViewData.ActivityUuid = sourceEntity.Uuid;

                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.ActivityStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.ActivityStateId = session.GetEntityId(sourceEntity.CurrentState);
                    resultViewData.ActivityStateName = sourceEntity.CurrentState.Name;
                }
                // Uses the same filtered relationships that the state columns were derived from.
                resultViewData.Requirements =
                    ViewDataServiceFactory.QueryViewDataCollection<UserStoryBoardRealizeRequirementViewData>(session,
                        activityRealizeReqRships, depth, filter, grandChildCounts);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }

            // States are set for both existing and new activities.
            resultViewData.States =
                ViewDataServiceFactory.QueryViewDataCollection<UserStoryBoardStateViewData>(session,
                    orderedStates, depth, filter);
            
            // This is null when there is no activity, no user or no stored record.
            if (userStoryBoardInstanceSettings != null)
            {
                resultViewData.ViewSettings =
                    ViewDataServiceFactory.QueryViewData<UserStoryBoardInstanceSettingsViewData>(session,
                        userStoryBoardInstanceSettings, depthOfChildren, filter);
            }
        }

        /// <summary>
        /// Collects the column states from the state machines of the linked requirements, or from
        /// the project's requirement machine when there are no links.
        /// </summary>
        private IEnumerable<IState> GetAllStatesOfRequirementStateMachines(RiaSession session,
            IEnumerable<ActivityRealizeReqRship> realizeReqRships)
        {
            IEnumerable<IStateMachine> stateMachines;
            if (!realizeReqRships.Any())
            {
                // With no links there is exactly one machine: the context state machine of the
                // Requirement stereotype for the session's project.
                IStateMachine requirementStateMachine = session.GetGlobalStereoTypeByType(typeof (Requirement)).GetContextStateMachine(session,  session.GetProject());
                stateMachines = new[] {requirementStateMachine};
            }
            else
            {
                // Distinct current states first, then distinct machines. Three requirements in
                // states Open, Open and Done of one machine M give states {Open, Done}, then
                // machines {M, M}, then {M}.
                stateMachines =
                    realizeReqRships.Select(rship => rship.Requirement.Instance.CurrentState)
                        .Distinct()
                        .ToList()
                        .Select(state => state.StateMachine)
                        .Distinct();
            }
            // All states of the chosen machines are sorted by Position, then by Name. Positions 2,
            // 1 and 1 named Done, Open and New come out as New, Open, Done.
            return stateMachines.SelectMany(sm => sm.States).OfType<IState>()
                .OrderBy(state => state.Position)
                .ThenBy(state => state.Name);
        }

        /// <summary>
        /// Saves the user's board settings, then the activity's state, then its requirement links.
        /// Settings are keyed by user and the activity's Uuid string. When none exist, a new record
        /// with an empty name is created. The settings are only copied when ViewSettings is set.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Activity targetEntity,
            UserStoryBoardPaneData sourceViewData)
        {
            ObjectifSessionInfo objectifSessionInfo = (ObjectifSessionInfo) session.SessionInfo;
            User user = session.QueryEntity<User>(objectifSessionInfo.UserEntityId);

            // The same Uuid-to-string key used when reading, so loading and saving reach the same
            // record.
            string viewUuid = targetEntity.Uuid.ToString();
            // A missing record is created for this user and board, with an empty name and the
            // global settings stereotype.
            UserStoryBoardInstanceSettings settings = GetUserStoryBoardInstanceSettings(session, user, viewUuid) ??
                                                      new UserStoryBoardInstanceSettings(session)
                                                      {
                                                          Name = string.Empty,
                                                          StereoType =
                                                              session.GetGlobalStereoTypeByType(
                                                                  typeof (UserStoryBoardInstanceSettings)),
                                                          User = user,
                                                          ViewUuid = viewUuid
                                                      };
            // Without ViewSettings, the record is still saved: either unchanged, or new with only
            // its name, stereotype, user and key set.
            if (sourceViewData.ViewSettings != null)
            {
                settings.GridHeadersExpanded = sourceViewData.ViewSettings.GridHeadersExpanded;
                settings.OnlyShowAssociatedRequirements = sourceViewData.ViewSettings.OnlyShowAssociatedRequirements;
                settings.UserStoryBoardColumnSettings = sourceViewData.ViewSettings.UserStoryBoardColumnSettings;
                settings.PinnedStateSettings = sourceViewData.ViewSettings.PinnedStateSettings;
            }
            session.SaveOrUpdate(settings);

            // The state is replaced by whatever ActivityStateId resolves to.
            targetEntity.CurrentState = session.QueryEntity<IState>(sourceViewData.ActivityStateId);
            session.SaveOrUpdate(targetEntity);


            // After the activity is saved, its current requirement relationships and the posted
            // Requirements go to the factory to be saved as owned entities.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GetChildActivityRealizeReqRships(session),
                sourceViewData.Requirements);
        }

        /// <summary>
        /// Uses the same parent-type dispatch as the Visio export service. Here a null parent
        /// reaches no branch, so the method returns null.
        /// </summary>
        protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            Activity targetEntity = null;
            if (parentEntity is Activity)
            {
                Activity parent_o = (Activity) parentEntity;
                targetEntity = new Activity();
                targetEntity.Parent = parent_o;
            }
            else if (parentEntity is Project)
            {
                Project project = (Project) parentEntity;
                targetEntity = new Activity();
                targetEntity.ParentAsProject = project;
            }
            else if (parentEntity is Pattern)
            {
                Pattern pattern = (Pattern) parentEntity;
                targetEntity = new Activity();
                targetEntity.ParentAsPattern = pattern;
            }
            else if (parentEntity is IElement)
            {
                IElement element = (IElement) parentEntity;
                targetEntity = new Activity();
                element.AddItemToOwnedElements(targetEntity);
            }
            else if (parentEntity != null && typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // use recursion to get the wrapped instance
                targetEntity = this.CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return targetEntity;
        }

        /// <summary>
        /// Returns null for a null activity; otherwise the lookup uses the activity's Uuid string.
        /// </summary>
        private static UserStoryBoardInstanceSettings GetUserStoryBoardInstanceSettings(
            RiaSession session, User currentUser, Activity activity)
        {
            if (activity == null)
            {
                return null;
            }

            return GetUserStoryBoardInstanceSettings(session, currentUser, activity.Uuid.ToString());
        }

        /// <summary>
        /// Returns null for a null user, a null or empty key, or no stored setting. A found setting
        /// is returned wrapped in a new UserStoryBoardInstanceSettings built over it.
        /// </summary>
        private static UserStoryBoardInstanceSettings GetUserStoryBoardInstanceSettings(
            RiaSession session, User currentUser, string uuid)
        {
            if (currentUser == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(uuid))
            {
                return null;
            }

            // Looks up the user's setting of this type by the "ViewUuid" property and the key.
            var settings = currentUser.GetInstanceOfSetting<UserStoryBoardInstanceSettings>(
                session, "ViewUuid", uuid);

            if (settings == null)
            {
                return null;
            }

            return new UserStoryBoardInstanceSettings(session, settings);
        }
    }
}
