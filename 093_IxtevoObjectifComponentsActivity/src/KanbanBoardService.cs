/*
 * Handles kanban board requests for an activity by mapping string operation ids to handlers that
 * build pane view data, move dropped requirements into a state, list the boards that reference an
 * activity, save one board item and list requirement states for a dialog. QueryKanbanBoardPane is
 * the shared core: both refresh operations end in it. It resolves the activity and board, reads
 * state groups from the board's XML and attaches a target state to each group. Dropping and pane
 * building both choose a group's target as the lowest-Position state whose name is in the group's
 * StateNames. Dropping reads the state machine of the first dropped requirement, while pane
 * building reads the requirement stereotype's context machine. Saving checks that the relationship
 * entity still exists and that its version matches before passing the changes to
 * ActivityBacklogService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    /// <summary>
    /// Holds no fields, so every call depends only on its arguments and the session.
    /// </summary>
    public class KanbanBoardService : IModelService
    {
        #region IModelService Member

        /// <summary>
        /// Matches operation ids by exact, case-sensitive string comparison. Every handler gets the
        /// same arguments, and each ignores the ones it does not need.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData outData = null;

            if (operationId == "QueryKanbanBoardPane")
            {
                outData = this.QueryKanbanBoardPane(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropRequirementsOnState")
            {
                outData = this.DropRequirementsOnState(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableViewsWhereActivityIsSource")
            {
                outData = this.QueryAvailableViewsWhereActivityIsSource(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SaveKanbanBoardItem")
            {
                outData = this.SaveKanbanBoardItem(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshKanbanBoard")
            {
                outData = this.RefreshKanbanBoard(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefreshKanbanBoardPane")
            {
                outData = this.RefreshKanbanBoardPane(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "SortStatesForKanbanDialog")
            {
                outData = SortStatesForKanbanDialog(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // An unknown id throws instead of returning null, so a wrong operation id fails
                // loudly rather than looking like an empty result.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return outData;
        }

        public ViewData SortStatesForKanbanDialog(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {

            // Builds one flat list of state names for the dialog, taken from the Requirement
            // stereotype's state machine and from the state machines of all its sub stereotypes.
            var outData = new SelectRequirementStatesFromProjectViewData
            {
                RequirementStates = new ViewDataCollection<RequirementStateFromProjectViewData>()
            };

            var requirementType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(Requirement));
            var subRequirementTypes = requirementType.GetAllSubStereoTypes(session);

            // Add states of standard requirement first
            var stateMachine = IStateMachineExtension.GetContextStateMachine(requirementType, session, SessionExtension.GetProject(session));
            var stateMachines = new List<IStateMachine> { stateMachine };

            // Add states of requirement sub types afterwards, so that they don't override the sorting of the standard requirement
            foreach (var subType in subRequirementTypes)
            {
                stateMachine = IStateMachineExtension.GetContextStateMachine(subType, session, SessionExtension.GetProject(session));
                stateMachines.Add(stateMachine);
            }

            // GroupBy keeps groups in the order names first appear, and First takes the earliest
            // state with that name. Because the standard machine is first in the list, its state
            // decides the Position used for sorting. Example: standard "Done" at Position 5 and a
            // subtype "Done" at Position 2 yield one "Done" sorted at 5. OfType drops entries that
            // are not IState.
            var states = stateMachines.SelectMany(sm => sm.States).OfType<IState>().GroupBy(s => s.Name).Select(s => s.First()).OrderBy(state => state.Position);

            foreach (var state in states)
            {
                outData.RequirementStates.Add(new RequirementStateFromProjectViewData
                {
                    Name = state.Name,
                });
            }
            return outData;
        }

        public ViewData RefreshKanbanBoard(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Picks the dialog's view data out of the inputs and ignores contextEntity. The board
            // to rebuild is then found through the dialog's EntityId.
            ViewData dialogViewData = inputViewDatas.FirstOrDefault(cur => cur is KanbanBoardDialogData);

            // Runs before the board is loaded, so the pane built afterwards starts from the view
            // data the dialog supplied.
            ViewDataServiceFactory.UpdateViewData(session, dialogViewData);
            KanbanBoard kanbanBoard = EntityService.QueryEntity<KanbanBoard>(session, dialogViewData.EntityId);

            // Passes null instead of the incoming filter, so a refresh never narrows the state
            // groups.
            return this.QueryKanbanBoardPane(session, kanbanBoard, inputViewDatas, null);
        }

        public ViewData RefreshKanbanBoardPane(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Same as a plain pane query, except that any filter is dropped.
            return this.QueryKanbanBoardPane(session, contextEntity, inputViewDatas, null);
        }

        public ViewData QueryKanbanBoardPane(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Accepts either a board or an activity as context. With a board, its Activity
            // replaces any activity cast from the context.
            KanbanBoard entityKanbanBoard = contextEntity as KanbanBoard;
            Activity contextActivity = contextEntity as Activity;

            // Get Activity and KanbanBoard
            if (entityKanbanBoard != null)
            {
                contextActivity = entityKanbanBoard.Activity;
            }

            if (contextActivity == null)
            {
                // Reached when the context is neither an activity nor a board that has an
                // activity.
                throw new ArgumentException("contextEntity");
            }

            if (entityKanbanBoard == null)
            {
                // With an activity as context, the first of its boards is shown. The pane is still
                // returned without a name or groups when the activity has no board.
                entityKanbanBoard = contextActivity.GetKanbanBoards(session).FirstOrDefault();
            }

            // Create Pane ViewData
            KanbanBoardPaneData kanbanBoardPane = ViewDataServiceFactory.QueryViewData<KanbanBoardPaneData>(session, contextActivity);

            // Set Name if a board exists
            if (entityKanbanBoard != null)
            {
                kanbanBoardPane.Name = entityKanbanBoard.Name;
                kanbanBoardPane.KanbanBoardId = EntityService.GetEntityId(session, entityKanbanBoard);
                // QueryId is set to the board id, so later queries from the pane refer to this
                // board.
                kanbanBoardPane.QueryId = kanbanBoardPane.KanbanBoardId;

                // Query and Cuts StateGroups
                if (!String.IsNullOrEmpty(entityKanbanBoard.StateGroups))
                {
                    // StateGroups holds the board configuration as XML. When it is empty, the pane
                    // carries no groups at all.
                    List<KanbanBoardStateGroup> configData = KanbanBoardStateGroup.FromXml(entityKanbanBoard.StateGroups).KanbanBoardStateGroups;
                    kanbanBoardPane.StateGroups = ViewDataServiceFactory.QueryViewDataCollection<KanbanBoardPaneStateGroupViewData>(session, configData, 0, filter);
                    // Drops groups that list no state names, since they could never resolve a
                    // target state.
                    kanbanBoardPane.StateGroups.Items.RemoveAll(s => !s.StateNames.Any());

                    // Determine target state
                    foreach (var stateGroup in kanbanBoardPane.StateGroups.Items)
                    {
                        // Returns null when none of the group's names exist in the state machine.
                        // TargetStateId then stays unset for that group.
                        IState targetState = this.GetTargetStateOfStateGroup(session, stateGroup);
                        if (targetState != null)
                        {
                            stateGroup.TargetStateId = EntityService.GetEntityId(session, targetState);
                        }
                    }
                }
            }

            return kanbanBoardPane;
        }

        public ViewData DropRequirementsOnState(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Silently does nothing for a context that is not an activity.
            if (contextEntity as Activity == null)
            {
                return null;
            }

            // Iterate over incoming ViewData for types
            List<ViewData> incomingEntities = inputViewDatas.ToList();
            // By convention the first input is the target state group and the rest are the dropped
            // items. The group is removed from the list so that it is not treated as an item.
            var stateGroup = incomingEntities.First() as KanbanBoardPaneStateGroupViewData;
            incomingEntities.RemoveAt(0);

            IList<Requirement> requirements = new List<Requirement>();
            IList<RequirementReference> reqRefs = new List<RequirementReference>();
            IList<ActivityRealizeReqRship> reqRships = new List<ActivityRealizeReqRship>();

            foreach (ViewData incomingEntity in incomingEntities)
            {
                // Each dropped item is loaded by its EntityId and sorted into one of three lists
                // by entity type. Entities of any other type are ignored.
                object entity = EntityService.QueryEntity(session, incomingEntity.EntityId);

                var requirement = entity as Requirement;
                var reqRef = entity as RequirementReference;
                var reqRship = entity as ActivityRealizeReqRship;

                if (requirement != null)
                {
                    requirements.Add(requirement);
                }
                else if (reqRef != null)
                {
                    reqRefs.Add(reqRef);
                }
                else if (reqRship != null)
                {
                    reqRships.Add(reqRship);
                }
            }

            // Set State on Requirement-Object
            if (requirements.Any())
            {
                this.SetStateOnRequirements(session, stateGroup, requirements);
            }

            // Set State on Requirements from RequirementReferences
            if (reqRefs.Any())
            {
                // References and relationships are resolved to their Requirement. Each list goes
                // through its own call, so each list resolves its target state from its own first
                // requirement.
                this.SetStateOnRequirements(session, stateGroup, reqRefs.Select(reqRef => reqRef.Requirement));
            }

            // Set State on Requirements from ActivityRealizeReqRships
            if (reqRships.Any())
            {
                this.SetStateOnRequirements(session, stateGroup, reqRships.Select(rShip => rShip.Requirement));
            }

            return null;
        }


        /// <summary>
        /// Finds domain elements whose SubtypeName is KanbanBoard's full type name and whose
        /// ReferencedElement is the given activity, then returns one view data per board.
        /// </summary>
        public ViewData QueryAvailableViewsWhereActivityIsSource(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var historyPageCollection = new QueryKanbanBoardsViewData
                                            {
                                                KanbanBoardViews = new ViewDataCollection<KanbanBoardViewData>()
                                            };

            var project = contextEntity as Activity;
            if (project == null)
            {
                throw new ArgumentException("contextEntity must be an Activity", "contextEntity");
            }

            NHibernate.ICriteria nhibernateCriteria = session.GetNHibernateSession().CreateCriteria<IDomainElement>();
            nhibernateCriteria.Add(Restrictions.Eq("SubtypeName", typeof(KanbanBoard).FullName));
            nhibernateCriteria.Add(Restrictions.Eq("ReferencedElement", project));

            // DistinctRootEntityResultTransformer collapses duplicate root rows into one board
            // each.
            var listedHistoryPages = nhibernateCriteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<IDomainElement>();
            var eisToBeRemoved = listedHistoryPages.Select(usbDe => new KanbanBoard(session, usbDe));

            // ToList makes the lazy Select create each KanbanBoard wrapper exactly once before
            // conversion.
            foreach (KanbanBoard historyPageToBeRemoved in eisToBeRemoved.ToList())
            {
                historyPageCollection.KanbanBoardViews.Add(ViewDataServiceFactory.QueryViewData<KanbanBoardViewData>(session, historyPageToBeRemoved));
            }

            return historyPageCollection;
        }

        private void SetStateOnRequirements(RiaSession session, KanbanBoardPaneStateGroupViewData targetStateGroup, IEnumerable<Requirement> requirements)
        {
            // All requirements are moved through the state machine of the first requirement's
            // current state. Callers only call this after checking Any, because First throws on an
            // empty sequence.
            var stateMachineStates = requirements
                .First()
                .Instance
                .CurrentState
                .StateMachine
                .States
                .Select(s => s as IState)
                .Where(s => s != null)
                .ToList();

            // Picks the lowest-Position state whose name is in the group. Example: Open(1),
            // InProgress(2), Done(3) with group names {Done, InProgress} gives InProgress.
            IState targetState = stateMachineStates.OrderBy(sms => sms.Position).FirstOrDefault(sms => targetStateGroup.StateNames.Contains(sms.Name));

            // When no state matches the group's names, none of the requirements change.
            if (targetState != null)
            {
                requirements.ForEach(requirement => ProcessStateMachineInterpreterService.ChangeState(session, requirement.Instance, targetState, true));
            }
        }

        public ViewData SaveKanbanBoardItem(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input view data is saved, and any further inputs are ignored.
            ViewData viewDataToSave = inputViewDatas.FirstOrDefault();
            if (viewDataToSave == null)
            {
                return null;
            }

            return SaveKanbanBoardItem(session, viewDataToSave);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only realize-requirement item view data can be saved. Any other type returns null
        /// without changing anything.
        /// </summary>
        private static ViewData SaveKanbanBoardItem(RiaSession session, ViewData viewDataToSave)
        {
            var requirementViewData = viewDataToSave as UserStoryBoardRealizeRequirementViewData;
            if (requirementViewData != null)
                return SaveKanbanBoardItem(session, requirementViewData);

            return null;
        }

        /// <summary>
        /// Uses the requirement stereotype's state machine for the session context, not the machine
        /// of any particular requirement, so all groups on a pane resolve against the same states.
        /// </summary>
        private IState GetTargetStateOfStateGroup(RiaSession session, KanbanBoardPaneStateGroupViewData targetStateGroup)
        {
            var requirementStereotype = SessionExtension.GetGlobalStereoTypeByType(session, typeof(Requirement));
            var stateMachine = requirementStereotype.GetContextStateMachine(session, SessionExtension.GetContext(session));
            var states = stateMachine.States.ToList().Where(s => s is IState);

            if (states != null)
            {
                return states.OrderBy(s => (s as IState).Position).Where(state => targetStateGroup.StateNames.Contains(state.Name)).FirstOrDefault() as IState;
            }
            return null;
        }

        private static ViewData SaveKanbanBoardItem(RiaSession session, UserStoryBoardRealizeRequirementViewData viewDataToSave)
        {
            // Loads the relationship behind the item and throws if it was deleted or changed since
            // the view data was read.
            ActivityRealizeReqRship activityRealizeReqRship = GetActivityRealizeReqRshipRequirementRShip(session, viewDataToSave);
            Requirement reqToUpdate = activityRealizeReqRship.Requirement;

            // The relationship still exists, but it no longer points to a requirement, so the user
            // is told the entity was deleted.
            if (reqToUpdate == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // A blank name from the client keeps the requirement's current name, so saving the
            // workload or state alone does not clear it.
            if (string.IsNullOrWhiteSpace(viewDataToSave.RequirementName))
            {
                viewDataToSave.RequirementName = reqToUpdate.Name;
            }

            ActivityBacklogService activityBacklogService = new ActivityBacklogService();
            activityBacklogService.SaveRealizeRequirementViewData(session, reqToUpdate, viewDataToSave.RequirementName, viewDataToSave.RequirementPlannedWorkload, viewDataToSave.RequirementCurrentStateId);
            
            // Returns view data queried again from the relationship, so the client receives the
            // state after saving.
            return ViewDataServiceFactory.QueryViewData<UserStoryBoardRealizeRequirementViewData>(session, activityRealizeReqRship);
        }

        private static ActivityRealizeReqRship GetActivityRealizeReqRshipRequirementRShip(RiaSession session, UserStoryBoardRealizeRequirementViewData viewData)
        {
            // lets get the entity which is represented by ViewData
            ActivityRealizeReqRship activityRealizeReqRship = EntityService.QueryEntity<ActivityRealizeReqRship>(session, viewData.EntityId);

            if (activityRealizeReqRship == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // Optimistic concurrency check: the version carried in the view data's EntityId must
            // equal the entity's current version. Any difference means another user changed it in
            // the meantime.
            if (viewData.EntityId.Version != EntityService.GetEntityVersion(activityRealizeReqRship))
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            return activityRealizeReqRship;
        }

        #endregion Private Methods
    }
}
