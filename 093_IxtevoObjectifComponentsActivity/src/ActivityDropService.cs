 /*
  * Handles drag-and-drop commands on activities: moving or copying them into a parent activity, a
  * pattern or a root list, inserting them above or below a sibling, adding control flows between
  * activities, and adding input/output ports for dropped elements. ExecuteCommand maps an
  * operation id string to one public handler. The move and copy handlers resolve the dropped view
  * data into activities, work out a starting position, and hand off to shared helpers. Those
  * helpers number the moved or copied activities from that position, shift the later siblings
  * behind them, and then reschedule dates for every affected activity through ProjectScheduler.
  */
 using System;
 using System.Collections.Generic;
 using System.Linq;
 using System.Text;
 using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Helper;
 using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Schedulers;
 using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
 using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
 using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
 using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
 using Ixtevo.Objectif.Components.EntityComponent.Entities;
 using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
 using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
 using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
 using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
 using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
 using NHibernate.Action;
 using Ixtevo.RiaFramework.RiaServices;
 using Ixtevo.RiaFramework.RiaViewData;
 using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    /// <summary>
    /// Model service whose only entry point for clients is ExecuteCommand. Every handler returns
    /// null on success, except where a resolve step returns an ErrorResultViewData or the duplicate
    /// dialog returns browser data.
    /// </summary>
    public class ActivityDropService : IModelService
    {
        /// <summary>
        /// Executes a specific operation id with optional context
        /// </summary>
        /// <param name="operationId">Operation id from ViewModel of RepositoryData</param>
        /// <param name="session">The session used to execute the command.</param>
        /// <param name="contextEntity">Optional context for executing the command</param>
        /// <param name="inputViewDatas">
        /// Optional input viewdatas parameter; multiple viewdata for the command
        /// </param>
        /// <param name="filter"></param>
        /// <returns>Null or some ViewData</returns>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            // Operation ids are matched by exact, case-sensitive string comparison. Each branch
            // forwards all four arguments unchanged to the handler of the same name.
            if (operationId == "InsertAboveActivity")
            {
                result = InsertAboveActivity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "InsertBelowActivity")
            {
                result = InsertBelowActivity(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "MoveActivities")
            {
                result = MoveActivities(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CopyActivities")
            {
                result = CopyActivities(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CopyActivityInsertBelow")
            {
                result = CopyActivityInsertBelow(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CopyActivityInsertAbove")
            {
                result = CopyActivityInsertAbove(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddInputControlFlows")
            {
                result = AddInputControlFlows(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddOutputControlFlows")
            {
                result = AddOutputControlFlows(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddActivityPorts")
            {
                result = AddActivityPorts(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QuerySelectTargetDialogForActivityDuplicate")
            {
                result = QuerySelectTargetDialogForActivityDuplicate(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CheckCanAddActivityPorts")
            {
                result = CheckCanAddActivityPorts(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id not listed above ends in an exception rather than a null result.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// Moves all activities to the end of the child activities of the target activity
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <returns></returns>
        public ViewData MoveActivities(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            // The non-throwing resolver is used here, so a mixed selection yields an error view
            // listing every non-activity element instead of failing at the first one.
            ErrorResultViewData errorResult = TryGetActivities(session, inputViewDatas, out var activitiesToMove);
            if(errorResult != null)
                return errorResult;

            // An empty selection is treated as a no-op.
            if (activitiesToMove.Count == 0)
            {
                return null;
            }

            // A project with exactly one root activity is accepted as the target and replaced by
            // that root activity.
            Activity targetParent = CastEntityAsActivity(contextEntity);

            // Only plain activities can take dropped children. Any other ActivityKind aborts the
            // whole move.
            if (targetParent.ActivityKind != ActivityKind.Activity)
            {
                throw new Exception("_MESSAGE_|ActivityCommands_Exception_DragAndDropIsForbidden");
            }

            // The new block is appended after the highest child position, or starts at 1 when
            // there are no children. For example, children at 1, 2 and 5 give a start of 6.
            // Because nothing follows the block, an empty list of siblings to shift is passed.
            IEnumerable<Activity> children = targetParent.ChildActivities.ToList();
            long lastPosition = (children.Any() ? children.Max(a => a.Position) : 0) + 1;
            MoveChildrenAndScheduleActivities(session, activitiesToMove, targetParent, lastPosition, new List<Activity>());
            return null;
        }

        /// <summary>
        /// This method moves existing children and the elements to the specified target activity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <returns></returns>
        public ViewData InsertAboveActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            // Unlike the handler above, this resolves with GetActivities, which throws on the
            // first entry that is not an activity.
            IList<Activity> inputActivities = GetActivities(session, inputViewDatas);
            if (inputActivities.Count == 0)
            {
                return null;
            }

            Activity targetSibling = CastEntityAsActivity(contextEntity);
            // The moved activities take over the target sibling's position, and the sibling itself
            // is shifted down after them.
            long position = targetSibling.Position;

            // When the sibling's Owner is a Project or a Pattern, the sibling is a root activity.
            // Moving then only reorders the root list and changes no parent.
            Project project = targetSibling.Owner as Project;
            Pattern pattern = targetSibling.Owner as Pattern;
            if (project != null || pattern != null)
            {
                // Root reordering stays within one owner. Any dropped activity from another owner
                // rejects the whole request.
                if (!inputActivities.All(a => a.Owner == targetSibling.Owner))
                {
                    throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_OnlyMoveRootActivities");
                }

                IEnumerable<Activity> rootActivities;
                if (project != null)
                {
                    rootActivities = project.RootActivities;
                }
                else if (pattern != null)
                {
                    rootActivities = pattern.PatternActivities;
                }
                else
                {
                    return null;
                }
                // These are the siblings from the target position on, in position order. The
                // dropped activities are excluded so they are not renumbered twice. Example: roots
                // A1, B2, C3, D4 with D dropped above B. D gets 2, then B and C are shifted to 3
                // and 4.
                IList<Activity> activitiesToUpdatePosition = rootActivities
                    .Where(childActivity => childActivity.Position >= position).Except(inputActivities).OrderBy(childActivity => childActivity.Position).ToList();

                MoveRootActivities(session, inputActivities, position, activitiesToUpdatePosition);
            }
            else
            {
                // For a nested sibling, the Owner is taken as the parent activity. The regular
                // move path then reparents any activity that comes from elsewhere and reschedules
                // it.
                Activity parentActivity = CastEntityAsActivity(targetSibling.Owner);
                IList<Activity> activitiesToUpdatePosition = parentActivity.ChildActivities
                    .Where(childActivity => childActivity.Position >= position).Except(inputActivities).OrderBy(childActivity => childActivity.Position).ToList();

                MoveChildrenAndScheduleActivities(session, inputActivities, parentActivity, position, activitiesToUpdatePosition);
            }

            return null;
        }

        /// <summary>
        /// This method moves existing children and the elements to the specified target activity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <returns></returns>
        public ViewData InsertBelowActivity(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            IList<Activity> inputActivities = GetActivities(session, inputViewDatas);
            if (inputActivities.Count == 0)
            {
                return null;
            }

            Activity targetSibling = CastEntityAsActivity(contextEntity);
            // Same flow as InsertAboveActivity, except that only siblings strictly after the
            // target are shifted and the block starts at the target position plus one.
            long position = targetSibling.Position;

            Project project = targetSibling.Owner as Project;
            Pattern pattern = targetSibling.Owner as Pattern;
            if (project != null || pattern != null)
            {
                if (!inputActivities.All(a => a.Owner == targetSibling.Owner))
                {
                    throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_OnlyMoveRootActivities");
                }

                IEnumerable<Activity> rootActivities;
                if (project != null)
                {
                    rootActivities = project.RootActivities;
                }
                else if (pattern != null)
                {
                    rootActivities = pattern.PatternActivities;
                }
                else
                {
                    return null;
                }
                // Example: children A1, B2, C3 with A dropped below B. A gets 3 and C is shifted
                // to 4, giving B2, A3, C4. Positions only express order, so the gap left at 1 is
                // not closed.
                IList<Activity> activitiesToUpdatePosition = rootActivities
                    .Where(childActivity => childActivity.Position > position).Except(inputActivities).OrderBy(childActivity => childActivity.Position).ToList();

                MoveRootActivities(session, inputActivities, (position + 1), activitiesToUpdatePosition);
            }
            else
            {
                Activity parentActivity = CastEntityAsActivity(targetSibling.Owner);
                IList<Activity> activitiesToUpdatePosition = parentActivity.ChildActivities
                    .Where(childActivity => childActivity.Position > position).Except(inputActivities).OrderBy(childActivity => childActivity.Position).ToList();

                MoveChildrenAndScheduleActivities(session, inputActivities, parentActivity, (position + 1), activitiesToUpdatePosition);
            }

            return null;
        }

        /// <summary>
        /// This method copies the children and the elements to the specified target.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <returns></returns>
        public ViewData CopyActivities(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            // The copy path validates the whole selection without throwing and reports all
            // non-activity elements at once.
            ErrorResultViewData errorResult = TryGetActivities(session, inputViewDatas, out var activitiesToCopy);
            if (errorResult != null)
                return errorResult;

            if (activitiesToCopy.Count == 0)
            {
                return null;
            }

            // Throws when any selected activity is not of kind Activity, so nothing is copied from
            // a mixed selection.
            AssertAllHaveActivityKindActivity(activitiesToCopy);

            // A Pattern target takes copies into its PatternActivities. Any other context must
            // resolve to an activity and receives child copies that are then rescheduled.
            Pattern pattern = contextEntity as Pattern;
            if (pattern != null)
            {
                IEnumerable<Activity> children = pattern.PatternActivities.ToList();
                // The copies are appended after the last pattern activity, or start at 1 when the
                // pattern is empty. No existing siblings need shifting.
                long lastPosition = (children.Any() ? children.Max(a => a.Position) : 0) + 1;
                CopyActivitiesIntoPattern(session, activitiesToCopy, pattern, lastPosition, new List<Activity>());
            }
            else
            {
                Activity targetParent = CastEntityAsActivity(contextEntity);
                IEnumerable<Activity> children = targetParent.ChildActivities.ToList();
                long lastPosition = (children.Any() ? children.Max(a => a.Position) : 0) + 1;
                CopyChildrenAndScheduleActivities(session, activitiesToCopy, targetParent, lastPosition, new List<Activity>());
            }

            return null;
        }

        /// <summary>
        /// This method copies the children and the elements to the specified target, using as parent the parent of the changing activity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <returns></returns>
        public ViewData CopyActivityInsertBelow(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            IList<Activity> activitiesToCopy = GetActivities(session, inputViewDatas);
            if (activitiesToCopy.Count == 0)
            {
                return null;
            }

            AssertAllHaveActivityKindActivity(activitiesToCopy);

            Activity targetSibling = CastEntityAsActivity(contextEntity);
            // The sibling's Owner must resolve to an activity, or to a project with a single root.
            // A sibling owned by a pattern, or by a project with several roots, makes
            // CastEntityAsActivity throw.
            Activity targetParent = CastEntityAsActivity(targetSibling.Owner);
            long position = targetSibling.Position;

            // Filtering out the originals only matters when a copied activity already sits among
            // these siblings. In that case the original is not shifted and keeps its position.
            IList<Activity> activitiesToUpdatePosition = targetParent.ChildActivities
                .Where(childActivity => childActivity.Position > position).Except(activitiesToCopy).OrderBy(childActivity => childActivity.Position).ToList();

            CopyChildrenAndScheduleActivities(session, activitiesToCopy, targetParent, (position + 1), activitiesToUpdatePosition);

            return null;
        }

        /// <summary>
        /// This method copies the children and the elements to the target before the context activity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="inputViewDatas"></param>
        /// <returns></returns>
        public ViewData CopyActivityInsertAbove(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas");
            }

            IList<Activity> activitiesToCopy = GetActivities(session, inputViewDatas);
            if (activitiesToCopy.Count == 0)
            {
                return null;
            }

            AssertAllHaveActivityKindActivity(activitiesToCopy);

            Activity targetSibling = CastEntityAsActivity(contextEntity);
            Activity targetParent = CastEntityAsActivity(targetSibling.Owner);
            long position = targetSibling.Position;

            // Here Except runs before Where. The result is the same set as filtering first:
            // siblings at or after the target position, without the originals.
            IList<Activity> activitiesToUpdatePosition = targetParent.ChildActivities
                .Except(activitiesToCopy).Where(childActivity => childActivity.Position >= position).OrderBy(childActivity => childActivity.Position).ToList();

            // The copies start at the sibling's own position, so the sibling and everything after
            // it move down by the number of copies actually created.
            CopyChildrenAndScheduleActivities(session, activitiesToCopy, targetParent, position, activitiesToUpdatePosition);

            return null;
        }

        /// <summary>
        /// Adds output control flows
        /// </summary>
        /// <returns></returns>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="filter"></param>
        /// <param name="inputViewDatas">
        /// </param>
        public ViewData AddOutputControlFlows(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            // Anything other than an Activity is rejected, including a project with a single root.
            // The move handlers would accept such a project.
            var targetActivity = contextEntity as Activity;

            if (targetActivity == null)
            {
                throw new ArgumentException("contextEntity must be of type Activity.");
            }

            foreach (var viewData in inputViewDatas)
            {
                // Each dropped entity is loaded directly and must itself be an Activity. A deleted
                // entity yields null here and is reported with the same type error.
                var sourceActivity = EntityService.QueryEntity(session, viewData.EntityId) as Activity;

                if (sourceActivity == null)
                {
                    throw new ArgumentException("sourceActivity must be of type Activity.");
                }

                // A flow between an activity and one of its ancestors or descendants is refused in
                // either direction.
                if (sourceActivity.IsChildOf(targetActivity) || targetActivity.IsChildOf(sourceActivity))
                {
                    throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_ControlFlowsBetweenParentAndChildNotAllowed");
                }

                // Rejects the drop when the dropped activity already has an output flow whose
                // target is the context activity.
                if (sourceActivity.OutputControlFlows.Any(outFlow => outFlow.TargetActivity.Id == targetActivity.Id))
                {
                    var message = "_MESSAGE_|ActivityComponent_Exceptions_RecursiveControlFlowsNotAllowed";
                    throw new Exception(message);
                }

                var controlFlowService = new ControlFlowService(session);
                // The context activity is passed as the first argument and the dropped activity as
                // the second. This is the reverse of the order used in AddInputControlFlows.
                controlFlowService.AddControlFlow(targetActivity, sourceActivity);
                // Both ends of the new flow get an automatic revision registered for the
                // transaction commit.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetActivity, false, true);
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, sourceActivity, false, true);
                // This handler flushes and reschedules once per dropped activity, each time from
                // that activity's current start and end dates. AddInputControlFlows does both only
                // once, after its loop.
                session.Flush();

                var projectScheduler =
                    new ProjectScheduler(new SchedulingCoreObjectsHandler(session, sourceActivity.Project, sourceActivity));
                projectScheduler.ScheduleActivityDates(sourceActivity, sourceActivity.StartDate, sourceActivity.EndDate);
            }

            return null;
        }

        /// <summary>
        /// Adds input control flows
        /// </summary>
        /// <returns></returns>
        /// <param name="session"></param>
        /// <param name="contextEntity"></param>
        /// <param name="filter"></param>
        /// <param name="inputViewDatas">
        /// </param>
        public ViewData AddInputControlFlows(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            var activity = contextEntity as Activity;

            if (activity == null)
            {
                throw new ArgumentException("contextEntity must be of type Activity.");
            }

            foreach (var inputViewData in inputViewDatas)
            {
                var draggedActivity = EntityService.QueryEntity(session, inputViewData.EntityId) as Activity;

                if (draggedActivity == null)
                {
                    throw new ArgumentException("sourceActivity must be of type Activity.");
                }

                if (draggedActivity.IsChildOf(activity) || activity.IsChildOf(draggedActivity))
                {
                    throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_ControlFlowsBetweenParentAndChildNotAllowed");
                }

                // Rejects the drop when the context activity already has an output flow targeting
                // the dragged activity.
                if (activity.OutputControlFlows.Any(outFlow => outFlow.TargetActivity.Id == draggedActivity.Id))
                {
                    string message = "_MESSAGE_|ActivityComponent_Exceptions_RecursiveControlFlowsNotAllowed";
                    throw new Exception(message);
                }

                var controlFlowService = new ControlFlowService(session);
                // Here the dragged activity is the first argument and the context activity the
                // second.
                controlFlowService.AddControlFlow(draggedActivity, activity);
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, draggedActivity, false, true);
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, activity, false, true);
            }
            // The flush and rescheduling run once after all flows are added. They run even when
            // inputViewDatas is empty, and always start from the context activity's own dates.
            session.Flush();

            var projectScheduler = new ProjectScheduler(new SchedulingCoreObjectsHandler(session, activity.Project, activity));
            projectScheduler.ScheduleActivityDates(activity, activity.StartDate, activity.EndDate);
            
            return null;
        }

        /// <summary>
        /// Moves the activities to the target root-activity-list.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="activitiesToMove"></param>
        /// <param name="startingPosition"></param>
        /// <param name="existingChildrenWithPositionToUpdate"></param>
        private static void MoveRootActivities(RiaSession session, IList<Activity> activitiesToMove, long startingPosition, IList<Activity> existingChildrenWithPositionToUpdate)
        {
            // Numbers the moved roots consecutively from the start position. For example, three
            // activities from 4 get 4, 5 and 6, and the counter ends at 7. No parent changes or
            // rescheduling happen on this path.
            long newActivityPosition = startingPosition;
            foreach (var activityToMove in activitiesToMove)
            {
                activityToMove.Position = newActivityPosition;
                newActivityPosition++;
            }

            // The shifted siblings continue right after the block: first at 7 in the example
            // above, then 8, and so on.
            UpdateChildrenPositions(existingChildrenWithPositionToUpdate, startingPosition, newActivityPosition);
        }

        /// <summary>
        /// Moves the activities to the target activity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="activitiesToMove"></param>
        /// <param name="targetParent"></param>
        /// <param name="startingPosition"></param>
        /// <param name="existingChildrenWithPositionToUpdate"></param>
        internal static void MoveChildrenAndScheduleActivities(
            RiaSession session,
            IList<Activity> activitiesToMove,
            Activity targetParent,
            long startingPosition,
            IList<Activity> existingChildrenWithPositionToUpdate)
        {
            long newActivityPosition = startingPosition;

            var activitiesToSchedule = new List<Activity>();
            foreach (var activityToMove in activitiesToMove)
            {
                // Only activities coming from another parent are reparented and rescheduled.
                // Activities already under the target are just renumbered.
                if (activityToMove.Parent != targetParent)
                {
                    // The old parent must be read before SetActivityParent replaces Parent, so
                    // that the old parent's dates can be recalculated after losing the child.
                    var oldParentActivity = activityToMove.Parent;
                    if (!SetActivityParent(session, targetParent, activityToMove))
                    {
                        // A refused reparent skips the activity entirely. It keeps its old parent
                        // and position and does not consume a position number.
                        continue;
                    }

                    AddActivityToSchedule(oldParentActivity, activitiesToSchedule);
                    AddActivityToSchedule(activityToMove, activitiesToSchedule);
                }

                // If every activity was skipped, the counter still equals startingPosition.
                // UpdateChildrenPositions then leaves the siblings untouched.
                activityToMove.Position = newActivityPosition;
                newActivityPosition++;
            }

            UpdateChildrenPositions(existingChildrenWithPositionToUpdate, startingPosition, newActivityPosition);

            // Runs after all positions are set. It does nothing when no activity changed parent.
            ScheduleMovedActivities(session, targetParent, activitiesToSchedule);
        }

        /// <summary>
        /// Copies the activities to the target pattern.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="activitiesToCopy"></param>
        /// <param name="targetParent"></param>
        /// <param name="startingPosition"></param>
        /// <param name="existingChildrenWithPositionToUpdate"></param>
        private static void CopyActivitiesIntoPattern(
            RiaSession session,
            IList<Activity> activitiesToCopy,
            Pattern targetParent,
            long startingPosition,
            List<Activity> existingChildrenWithPositionToUpdate)
        {
            // The element context may not be a Project. The cast then gives null, which is passed
            // on as the project to the duplication settings and info provider.
            Project contextProject = targetParent.GetElementContext() as Project;
            EntityDuplicationExportInfo activityDuplicationInfo = InitActivityDuplicationInfo(session, contextProject,
                targetParent, activitiesToCopy,
                out var activityWithChildrenToCopy);


            // The IDs present before copying are snapshotted, so the new copies can be told apart
            // from the existing pattern activities afterwards.
            var oldIds = targetParent.PatternActivities.Select(cur => cur.Id).ToList();

            // Control flows collected for the duplication are grouped by target activity. Each
            // group is de-duplicated and narrowed to IElement before being passed along with the
            // activities to copy.
            DragDropService.CopyEntities(session, targetParent, activitiesToCopy, activityWithChildrenToCopy.ToDictionary(kvp => (object) kvp.Key, kvp => kvp.Value.Distinct().OfType<IElement>()), activityDuplicationInfo);

            // This query is lazy and is evaluated in the loop below, after CopyEntities has added
            // the copies. The copies are numbered in the order the pattern collection enumerates
            // them.
            var addedChildActivities = targetParent.PatternActivities.Where(cur => !oldIds.Contains(cur.Id));
            long newActivityPosition = startingPosition;
            foreach (var removedActivity in addedChildActivities)
            {
                removedActivity.Position = newActivityPosition;
                newActivityPosition++;
            }

            // Callers in this file pass an empty list, so this call changes nothing. Unlike
            // copying into an activity, no rescheduling follows.
            UpdateChildrenPositions(existingChildrenWithPositionToUpdate, startingPosition, newActivityPosition);
        }

        /// <summary>
        /// Copies the activities to the target activity.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="activitiesToCopy"></param>
        /// <param name="targetParent"></param>
        /// <param name="startingPosition"></param>
        /// <param name="existingChildrenWithPositionToUpdate"></param>
        private static void CopyChildrenAndScheduleActivities(
            RiaSession session,
            IList<Activity> activitiesToCopy,
            Activity targetParent,
            long startingPosition,
            IList<Activity> existingChildrenWithPositionToUpdate)
        {
            // The duplication settings come from the target parent's project, not from the project
            // of the source activities.
            EntityDuplicationExportInfo activityDuplicationInfo = InitActivityDuplicationInfo(session, targetParent.Project, targetParent, activitiesToCopy,
                out var activityWithChildrenToCopy);

            // As in CopyActivitiesIntoPattern, the snapshot of existing child IDs taken before
            // copying is what separates the new copies from the children already present.
            var oldIds = targetParent.ChildActivities.Select(cur => cur.Id).ToList();

            DragDropService.CopyEntities(session, targetParent, activitiesToCopy, activityWithChildrenToCopy.ToDictionary(kvp => (object) kvp.Key, kvp => kvp.Value.Distinct().OfType<IElement>()), activityDuplicationInfo);

            var addedChildActivities = targetParent.ChildActivities.Where(cur => !oldIds.Contains(cur.Id));
            long newActivityPosition = startingPosition;

            var activitiesToSchedule = new List<Activity>();

            // we use the existing ids to have only the added
            foreach (var removedActivity in addedChildActivities)
            {
                // Both the copy and its parent (the target) are queued for rescheduling.
                // AddActivityToSchedule keeps each activity in the queue only once.
                AddActivityToSchedule(removedActivity.Parent, activitiesToSchedule);
                AddActivityToSchedule(removedActivity, activitiesToSchedule);

                removedActivity.Position = newActivityPosition;
                newActivityPosition++;
            }

            // The block ends at startingPosition plus the number of copies found. If CopyEntities
            // created none, the positions are equal and the siblings are not shifted.
            UpdateChildrenPositions(existingChildrenWithPositionToUpdate, startingPosition, newActivityPosition);

            ScheduleMovedActivities(session, targetParent, activitiesToSchedule);
        }

        /// <summary>
        /// Builds the export info for duplicating the given activities and returns, through the out
        /// parameter, the extra control flows the provider wants copied. The flows are grouped by
        /// target activity. The dictionary is created before anything else, so it is always
        /// assigned.
        /// </summary>
        private static EntityDuplicationExportInfo InitActivityDuplicationInfo(RiaSession session,
            Project contextProject, IElement targetParent, IList<Activity> activitiesToCopy,
            out Dictionary<Activity, List<ControlFlow>> targetEntityWithChildrenToCopy)
        {
            targetEntityWithChildrenToCopy = new Dictionary<Activity, List<ControlFlow>>();
            ActivityDuplicationSettings duplicationSettings =
                EntityDuplicationService.GetActivityDuplicationSettings(contextProject, session);
            var infoProvider = new ActivityDuplicationInfoProvider(session, duplicationSettings, contextProject, targetParent);
            EntityDuplicationExportInfo activityDuplicationInfo = infoProvider.GetEntityDuplicationExportInfo(activitiesToCopy);
            AddAdditionalControlFlowsToExport(infoProvider.AdditionalControlFlowsToExport, targetEntityWithChildrenToCopy);
            return activityDuplicationInfo;
        }

        /// <summary>
        /// Groups flows by their TargetActivity, creating a list the first time each target is
        /// seen. A flow listed twice is kept twice here and only dropped later by Distinct when the
        /// dictionary is converted.
        /// </summary>
        private static void AddAdditionalControlFlowsToExport(IEnumerable<ControlFlow> controlFlowsToAdd,
            Dictionary<Activity, List<ControlFlow>> targetEntityWithChildrenToCopy)
        {
            foreach (ControlFlow flow in controlFlowsToAdd)
            {
                List<ControlFlow> flows;
                if (!targetEntityWithChildrenToCopy.TryGetValue(flow.TargetActivity, out flows))
                {
                    flows = new List<ControlFlow>();
                    targetEntityWithChildrenToCopy.Add(flow.TargetActivity, flows);
                }
                flows.Add(flow);
            }
        }

        /// <summary>
        /// Schedules all activities, which have to be scheduled after moving activities.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="newParentActivity"></param>
        /// <param name="activitiesToSchedule"></param>
        private static void ScheduleMovedActivities(RiaSession session, Activity newParentActivity,IList<Activity> activitiesToSchedule)
        {
            // With nothing reparented or copied, neither the flush nor the scheduler runs.
            if (activitiesToSchedule.Count == 0)
            {
                return;
            }
            // The new parent is always added to the batch, because gaining children can change its
            // own dates.
            if (!activitiesToSchedule.Contains(newParentActivity))
            {
                activitiesToSchedule.Add(newParentActivity);
            }

            // Pending parent and position changes are flushed through the same session before the
            // scheduler is built on it. All queued activities are then scheduled in one call.
            session.Flush();
            var projectScheduler = new ProjectScheduler(new SchedulingCoreObjectsHandler(session, newParentActivity.Project, newParentActivity));
            projectScheduler.ScheduleActivityDates(activitiesToSchedule);
        }

        /// <summary>
        /// Sets the ChildActivityPosition from startingPosition to startingPosition + number of activitiesToUpdate.
        /// Only updates activities if newLastPosition is different from originalLastPosition.
        /// </summary>
        /// <param name="activitiesToUpdate"></param>
        /// <param name="originalLastPosition"></param>
        /// <param name="newLastPosition"></param>
        public static void UpdateChildrenPositions(IList<Activity> activitiesToUpdate, long originalLastPosition, long newLastPosition)
        {
            // Nothing is renumbered when there are no siblings, or when no activity was placed
            // (both positions equal). The originalLastPosition value is used only for that
            // comparison.
            if (activitiesToUpdate.Count == 0 || originalLastPosition == newLastPosition)
            {
                return;
            }

            // Siblings are renumbered consecutively from newLastPosition in list order. Callers
            // sort the list by position first, so the relative order is kept. For example,
            // siblings at 3 and 4 with newLastPosition 5 become 5 and 6.
            long position = newLastPosition;
            foreach (var adaptedActivity in activitiesToUpdate)
            {      
                    adaptedActivity.Position = position;
                    position++;
            }
        }

        /// <summary>
        /// Adds an activity to the batch once. Null is ignored, which covers an old or new parent
        /// that is missing for a root activity.
        /// </summary>
        private static void AddActivityToSchedule(Activity activityToSchedule, IList<Activity> activitiesToSchedule)
        {
            if (activityToSchedule == null)
            {
                return;
            }
            if (!activitiesToSchedule.Contains(activityToSchedule))
            {
                activitiesToSchedule.Add(activityToSchedule);
            }
        }

        /// <summary>
        /// Throws at the first entry that is deleted or not an activity. A project with a single
        /// root counts as its root activity.
        /// </summary>
        internal static IList<Activity> GetActivities(RiaSession session, IEnumerable<ViewData> inputViewDatas)
        {
            return inputViewDatas.Select(inputViewData => QueryEntityAsActivity(session, inputViewData.EntityId)).ToList();
        }

        /// <summary>
        /// Fills the out list with every entry that resolves to an activity. It returns an error
        /// view only if at least one entry did not, and returns null otherwise. The list is filled
        /// even when an error is returned.
        /// </summary>
        public static ErrorResultViewData TryGetActivities(RiaSession session, IEnumerable<ViewData> inputViewDatas,
            out IList<Activity> activities)
        {
            var invalidElements = new StringBuilder();
            activities = new List<Activity>();
            foreach (var inputViewData in inputViewDatas)
            {
                // A deleted entity still throws here; only type mismatches are collected.
                var entity = QueryEntity(session, inputViewData.EntityId);
                if (TryCastEntityAsActivity(entity, out var activity))
                {
                    activities.Add(activity);
                }
                else
                {
                    // Entities that are not activities and also not IElement are skipped without
                    // appearing in the message.
                    var element = entity.CastToIElement();
                    if (element != null)
                    {
                        // Each rejected element adds one line with its name and its stereotype
                        // name between guillemets. A missing stereotype leaves the guillemets
                        // empty.
                        invalidElements.AppendLine(element.Name + " «" + element.StereoType?.Name + "»");
                    }
                }
            }
            if (invalidElements.Length != 0)
            {
                return new ErrorResultViewData
                {
                    ErrorMessage = invalidElements.ToString()
                };
            }

            return null;
        }

        private static bool SetActivityParent(RiaSession session, Activity parentActivity, Activity activityToMove)
        {
            if (parentActivity == null)
            {
                throw new ArgumentNullException("parentActivity");
            }
            if (activityToMove == null)
            {
                throw new ArgumentNullException("activityToMove");
            }

            // If the target parent's HierarchicalOwnerId begins with that of the moving activity,
            // the move is refused by returning false instead of throwing. This covers dropping an
            // activity onto itself.
            if (parentActivity.HierarchicalOwnerId.StartsWith(activityToMove.HierarchicalOwnerId))
            {
                return false;
            }

            // A root activity has no Parent, so its Owner is recorded as the old parent for the
            // revision handling.
            IElement oldParent = activityToMove.Parent ?? activityToMove.Owner;

             // check if one of the hierarchical parents has already a control flow to this activity or the activity to be moved has one in any of the child activities (including itself)
            foreach (Activity childOrParentActivity in parentActivity.WithParents(a => a.Parent))
            {
                // The check walks the target parent and the chain reached through Parent. It
                // throws if any of them already has a control flow to or from the moving activity.
                // Both message variants name the flow's source first and its target second.
                if (childOrParentActivity.OutputControlFlows.Any(cf => cf.TargetActivity == activityToMove))
                {
                    throw new Exception(
                        "_MESSAGE_|ActivityComponent_Exceptions_RecursiveControlFlow|" +
                        childOrParentActivity.Name + "|" + activityToMove.Name);
                }
                if (childOrParentActivity.InputControlFlows.Any(cf => cf.SourceActivity == activityToMove))
                {
                    throw new Exception(
                        "_MESSAGE_|ActivityComponent_Exceptions_RecursiveControlFlow|" +
                        activityToMove.Name + "|" + childOrParentActivity.Name);
                }
            }

            // The new parent is set and saved before the revision service records the move from
            // the old parent.
            activityToMove.Parent = parentActivity;
            session.SaveOrUpdate(activityToMove);

            CreateRevisionService.HandleElementMoved(session, activityToMove, oldParent);

            return true;
        }
       
        /// <summary>
        /// Any exception from CastEntityAsActivity is turned into false with a null activity. The
        /// caller only learns that the entity is not usable as an activity.
        /// </summary>
        private static bool TryCastEntityAsActivity(object entity, out Activity activity)
        {
            try
            {
                activity = CastEntityAsActivity(entity);
                return true;
            }
            catch
            {
                activity = null;
                return false;
            }
        }

        private static Activity QueryEntityAsActivity(RiaSession session, EntityId id)
        {
            return CastEntityAsActivity(QueryEntity(session, id));
        }


        private static Activity CastEntityAsActivity(object contextEntity)
        {
            // A plain Activity is returned as is. Otherwise a Project with exactly one root yields
            // that root. Every other case, including null, throws the localised "not activities"
            // message.
            var activity = contextEntity as Activity;
            if (activity == null)
            {
                // also accept project with single rootactivity so that this method can also be used for root activities
                var project = contextEntity as Project;
                if (project != null && project.RootActivities.Count == 1)
                {
                    activity = project.RootActivities.Single();
                }
            }

            if (activity == null)
            {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_EntitiesToMoveAreNotActivities");
            }

            return activity;
        }

        private static object QueryEntity(RiaSession session, EntityId id)
        {
            // A missing entity is reported as deleted, with its id appended to the message.
            object entity = EntityService.QueryEntity(session, id);
            if (entity == null)
            {
                throw new Exception(string.Format("_MESSAGE_|QueryEntity_EntityDeleted|{0}", id));
            }

            return entity;
        }

        private void AssertAllHaveActivityKindActivity(IList<Activity> activitiesToCopy)
        {
            // Any activity whose kind is not Activity blocks the whole copy.
            if (activitiesToCopy.Any(cur => cur.ActivityKind != ActivityKind.Activity))
            {
                throw new Exception("_MESSAGE_|ActivityCommands_Exception_DragAndDropIsForbidden");
            }
        }

        public ViewData AddActivityPorts(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            Activity activity = contextEntity as Activity;

            // All preconditions are checked before the inputs are read. The same check is exposed
            // through CheckCanAddActivityPorts, which lets a client test permissions before
            // opening the dialog.
            AssertCanAddActivityPorts(session, activity, out var activityContext, out var activityPortStereoType);

            // The dialog data carries the input/output choice. Without it the request is rejected.
            // If several are present, only the first is used.
            SelectActivityPortTargetDialogData selectActivityPortTargetDialogData = inputViewDatas.OfType<SelectActivityPortTargetDialogData>().FirstOrDefault();
            if (selectActivityPortTargetDialogData == null)
                throw new ArgumentException("inputViewDatas");

            Pattern owningPattern = activity.GetOwningPattern();
            // The activity's pattern, if any, decides which elements may become ports.
            bool isActivityPattern = owningPattern != null;
            foreach (var inputViewData in inputViewDatas)
            {
                // ignore this dialog data
                if (inputViewData is SelectActivityPortTargetDialogData)
                    continue;

                // deleted objects are just ignored
                if (!inputViewData.ViewDataId.IsValid)
                    continue;

                IElement element = EntityService.QueryEntity<IElement>(session, inputViewData.EntityId);
                if (element == null)
                    continue;

                Pattern elementsPattern = element.GetOwningPattern();
                bool isElementPattern = elementsPattern != null;
                // An element in a pattern may only be attached to an activity in that same
                // pattern. An element outside any pattern passes these two checks.
                if (isActivityPattern && isElementPattern && owningPattern.Id != elementsPattern.Id)
                {
                    throw new Exception("_MESSAGE_|Activity_InputOutput_ElementIsInDifferentPattern");
                }

                if (!isActivityPattern && isElementPattern)
                {
                    throw new Exception("_MESSAGE_|Activity_InputOutput_ElementIsInPattern");
                }

                // The element must belong to the same project context as the activity. The
                // activity's Project is taken as that context.
                if (session.GetContext(element) != activityContext)
                {
                    throw new Exception("_MESSAGE_|DragDrop_FileProductOnReferenceActivity_Error");
                }

                // When both IsInput and IsOutput are set, one element can get two ports, one per
                // direction. An existing port in a direction is not created again.
                if (selectActivityPortTargetDialogData.IsInput && !activity.ActivityPorts.Any(port => port.IsInput && port.Element == element))
                {
                    CreateActivityPort(session, activity, activityPortStereoType, element, true);
                }

                if (selectActivityPortTargetDialogData.IsOutput && !activity.ActivityPorts.Any(port => !port.IsInput && port.Element == element))
                {
                    CreateActivityPort(session, activity, activityPortStereoType, element, false);
                }
            }

            return null;
        }

        private void CreateActivityPort(RiaSession session, Activity activity, IStereoType activityPortStereoType,
            IElement element, bool isInput)
        {
            var activityPort = new ActivityPort
            {
                Activity = activity,
                SourceActivity = activity,
                Element = element,
                IsInput = isInput,
                StereoType = activityPortStereoType,
                Name = string.Empty
            };

            // The port is saved before its initial state is set and the entry and state actions
            // are run on it.
            session.SaveOrUpdate(activityPort);

            activityPort.CurrentState = activityPort.GetInitialState(session, activity.Project);
            ActionHandler.ExecuteActions(session, activityPort, null, InvokeType.EntryStateAction);
            ActionHandler.ExecuteActions(session, activityPort, null, InvokeType.StateAction);
        }

        public ViewData QuerySelectTargetDialogForActivityDuplicate(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Activity activity = contextEntity as Activity;
            if (activity == null)
                throw new ArgumentException("Context must be activity", nameof(contextEntity));

            EntityId preloadedEntityId = null;
            // The browser is preloaded with the owning pattern when there is one, otherwise with
            // the parent activity. For a root activity with neither, the preload id stays null.
            if (activity.ParentAsPattern != null)
            {
                preloadedEntityId = EntityService.GetEntityId(session, activity.ParentAsPattern);
            }
            else if (activity.Parent != null)
            {
                preloadedEntityId = EntityService.GetEntityId(session, activity.Parent);
            }

            var queryBrowserInfoData = new QueryBrowserInfoData()
                { PreLoadedEntityId = preloadedEntityId};
            // The original context entity is passed through, and the browser info is the only
            // input view data.
            return new BrowserService().QueryBrowserForSelectElementOrActivity(session, contextEntity, new List<ViewData>() {queryBrowserInfoData}, filter);
        }

        public ViewData CheckCanAddActivityPorts(RiaSession session, object contextEntity,IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Activity activity = contextEntity as Activity;
            // Runs the same checks as AddActivityPorts and throws if any fails. The resolved
            // project and stereotype are discarded.
            AssertCanAddActivityPorts(session, activity, out _, out _);
            return null;
        }

        private void AssertCanAddActivityPorts(RiaSession session, Activity contextActivity,  out Project activityContext, out IStereoType activityPortStereoType)
        {
            activityContext = null;
            activityPortStereoType = null;

            if (contextActivity == null)
            {
                throw new ArgumentException("contextEntity must be of type 'Activity'", nameof(contextActivity));
            }

            // The checks run in a fixed order: null, kind, write access on the activity, then
            // create access for the port stereotype. The first failure wins.
            if (contextActivity.ActivityKind != ActivityKind.Activity)
            {
                throw new ValidationException("ValidationFailure", "_MESSAGE_|ActivityCommands_Exception_DragAndDropIsForbidden");
            }

            contextActivity.AssertWriteAccessKind(session);
            activityContext = contextActivity.Project;

            // The port stereotype is looked up by name in the activity's project. Create access is
            // then asserted for it in that project.
            activityPortStereoType = activityContext.GetStereoTypeByName(session, "ActivityPort");
            activityContext.AssertStereoTypeHasCreateAccessKind(session, activityPortStereoType);
        }
    }
}
