/*
 * Maps ScaledCostViewSettings entities, which hold a cost view's time interval, time scale unit
 * and view identifier, to and from ScaledCostSettingsViewData through overrides that the base view
 * data service calls. Reading copies these four values and resolves the owning project user to an
 * entity id. Writing clears the name, gives the entity the global stereotype for its type if it
 * has none yet, copies the values back and saves through the session. Creating settings binds them
 * either to a project user or, through their wrapped instance, to an element parent.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ScaledCostSettingsViewDataService : EntityViewDataServiceBase<ScaledCostSettingsViewData, ScaledCostViewSettings>
    {
        #region Overrides of EntityViewDataServiceBase<ScaledCostSettingsViewData,ScaledCostViewSettings>

        /// <summary>
        /// This flag is fixed to true for these settings, and the base class reads it when it
        /// handles version conflicts.
        /// </summary>
        protected override bool IgnoreVersionConflicts
        {
            get { return true; }
        }

        protected override void CopyFromEntity(RiaSession session, ScaledCostSettingsViewData resultViewData, object parentEntity,
            ScaledCostViewSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no entity, only the owner id from the parent is set.
            if (sourceEntity != null)
            {
                resultViewData.IntervalStartDate = sourceEntity.IntervalStartDate;
                resultViewData.IntervalEndDate = sourceEntity.IntervalEndDate;
                resultViewData.TimeScaleUnit = sourceEntity.TimeScaleUnit;
                resultViewData.ViewUuid = sourceEntity.ViewUuid;
                if (sourceEntity.ProjectUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ScaledCostViewSettings targetEntity, ScaledCostSettingsViewData sourceViewData)
        {
            // The name is reset to empty on every save, overwriting any name the entity had.
            targetEntity.Name = string.Empty;
            // The stereotype is set only once: the first save assigns the global stereotype for
            // this type, and later saves keep the existing one.
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(ScaledCostViewSettings));
            }
            targetEntity.IntervalStartDate = sourceViewData.IntervalStartDate;
            targetEntity.IntervalEndDate = sourceViewData.IntervalEndDate;
            targetEntity.TimeScaleUnit = sourceViewData.TimeScaleUnit;
            targetEntity.ViewUuid = sourceViewData.ViewUuid;
            session.SaveOrUpdate(targetEntity);
        }

        protected override ScaledCostViewSettings CreateEntity(RiaSession session, object parentEntity)
        {
            ScaledCostViewSettings newEntity = null;
            // A ProjectUser parent is tested before IElement, so user-owned settings take the
            // ProjectUser link. A null parentEntity throws at GetType() further down.
            if (parentEntity is ProjectUser)
            {
                var projectUser = (ProjectUser) parentEntity;
                // The settings object is built with the session.
                newEntity = new ScaledCostViewSettings(session);
                newEntity.ProjectUser = projectUser;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement) parentEntity;
                newEntity = new ScaledCostViewSettings(session);
                // For an element parent, the link is set on the wrapped Instance instead of on the
                // settings object.
                newEntity.Instance.Parent = element;
            }
            else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwraps wrapper parents recursively, and any other type yields null.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }
            return newEntity;
        }
        #endregion
    }
}
