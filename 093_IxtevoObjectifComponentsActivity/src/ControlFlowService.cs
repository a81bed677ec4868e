/*
 * Creates control flows between two activities after checking that they belong to the same process
 * hierarchy, and updates or removes an existing flow. Each instance holds either a ControlFlow or
 * a RiaSession, depending on the constructor, so RemoveControlFlow and
 * CopyControlFlowDatesFromViewDataToEntity need the first kind and the AddControlFlow path needs
 * the second. Adding runs from the view-data overload, which loads the source activity, to the
 * activity-pair overload, which compares hierarchy roots through NHibernate queries.
 * CreateControlFlow then rejects duplicate, reversed and parent-child links, and InitControlFlow
 * fills in the defaults.
 */
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices
{
    internal class ControlFlowService
    {
        /// <summary>
        /// Set only by the ControlFlow constructor, so it is null on instances built from a
        /// RiaSession.
        /// </summary>
        private ControlFlow ControlFlow { get; set; }
        /// <summary>
        /// Set only by the RiaSession constructor; the AddControlFlow overloads and InitControlFlow
        /// dereference it.
        /// </summary>
        private RiaSession RiaSession { get; set; }

        internal ControlFlowService(ControlFlow controlFlow)
        {
            ControlFlow = controlFlow;
        }

        internal ControlFlowService(RiaSession riaSession)
        {
            RiaSession = riaSession;
        }

        internal void RemoveControlFlow()
        {
            if(ControlFlow == null)
            {
                throw new NullReferenceException();
            }

            ControlFlow.Remove();
        }

        /// <summary>
        /// Copies the relationship type, delay duration, delay unit and loop-back flag from the
        /// view data onto the held flow.
        /// </summary>
        internal void CopyControlFlowDatesFromViewDataToEntity(ControlFlowViewData controlFlowViewData,Project project)
        {
            if (ControlFlow == null)
            {
                throw new NullReferenceException();
            }
            ControlFlow.RelationshipType = controlFlowViewData.RelationshipType;
            ControlFlow.DelayDuration = controlFlowViewData.DelayDuration;
            ControlFlow.DelayDurationUnit = controlFlowViewData.DelayDurationUnit;
            ControlFlow.IsLoopBack = controlFlowViewData.IsLoopBack;
        }

        internal ControlFlow AddControlFlow(Activity targetActivity, PredecessorViewData predecessorViewData)
        {
            if (targetActivity == null)
                throw new ArgumentNullException(nameof(targetActivity));
            if (predecessorViewData == null)
                throw new ArgumentNullException(nameof(predecessorViewData));

            // A predecessor whose source id names a Project entity type produces no flow, and
            // callers receive null instead of an exception.
            if (predecessorViewData != null
                && predecessorViewData.SourceActivityId != null
                && predecessorViewData.SourceActivityId.EntityTypeId == typeof(Project).FullName)
            {
                return null;
            }

            // The cast uses as, so an entity that is not an Activity becomes null, and the next
            // overload then throws ArgumentNullException for sourceActivity.
            var sourceActivity = EntityService.QueryEntity(RiaSession, predecessorViewData.SourceActivityId) as Activity;
            return AddControlFlow(sourceActivity, targetActivity);
        }

        internal ControlFlow AddControlFlow(Activity sourceActivity, Activity targetActivity)
        {
            if (targetActivity == null)
                throw new ArgumentNullException(nameof(targetActivity));
            if (sourceActivity == null)
                throw new ArgumentNullException(nameof(sourceActivity));
            // A root activity with no ParentAsPattern cannot take part in a flow at either end.
            if ((targetActivity.IsRootActivity() && targetActivity.ParentAsPattern == null)
                || (sourceActivity.IsRootActivity() && sourceActivity.ParentAsPattern == null))
            {
                throw new Exception("_MESSAGE_|Entity_ControlFlow_Validation_ActivitiesNotInTheSameHierarchy|"
                        + sourceActivity.Name + "|" + targetActivity.Name);
            }

            try
            {
                //Verification that the source activity and target activity are in the same hierarchy
                //The source and target can't be in different Process tree !
                var session = RiaSession.GetNHibernateSession();
                    var sourceCriteria = session.CreateCriteria<Activity>();
                    sourceCriteria.SetFetchMode("OwnedElements", FetchMode.Join);
                    // HierarchicalOwnerId is split on commas after trimming the trailing one, so
                    // "a,b," queries ids a and b. The distinct-root transformer removes rows
                    // duplicated by the OwnedElements join. The activity whose HierarchicalOwnerId
                    // sorts first is taken as the root, and an empty result gives null.
                    Activity sourceActivityRoot =
                        sourceCriteria.Add(Restrictions.In("Id", sourceActivity.HierarchicalOwnerId.TrimEnd(',').Split(',')))
                            .SetResultTransformer(new DistinctRootEntityResultTransformer()).List<Activity>()
                            .OrderBy(a => a.HierarchicalOwnerId).FirstOrDefault();

                    var targetCriteria = session.CreateCriteria<Activity>();
                    targetCriteria.SetFetchMode("OwnedElements", FetchMode.Join);
                    Activity targetActivityRoot =
                        targetCriteria.Add(Restrictions.In("Id", targetActivity.HierarchicalOwnerId.TrimEnd(',').Split(',')))
                            .SetResultTransformer(new DistinctRootEntityResultTransformer()).List<Activity>()
                            .OrderBy(a => a.HierarchicalOwnerId).FirstOrDefault();

                    // Different roots are accepted only when the source root has a non-null
                    // ParentAsPattern that is the same object as the target root's
                    // ParentAsPattern.
                    if (sourceActivityRoot != targetActivityRoot)
                    {
                        var root = sourceActivityRoot.ParentAsPattern;
                        if (root == null)
                        {
                            throw new Exception("_MESSAGE_|Entity_ControlFlow_Validation_ActivitiesNotInTheSameHierarchy|"
                               + sourceActivity.Name + "|" + targetActivity.Name);
                        }
                        if (root != targetActivityRoot.ParentAsPattern)
                        {
                            throw new Exception("_MESSAGE_|Entity_ControlFlow_Validation_ActivitiesNotInTheSameHierarchy|"
                               + sourceActivity.Name + "|" + targetActivity.Name);
                        }
                    }
            }
            catch(Exception ex)
            {
                // Every failure in the block is rethrown as a plain Exception carrying only the
                // message, so the "_MESSAGE_|key|names" format survives but the original type and
                // stack trace do not.
                throw new Exception(ex.Message);
            }
            return CreateControlFlow(sourceActivity, targetActivity);
        }

        private ControlFlow CreateControlFlow(Activity sourceActivity, Activity targetActivity)
        {
            // An existing flow in the same direction makes this return null instead of creating a
            // duplicate.
            if (sourceActivity.OutputControlFlows.Any(oControlFlow => oControlFlow.TargetActivity == targetActivity))
            {
                return null;
            }

            // Only a direct reverse flow from target to source is detected here; longer cycles are
            // not checked.
            if (targetActivity.OutputControlFlows.Any(oControlFlow => oControlFlow.TargetActivity == sourceActivity))
            {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_RecursiveControlFlow|" +
                        targetActivity.Name + "|" + sourceActivity.Name);
            }

            // A flow between an activity and one of its own ancestors is rejected in either
            // direction by this check and the next.
            if (sourceActivity.IsChildOf(targetActivity))
            {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_TargetIsParentOfSource|" +
                        sourceActivity.Name + "|" + targetActivity.Name);
            }

            if (targetActivity.IsChildOf(sourceActivity))
            {
                throw new Exception("_MESSAGE_|ActivityComponent_Exceptions_SourceIsParentOfTarget|" +
                        sourceActivity.Name + "|" + targetActivity.Name);
            }

            var controlFlow = new ControlFlow();
            InitControlFlow(controlFlow, sourceActivity, targetActivity);
            return controlFlow;
        }

        private void InitControlFlow(ControlFlow controlFlow, Activity sourceActivity, Activity targetActivity)
        {
            controlFlow.Name = string.Empty;
            // Needs the RiaSession constructor, because the stereotype is looked up through the
            // session.
            controlFlow.StereoType = RiaSession.GetGlobalStereoTypeByType(typeof(ControlFlow));
            controlFlow.SourceActivity = sourceActivity;
            controlFlow.TargetActivity = targetActivity;

            // Every new flow starts as finish-to-start, with its delay measured in days.
            controlFlow.RelationshipType = ControlFlowRelationshipType.FinishToStart;
            controlFlow.DelayDurationUnit = TimeUnit.Day;
        }
    }
}
