/*
 * Links activities to requirements through ActivityRealizeReqRship entities. ExecuteCommand picks
 * one of four commands by operation id: add, move and copy expect an Activity as context, and
 * replace expects an existing relationship. Every command throws before doing anything if the
 * target activity is referenced. Every new link is created in AddNewRealizeRequirement, which
 * skips duplicates, rejects a requirement from another project, saves the link and queues auto
 * revisions for the activity and the requirement. All commands return null and make their changes
 * through the session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    public class ActivityRealizeService : IModelService
    {
        /// <summary>
        /// Creates a link from the context Activity to each Requirement in inputViewDatas. View
        /// datas of other entity types are skipped, and a context that is not an Activity does
        /// nothing.
        /// </summary>
        public ViewData AddRealizeRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity is Activity)
            {
                var parentActivity = contextEntity as Activity;
                var currActivityPattern = parentActivity.GetOwningPattern();
                // The check runs before the loop, so a referenced activity gets no links at all.
                if (parentActivity.IsReferenced())
                {
                    throw new Exception("_MESSAGE_|ActivityCommands_Exception_DragAndDropIsForbidden");
                }

                foreach (var viewData in inputViewDatas)
                {
                    // The entity type is matched by the requirement class's full name.
                    if (viewData.EntityId.EntityTypeId == typeof(Requirement).FullName)
                    {
                        var requirement = EntityService.QueryEntity<Requirement>(session, viewData.EntityId);
                        var newReqPattern = requirement.Instance.GetOwningPattern();
                        // The requirement and the activity must share a pattern, or both have
                        // none. The first mismatch throws, and links for earlier items have
                        // already been passed to session.SaveOrUpdate by then.
                        if ((newReqPattern == null && currActivityPattern == null) || newReqPattern == currActivityPattern)
                        {
                                // Links created by this command always start with a relative
                                // workload of 1.0.
                                AddNewRealizeRequirement(session, parentActivity, requirement, 1.0);
                        }
                        else
                        {
                            throw new Exception("_MESSAGE_|UnableToAddRealizeRShipBetweenPattern");
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares the operation id by exact, case-sensitive string equality, and throws on any id
        /// not listed.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;
            if (operationId == "AddRealizeRequirement")
            {
                resultViewData = AddRealizeRequirement(session,
                    contextEntity,
                    inputViewDatas,
                    filter);
            }
            else if (operationId == "MoveRealizeRelationship")
            {
                resultViewData = MoveRealizeRelationship(session,
                    contextEntity,
                    inputViewDatas,
                    filter);
            }
            else if (operationId == "CopyRealizeRelationship")
            {
                resultViewData = CopyRealizeRelationship(session,
                    contextEntity,
                    inputViewDatas,
                    filter);
            }
            else if (operationId == "ReplaceRealizeRequirement")
            {
                resultViewData = ReplaceRealizeRequirement(session,
                    contextEntity,
                    inputViewDatas,
                    filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return resultViewData;
        }

        /// <summary>
        /// Re-creates each dragged relationship under the context activity, keeping its relative
        /// workload, and then deletes the source relationship. Items that do not resolve to an
        /// ActivityRealizeReqRship are skipped.
        /// </summary>
        public ViewData MoveRealizeRelationship(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity is Activity)
            {
                var parentActivity = (Activity)contextEntity;
                if (parentActivity.IsReferenced())
                {
                    throw new Exception("_MESSAGE_|ActivityCommands_Exception_DragAndDropIsForbidden");
                }

                foreach (var viewData in inputViewDatas)
                {
                    var realizeRequirementShip = EntityService.QueryEntity(session, viewData.EntityId) as ActivityRealizeReqRship;
                    if (realizeRequirementShip != null)
                    {
                        var requirement = realizeRequirementShip.Requirement;
                        // If the activity already links this requirement, nothing is created and
                        // the existing workload stays. For example, moving R (0.8) from A to B,
                        // where B already links R at 0.5, leaves B at 0.5 and removes A's link.
                        AddNewRealizeRequirement(session, parentActivity, requirement, realizeRequirementShip.RelativeWorkload);
                        // On a move within the same activity, the call above found the duplicate
                        // and created nothing, so deleting the source would leave no link at all.
                        if (realizeRequirementShip.Instance.Owner.Id != parentActivity.Id) //do not delete realization if moved within the same parent
                        {
                            session.Delete(realizeRequirementShip);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Works like MoveRealizeRelationship but keeps the source relationships. A referenced
        /// activity raises a different message key here.
        /// </summary>
        public ViewData CopyRealizeRelationship(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity is Activity)
            {
                var parentActivity = contextEntity as Activity;

                if (parentActivity.IsReferenced())
                {
                    throw new Exception("_MESSAGE_|ActivityCommands_Exception_ActivityCommandsCreateActivityCommand");
                }

                foreach (var viewData in inputViewDatas)
                {
                    var realizeRequirementShip = EntityService.QueryEntity(session, viewData.EntityId) as ActivityRealizeReqRship;
                    if (realizeRequirementShip != null)
                    {
                        var requirement = realizeRequirementShip.Requirement;
                        AddNewRealizeRequirement(session, parentActivity, requirement, realizeRequirementShip.RelativeWorkload);
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Does nothing when parentActivity already has a child relationship to the same
        /// requirement id. Only AddRealizeRequirement checks patterns before calling this method;
        /// the project check here applies to every caller.
        /// </summary>
        private static void AddNewRealizeRequirement(RiaSession session, Activity parentActivity, Requirement requirement, double relativeWorkload)
        {
            if (parentActivity.GetChildActivityRealizeReqRships(session).FirstOrDefault(rship => rship.Requirement.Id == requirement.Id) == null)
            {
                var project = requirement.Instance.GetProject();
                if (parentActivity.Project.Id != project.Id)
                {
                    throw new Exception("RequirementNotScheduled_CrossProject");
                }
                // The activity is set as both Activity and Parent. The stereotype is the session's
                // global one for this entity type.
                var activityRealizeReqRship = new ActivityRealizeReqRship(session)
                {
                    Name = string.Empty,
                    StereoType = session.GetGlobalStereoTypeByType(typeof(ActivityRealizeReqRship)),
                    Activity = parentActivity,
                    Parent = parentActivity,
                    Requirement = requirement,
                    RelativeWorkload = relativeWorkload
                };
                session.SaveOrUpdate(activityRealizeReqRship);
                // Revisions are queued to be created on commit for both ends of the new link. The
                // two calls pass different flag arguments.
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, parentActivity, false, true);
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);
            }
        }

        /// <summary>
        /// The context is an existing relationship, which is deleted first. Each
        /// ReplaceReqContainedRequirementViewData then sets the workload of its requirement on the
        /// same activity. Other view data types are ignored, and a context of any other type does
        /// nothing.
        /// </summary>
        public ViewData ReplaceRealizeRequirement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData resultViewData = null;
            if (contextEntity is ActivityRealizeReqRship)
            {
                var activityRealizeReqRship = (ActivityRealizeReqRship)contextEntity;

                var parentActivity = activityRealizeReqRship.Activity;
                if (parentActivity.IsReferenced())
                {
                    throw new Exception("_MESSAGE_|ActivityCommands_Exception_DragAndDropIsForbidden");
                }

                session.Delete(activityRealizeReqRship);

                foreach (var viewData in inputViewDatas)
                {
                    if (viewData is ReplaceReqContainedRequirementViewData)
                    {
                        var replacedCommandVD = (ReplaceReqContainedRequirementViewData)viewData;
                        var requirement = EntityService.QueryEntity<Requirement>(session, replacedCommandVD.EntityId);
                        var existingShip = parentActivity.GetChildActivityRealizeReqRships(session).FirstOrDefault(rship => rship.Requirement.Id == requirement.Id);
                        // A workload of zero or less removes any existing link. A positive
                        // workload creates a link or overwrites the current one. For example, 0.3
                        // with no link creates one at 0.3, and 0 with a link deletes it.
                        if (replacedCommandVD.RelativeWorkload <= 0)
                        {
                            if (existingShip != null)
                            {
                                session.Delete(existingShip);
                            }
                        }
                        else
                        {
                            if (existingShip == null)
                            {
                                AddNewRealizeRequirement(session, parentActivity, requirement, replacedCommandVD.RelativeWorkload);
                            }
                            else
                            {
                                // Updates the loaded entity in place, with no extra save call on
                                // this path.
                                existingShip.RelativeWorkload = replacedCommandVD.RelativeWorkload;
                            }
                        }
                    }
                }

            }
            return resultViewData;
        }
    }
}
