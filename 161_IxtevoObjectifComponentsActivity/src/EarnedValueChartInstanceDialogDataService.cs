/*
 * Maps an earned value chart instance between its entity and the view data used by its dialog, and
 * creates new instances under a package or an element. When reading, the code finds the owning
 * package from the chart or from a package parent, and then finds that package's project. For a
 * new chart whose project has exactly one root activity, that activity is preselected as the
 * context. The context activity gets its revisions view queried one level shallower, whether it is
 * the chart's own or the preselected one. When writing, a missing stereotype is filled from the
 * project, the plain fields are copied, and the context activity reference is reconciled before
 * the chart is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CE = Ixtevo.Objectif.Components.EntityComponent.Entities;
using CEER = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using CEEE = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class EarnedValueChartInstanceDialogDataService : EntityViewDataServiceBase<EarnedValueChartInstanceDialogData, EarnedValueChartInstance>
    {
        /// <summary>
        /// Copies the given source entity values to the given result view data
        /// </summary>
        /// <param name="session">As session.</param>
        /// <param name="resultViewData">As result view data.</param>
        /// <param name="parentEntity">As parent entity.</param>
        /// <param name="sourceEntity">As source entity.</param>
        protected override void CopyFromEntity(RiaSession session, EarnedValueChartInstanceDialogData resultViewData, Object parentEntity, EarnedValueChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth for the nested revisions query, clamped at zero: depth 3 gives 2, and depth 0
            // or a negative depth gives 0.
            int childDepth = Math.Max(0, depth - 1);
            var contextActivity = null as Activity;


            // The package comes from the chart when one exists, otherwise from a package parent
            // when creating. Here it is used only to reach the project.
            IPackage package = null;
            if (sourceEntity != null)
                package = sourceEntity.Package;
            else if (parentEntity is IPackage)
                package = (IPackage)parentEntity;

            Project project = null;
            if (package != null)
                project = package.GetProject();

            if (sourceEntity != null)
                contextActivity = sourceEntity.ContextActivity;
            // Applies only to a new chart with no source entity. If the project has exactly one
            // root activity, that activity becomes the default context and its id and name go into
            // the view data. With zero or several root activities nothing is preselected.
            if (sourceEntity == null && project != null &&
                project.RootActivities.Count() == 1)
            {
                contextActivity = project.RootActivities.FirstOrDefault();
                resultViewData.ContextActivityId = EntityService.GetEntityId(session, contextActivity);
                resultViewData.ContextActivityName = contextActivity.Name;
            }

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only for a read at depth 1, using the chart's
                // own id.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }
                resultViewData.PlanningRevisionPointId = sourceEntity.PlanningRevisionPoint;

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.EarnedValueCalculationMode = sourceEntity.EarnedValueCalculationMode;
                // When the chart has no context activity, the context id and name are not written
                // by this method.
                if (sourceEntity.ContextActivity != null)
                {
                    resultViewData.ContextActivityId = EntityService.GetEntityId(session, sourceEntity.ContextActivity);
                    resultViewData.ContextActivityName = sourceEntity.ContextActivity.Name;
                }

                // The owner is the chart's package. For a new chart the parent entity's id is used
                // instead.
                if (sourceEntity.Package != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

            // This covers both the chart's own context activity and the one preselected for a new
            // chart.
            if (contextActivity != null)
                resultViewData.ContextActivityRevisionsView = ViewDataServiceFactory.QueryViewData<ActivityRevisionsViewData>(
                    session, contextActivity, childDepth, filter);
        }

        /// <summary>
        /// Copies the given source view data values to the given target entity.
        /// </summary>
        /// <param name="session">As session.</param>
        /// <param name="targetEntity">As target entity.</param>
        /// <param name="sourceViewData">As source view data.</param>
        protected override void CopyToEntity(RiaSession session, EarnedValueChartInstance targetEntity, EarnedValueChartInstanceDialogData sourceViewData)
        {
            // A missing stereotype is looked up by this chart type in the package's project. A
            // chart without a package keeps a null stereotype.
            if (targetEntity.StereoType == null)
            {
                var package = targetEntity.Package;
                if (package != null)
                    targetEntity.StereoType = package.GetProject().GetStereoTypeByType(
                        session, typeof(EarnedValueChartInstance));
            }

            targetEntity.PlanningRevisionPoint = sourceViewData.PlanningRevisionPointId;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.EarnedValueCalculationMode = sourceViewData.EarnedValueCalculationMode;

            // This is the current context id, or null when the chart has none. It is compared with
            // the incoming id to choose between clearing, replacing, renaming or throwing.
            EntityId targetContextActivityEntityId = targetEntity.ContextActivity == null ? null : EntityService.GetEntityId(session, targetEntity.ContextActivity);
            // A null incoming id clears the context activity.
            if (sourceViewData.ContextActivityId == null)
            {
                targetEntity.ContextActivity = null;
            }
            else if (!sourceViewData.ContextActivityId.EqualsIgnoreVersion(targetContextActivityEntityId))
            {
                // The ids differ even when version is ignored, so the other activity is loaded by
                // id and assigned.
                targetEntity.ContextActivity = EntityService.QueryEntity<Activity>(session, sourceViewData.ContextActivityId);
            }
            else if (targetContextActivityEntityId == sourceViewData.ContextActivityId)
            {
                // This branch is reached only when the ids match ignoring version and also compare
                // equal with ==. The dialog's name is then written onto the activity, which is
                // saved on its own before the chart. A match that ignores version but fails ==
                // falls through to a MultiUserException of kind EntityDeleted.
                targetEntity.ContextActivity.Name = sourceViewData.ContextActivityName;

                session.SaveOrUpdate(targetEntity.ContextActivity);
            }
            else
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);

            // The chart is saved on every path that does not throw, including when the context is
            // cleared.
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Creates a new EarnedValueChartInstance.
        /// </summary>
        /// <param name="session">As session.</param>
        /// <param name="parentEntity">As parent entity.</param>
        protected override EarnedValueChartInstance CreateEntity(RiaSession session, Object parentEntity)
        {
            EarnedValueChartInstance result = null;

            // Parent types are tested in order. A package parent sets Package, an element parent
            // sets the instance's Parent, and a domain entity wrapper is unwrapped and retried
            // recursively. Any other parent yields null.
            if (parentEntity is IPackage)
            {
                IPackage owner = (IPackage)parentEntity;
                result = new EarnedValueChartInstance(session);
                result.Package = owner;
            }
            else if (parentEntity is IElement)
            {
                IElement owner = (IElement)parentEntity;
                result = new EarnedValueChartInstance(session);
                result.Instance.Parent = owner;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());

            return result;
        }
    }
}
