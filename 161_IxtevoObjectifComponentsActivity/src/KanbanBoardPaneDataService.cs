/*
 * Maps an Activity to the kanban board pane view data and back. On read it gathers the activity's
 * realize-requirement relationships and builds one state group for each distinct requirement state
 * name. It also loads the current user's per-view settings, keyed by the activity UUID, and copies
 * the activity's state and owner. On write it finds or creates those per-user settings and stores
 * the activity's new current state. It then syncs the owned relationship list with the incoming
 * requirements. CreateEntity attaches a new Activity to whichever kind of parent it is given.
 */
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;
using NHibernate.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    /// <summary>
    /// Service for Kanban board pane
    /// </summary>
    public class KanbanBoardPaneDataService : EntityViewDataServiceBase<KanbanBoardPaneData, Activity>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, KanbanBoardPaneData resultViewData, object parentEntity, Activity sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The depth is reduced by one and clamped at zero, so 3 becomes 2 and 0 stays 0. Only
            // the view settings use this lowered depth.
            int nextLowerDepth = System.Math.Max(0, depth - 1);

            IEnumerable<ActivityRealizeReqRship> realizeReqRships = new List<ActivityRealizeReqRship>();

            if (sourceEntity != null)
            {
                // The relationships are filtered under the "ActivityRealizeReqRships" key. The
                // same filtered list drives both the state collection and the Requirements
                // collection.
                realizeReqRships = GetItems(session, sourceEntity.GetActivityRealizeReqRships(session), "ActivityRealizeReqRships", filter);
            }

            IEnumerable<object> stateGroupViewDatas = new List<object>();

            KanbanBoardInstanceSettings instanceSettings = null;
            {
                var globalStereoTypeOfKanbanBoard = session.GetGlobalStereoTypeByType(typeof(KanbanBoard));
                if (globalStereoTypeOfKanbanBoard != null)
                {
                    // The stereotype hierarchy comes from the global KanbanBoard stereotype rather
                    // than from the activity, so it is set even when sourceEntity is null.
                    resultViewData.StereoTypeHierarchy = globalStereoTypeOfKanbanBoard.GetStereoTypeHierarchy(session);
                }
            }

            // State groups are built only when the view data already carries an Id. Otherwise
            // StateGroups is built from the empty list.
            if (resultViewData.Id != null)
            {
                // States are unique by name and ordered by Position and then Name, so each group
                // created below has exactly one state name.
                var allRequirementStates = GetAllStatesOfRequirementStateMachines(session, realizeReqRships);

                var stateGroupViewDataList = new List<KanbanBoardStateGroup>();
                foreach (var state in allRequirementStates)
                {
                    var stateNames = new List<string> { state.Name };
                    // Generated groups start with empty project group and login lists, and the
                    // target state is the id of the state itself.
                    stateGroupViewDataList.Add(new KanbanBoardStateGroup
                    {
                        Name = state.Name,
                        StateNames = stateNames,
                        Position = state.Position,
                        ProjectGroupIds = new List<string>(),
                        UserLogIns = new List<string>(),
                        TargetStateId = session.GetEntityId(state)
                    });
                }

                stateGroupViewDatas = stateGroupViewDataList;
            }

            if (sourceEntity != null)
            {
                var objectifSession = (ObjectifSessionInfo)session.SessionInfo;
                var user = session.QueryEntity<User>(objectifSession.UserEntityId);
                string uuid = sourceEntity.Uuid.ToString();

                if (user != null
                    && !string.IsNullOrEmpty(uuid))
                {
                    // Settings are matched by comparing the view UUID with the activity UUID as a
                    // string. When none match, instanceSettings stays null and ViewSettings is
                    // left unset.
                    instanceSettings = user.GetKanbanBoardInstanceSettings(session).FirstOrDefault(s => s.ViewUuid == uuid);
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only at depth 1. At any other depth, null is
                // passed to the requirements query.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.ActivityName = sourceEntity.Name;
                resultViewData.ActivityUuid = sourceEntity.Uuid;
                if (sourceEntity.CurrentState != null)
                {
                    resultViewData.ActivityStateIcon = sourceEntity.CurrentState.Icon;
                    resultViewData.ActivityStateId = session.GetEntityId(sourceEntity.CurrentState);
                    resultViewData.ActivityStateName = sourceEntity.CurrentState.Name;
                }

                // Requirements are queried at the full depth, not the lowered one.
                resultViewData.Requirements = ViewDataServiceFactory.QueryViewDataCollection<UserStoryBoardRealizeRequirementViewData>(session, realizeReqRships, depth, filter, grandChildCounts);
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // For a new pane without an activity, the owner id comes from the parent entity.
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }

            resultViewData.StateGroups = ViewDataServiceFactory.QueryViewDataCollection<KanbanBoardPaneStateGroupViewData>(session, stateGroupViewDatas, depth, filter);

            if (instanceSettings != null)
            {
                resultViewData.ViewSettings = ViewDataServiceFactory.QueryViewData<KanabanBoardInstanceSettingViewData>(session, instanceSettings, nextLowerDepth, filter);
            }
        }

        /// <inheritdoc/>
        protected override void CopyToEntity(RiaSession session, Activity targetEntity, KanbanBoardPaneData sourceViewData)
        {
            // The session info is cast directly, so any other SessionInfo type throws here.
            var objectifSession = (ObjectifSessionInfo) session.SessionInfo;
            var user = session.QueryEntity<User>(objectifSession.UserEntityId);

            string uuid = targetEntity.Uuid.ToString();

            KanbanBoardInstanceSettings instanceSettings = null;
            if (user != null
                && !string.IsNullOrEmpty(uuid))
            {
                instanceSettings = user.GetKanbanBoardInstanceSettings(session).FirstOrDefault(s => s.ViewUuid == uuid);
            }

            // A missing settings record is created with an empty name, the global settings
            // stereotype, the current user and the activity UUID, so the next read finds it by
            // that UUID.
            if (instanceSettings == null)
            {
                instanceSettings = new KanbanBoardInstanceSettings(session);
                instanceSettings.Name = string.Empty;
                instanceSettings.StereoType = session.GetGlobalStereoTypeByType(typeof(KanbanBoardInstanceSettings));
                instanceSettings.User = user;
                instanceSettings.ViewUuid = uuid;
            }

            // Only these two settings are written back, and only when ViewSettings is present in
            // the incoming data.
            if (sourceViewData.ViewSettings != null)
            {
                instanceSettings.OnlyShowAssociatedRequirements = sourceViewData.ViewSettings.OnlyShowAssociatedRequirements;
                instanceSettings.SortingKind = sourceViewData.ViewSettings.SortingKind;
            }
            // The settings are saved even when no ViewSettings arrived, which persists a newly
            // created record with its defaults.
            session.SaveOrUpdate(instanceSettings);

            // The current state is replaced by the entity found for the incoming ActivityStateId
            // before the activity is saved.
            targetEntity.CurrentState = session.QueryEntity<IState>(sourceViewData.ActivityStateId);
            session.SaveOrUpdate(targetEntity);
            
            // Saving the activity first means it exists before its owned relationship list is
            // reconciled with the incoming Requirements.
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.GetActivityRealizeReqRships(session), sourceViewData.Requirements);
        }

        /// <inheritdoc/>
        protected override Activity CreateEntity(RiaSession session, object parentEntity)
        {
            Activity result = null;
            // The type checks run in this order, so a parent that matches an earlier branch never
            // reaches a later one.
            if (parentEntity is Activity parent)
            {
                result = new Activity();
                result.Parent = parent;
            }
            else if (parentEntity is Project parentProject)
            {
                result = new Activity();
                result.ParentAsProject = parentProject;
            }
            else if (parentEntity is Pattern parentPattern)
            {
                result = new Activity();
                result.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is IElement parentElemnet)
            {
                result = new Activity();
                parentElemnet.AddItemToOwnedElements(result);
            }
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and handled by a recursive call. Any other parent,
                // including null, leaves the result null.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        private IEnumerable<IState> GetAllStatesOfRequirementStateMachines(RiaSession session, IEnumerable<ActivityRealizeReqRship> realizeReqRships)
        {
            IEnumerable<IStateMachine> stateMachines = null;

            // With no relationships, the context state machine of the global Requirement
            // stereotype for the session's project is used, so an empty board still gets columns.
            if (!realizeReqRships.Any())
            {
                var requirementStereoType = session.GetGlobalStereoTypeByType(typeof(Requirement));
                var contextStateMachine = requirementStereoType.GetContextStateMachine(session, session.GetProject());
                stateMachines = new[] { contextStateMachine };
            }
            else
            {
                // The distinct current states of the requirements are materialised first, and then
                // their state machines are deduplicated. Requirements that share a machine
                // therefore add its states only once.
                stateMachines = realizeReqRships
                    .Select(rship => rship.Requirement.Instance.CurrentState)
                    .Distinct()
                    .ToList()
                    .Select(state => state.StateMachine)
                    .Distinct();
            }
            var allStates = stateMachines
                .SelectMany(sm => sm.States)
                .OfType<IState>();
        
            // Grouping by name keeps the first state met for each name. If two machines both have
            // "Open", at positions 1 and 3, only the one encountered first survives, and its
            // position decides the sort.
            return allStates
                .GroupBy(s => s.Name)
                .Select(s => s.First())
                .OrderBy(state => state.Position)
                .ThenBy(state => state.Name);
        }

        private IState GetTargetStateOfStateGroup(RiaSession session, KanbanBoardStateGroup targetStateGroup)
        {
            var requirementStereoType = session.GetGlobalStereoTypeByType(typeof(Requirement));
            // Unlike the method above, this takes the context state machine for
            // session.GetContext() and keeps only the entries that are IState.
            var states = requirementStereoType.GetContextStateMachine(session, session.GetContext()).States
                .ToList()
                .Where(s => s is IState);
            if (states != null)
            {
                // Among the states whose names are listed in the group, the one with the lowest
                // Position is returned, or null if none match.
                return states
                    .Where(state => targetStateGroup.StateNames.Contains(state.Name))
                    .OrderBy(s => (s as IState).Position)
                    .FirstOrDefault() as IState;
            }

            return null;
        }
    }
}
