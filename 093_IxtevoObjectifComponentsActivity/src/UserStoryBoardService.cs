/*
 * Serves user story board operations through one entry point that dispatches on a string operation
 * id. Building a pane resolves the activity from either a board or an activity context. Dropping
 * items onto a state collects requirements from three entity kinds and moves each through the
 * process state machine. Listing views queries domain elements of the board subtype that reference
 * the activity. Saving an item checks that its relationship still exists at the expected version,
 * then hands the update to ActivityBacklogService and re-reads the view data. No state is kept
 * between calls, and every operation works through the RiaSession it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public class UserStoryBoardService : IModelService
    {
        #region IModelService implementation
        /// <summary>
        /// Operation ids must match exactly, including case. An unrecognised id throws instead of
        /// returning null, so callers can tell a wrong id apart from an operation that returns
        /// nothing, such as DropRequirementsOnState.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "CreateUserStoryBoardPane")
                result = CreateUserStoryBoardPane(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "DropRequirementsOnState")
                result = DropRequirementsOnState(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "QueryAvailableViewsWhereActivityIsSource")
                result = QueryAvailableViewsWhereActivityIsSource(session, contextEntity, inputViewDatas, filter);
            else if (operationId == "SaveUserStoryBoardItem")
                result = SaveUserStoryBoardItem(session, contextEntity, inputViewDatas, filter);
            else
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            return result;
        }
        #endregion

        #region Service operations
        /// <summary>
        /// Accepts either a UserStoryBoard or an Activity as context. For a board, the pane data is
        /// still queried for the board's Activity and is then stamped with the board's name and id.
        /// </summary>
        public ViewData CreateUserStoryBoardPane(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var userStoryBoard = contextEntity as UserStoryBoard;
            var activity = contextEntity as Activity;
            if (userStoryBoard != null)
                activity = userStoryBoard.Activity;
            // Reached when the context is neither type, or when a board's Activity is null.
            if (activity == null) throw new ArgumentException("contextEntity");
            var userStoryBoardPaneData = session.QueryViewData<UserStoryBoardPaneData>(activity, 0);
            if (userStoryBoard != null)
            {
                userStoryBoardPaneData.Name = userStoryBoard.Name;
                userStoryBoardPaneData.UserStoryBoardId = session.GetEntityId(userStoryBoard);
                // QueryId takes the same value as the board id. For a plain Activity context,
                // neither field is set here.
                userStoryBoardPaneData.QueryId = userStoryBoardPaneData.UserStoryBoardId;
            }
            return userStoryBoardPaneData;
        }
        
        /// <summary>
        /// Returns null in every case, including when the context is not an IState, so a wrong
        /// context is ignored rather than reported.
        /// </summary>
        public ViewData DropRequirementsOnState(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var state = contextEntity as IState;
            if (state == null) return null;

            IList<Requirement> requirementList = new List<Requirement>();
            IList<RequirementReference> requirementReferenceList = new List<RequirementReference>();
            IList<ActivityRealizeReqRship> activityRealizeReqRShipList = new List<ActivityRealizeReqRship>();
            // Each input is resolved to its entity and sorted by type. Entities of any other type,
            // and ids that resolve to null, are skipped. For example, two Requirements and one
            // RequirementReference give a list of two and a list of one.
            foreach (var viewData in inputViewDatas)
            {
                var entity = session.QueryEntity(viewData.EntityId);
                var requirement = entity as Requirement;
                var requirementReference = entity as RequirementReference;
                var activityRealizeReqRShip = entity as ActivityRealizeReqRship;
                if (requirement != null)
                    requirementList.Add(requirement);
                else if (requirementReference != null)
                    requirementReferenceList.Add(requirementReference);
                else if(activityRealizeReqRShip != null)
                    activityRealizeReqRShipList.Add(activityRealizeReqRShip);
            }

            if (requirementList.Any())
                SetStateOnRequirements(session, state, requirementList);

            // References and realize relationships are unwrapped to their Requirement, so dropping
            // a reference moves the referenced requirement itself. A requirement that appears in
            // more than one list is changed once per occurrence.
            if (requirementReferenceList.Any())
                SetStateOnRequirements(session, state, requirementReferenceList.Select((reqRef) => reqRef.Requirement));

            if (activityRealizeReqRShipList.Any())
                SetStateOnRequirements(session, state, activityRealizeReqRShipList.Select((rShip) => rShip.Requirement));

            return null;
        }
        
        /// <summary>
        /// Calls ChangeState once per requirement, on its Instance, in sequence order. An exception
        /// stops the loop before the remaining requirements are processed.
        /// </summary>
        private void SetStateOnRequirements(RiaSession session, IState targetState, IEnumerable<Requirement> requirements)
        {
            requirements.ForEach((requirement) => ProcessStateMachineInterpreterService.ChangeState(session, requirement.Instance, targetState, true));
        }

        /// <summary>
        /// The criteria run over IDomainElement rather than UserStoryBoard. They filter on the
        /// stored subtype name and the referenced activity, and each match is then wrapped in a
        /// UserStoryBoard.
        /// </summary>
        public ViewData QueryAvailableViewsWhereActivityIsSource(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var userStoryBoards = new QueryUserStoryBoardsViewData { UserStoryBoardViews = new ViewDataCollection<UserStoryBoardViewData>() };
            var activity = contextEntity as Activity;
            if (activity == null) throw new ArgumentException("contextEntity must be an Activity", "contextEntity");

            // retrieve all views that have this activity as source
            var criteria = session.GetNHibernateSession().CreateCriteria<IDomainElement>();
            criteria.Add(Restrictions.Eq(@"SubtypeName", typeof(UserStoryBoard).FullName));
            criteria.Add(Restrictions.Eq(@"ReferencedElement", activity));
            // The distinct-root transformer removes repeated root entities from the list, so each
            // matching element is wrapped and returned once.
            var availableViews = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<IDomainElement>();
            var availableViewList = availableViews.Select((usbDe) => new UserStoryBoard(session, usbDe)).ToList();

            foreach (var av in availableViewList)
                userStoryBoards.UserStoryBoardViews.Add(session.QueryViewData<UserStoryBoardViewData>(av, 0));
            return userStoryBoards;
        }

        /// <summary>
        /// Only the first input view data is saved and any further entries are ignored. An empty
        /// input returns null.
        /// </summary>
        public ViewData SaveUserStoryBoardItem(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData viewData = inputViewDatas.FirstOrDefault();
            if (viewData == null) return null;
            return SaveUserStoryBoardItem(session, viewData);
        }

        /// <summary>
        /// Only UserStoryBoardRealizeRequirementViewData is handled. Any other view data type
        /// returns null without saving anything.
        /// </summary>
        private static ViewData SaveUserStoryBoardItem(RiaSession session, ViewData viewDataToSave)
        {
            var requirementViewData = viewDataToSave as UserStoryBoardRealizeRequirementViewData;
            if (requirementViewData != null)
                return SaveUserStoryBoardRealizeRequirement(session, requirementViewData);
            return null;
        }

        /// <summary>
        /// The relationship is fetched and version-checked first, so a stale or deleted item fails
        /// with a MultiUserException before any change is written.
        /// </summary>
        private static ViewData SaveUserStoryBoardRealizeRequirement(RiaSession session, UserStoryBoardRealizeRequirementViewData viewDataToSave)
        {
            var activityReqRship = GetActivityRealizeReqRshipRequirementRShip(session, viewDataToSave);
            var reqToUpdate = activityReqRship.Requirement;
            if (reqToUpdate == null)
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);

            // A blank or whitespace-only name is replaced with the requirement's current name, so
            // clearing the field keeps the old name instead of erasing it.
            if(string.IsNullOrWhiteSpace(viewDataToSave.RequirementName))
                viewDataToSave.RequirementName = reqToUpdate.Name;

            ActivityBacklogService service = new ActivityBacklogService();
            service.SaveRealizeRequirementViewData(session, reqToUpdate, viewDataToSave.RequirementName, viewDataToSave.RequirementPlannedWorkload, viewDataToSave.RequirementCurrentStateId);

            // Re-queries the view data from the relationship so the caller receives the state as
            // it stands after the save.
            return session.QueryViewData<UserStoryBoardRealizeRequirementViewData>(activityReqRship, 0);
        }

        private static ActivityRealizeReqRship GetActivityRealizeReqRshipRequirementRShip(RiaSession session, UserStoryBoardRealizeRequirementViewData viewData)
        {
            var rship = session.QueryEntity<ActivityRealizeReqRship>(viewData.EntityId);
            if (rship == null)
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            // Optimistic concurrency check: the version carried by the view data must equal the
            // entity's current version. For example, view data at version 3 against an entity now
            // at version 4 throws EntityVersionConflict.
            if (viewData.EntityId.Version != EntityService.GetEntityVersion(rship))
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            return rship;
        }
        #endregion
    }
}
