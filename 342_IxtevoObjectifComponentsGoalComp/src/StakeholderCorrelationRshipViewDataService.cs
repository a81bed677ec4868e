/*
 * Maps stakeholder correlation relationships, which join one stakeholder to another, between their
 * entities or revisions and view data. Reading copies the name, a role taken from the entity's
 * properties, the stereotype and the two stakeholder ids, and sets the owning stakeholder. Writing
 * resolves those ids back to entities, defaults the stereotype and saves, unless the view data is
 * query-only. CreateEntity attaches a new relationship to a stakeholder, an element or the
 * instance behind a wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class StakeholderCorrelationRshipViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderCorrelationRshipViewData, StakeholderCorrelationRship, StakeholderCorrelationRshipRevision>
    {
        /// <summary>
        /// When sourceEntity is null, only the owner is set, from parentEntity if one is given;
        /// otherwise every field below comes from the live relationship.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, StakeholderCorrelationRshipViewData resultViewData, object parentEntity, StakeholderCorrelationRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Role = GetRoleName(sourceEntity);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.CorrelationFromStakeholder != null)
                {
                    resultViewData.CorrelationFromStakeholderId = EntityService.GetEntityId(session, sourceEntity.CorrelationFromStakeholder);
                }

                if (sourceEntity.CorrelationToStakeholder != null)
                {
                    resultViewData.CorrelationToStakeholderId = EntityService.GetEntityId(session, sourceEntity.CorrelationToStakeholder);
                }

                // The owner is the stakeholder the relationship hangs under; when that is unset,
                // OwnerEntityId is left as is.
                if (sourceEntity.ParentCorrelationFromStakeholder != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentCorrelationFromStakeholder);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Returns the name of the enum value held by the first property whose type is named Role.
        /// For example, a Role property holding a value named X gives X. A missing property, or one
        /// with no enum value, gives an empty string rather than null.
        /// </summary>
        private static string GetRoleName(StakeholderCorrelationRship sourceEntity)
        {
            var result = string.Empty;
            var roleProperty = sourceEntity.AllProperties.FirstOrDefault(cur => cur.PropertyType.Name == "Role");
            if (roleProperty != null && roleProperty.ValueAsEnumValue != null)
            {
                result = roleProperty.ValueAsEnumValue.Name;
            }

            return result;
        }

        /// <summary>
        /// The revision mapping skips the role and the owner id, and a null revision leaves
        /// resultViewData untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, StakeholderCorrelationRshipViewData resultViewData, object parentEntity, StakeholderCorrelationRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.CorrelationFromStakeholder != null)
                {
                    resultViewData.CorrelationFromStakeholderId = EntityService.GetEntityId(session, sourceEntity.CorrelationFromStakeholder);
                }

                if (sourceEntity.CorrelationToStakeholder != null)
                {
                    resultViewData.CorrelationToStakeholderId = EntityService.GetEntityId(session, sourceEntity.CorrelationToStakeholder);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, StakeholderCorrelationRship targetEntity, StakeholderCorrelationRshipViewData sourceViewData)
        {
            // Query-only view data is never written back: the entity is neither changed nor saved,
            // and the stereotype default below is not applied either.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // The default stereotype id is stored back into sourceViewData before the lookup
            // further down, which then resolves it.
            if (sourceViewData.StereoTypeId == null)
            {
                var stereotype = session.GetGlobalStereoTypeByName("StakeholderCorrelationRship");
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, stereotype);
            }

            targetEntity.Instance.Name = sourceViewData.Name;
            // Both stakeholder ids are resolved as Stakeholder entities; the owning stakeholder
            // set by CreateEntity is not touched here.
            targetEntity.CorrelationFromStakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.CorrelationFromStakeholderId);
            targetEntity.CorrelationToStakeholder = EntityService.QueryEntity<Stakeholder>(session, sourceViewData.CorrelationToStakeholderId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A stakeholder parent becomes the owning stakeholder and an element parent becomes the
        /// instance parent; any other wrapper is unwrapped to its instance and passed back to this
        /// method. Any other parent yields null.
        /// </summary>
        protected override StakeholderCorrelationRship CreateEntity(RiaSession session, object parentEntity)
        {
            StakeholderCorrelationRship result = null;
            if (parentEntity is Stakeholder parentStakeholder)
            {
                result = new StakeholderCorrelationRship(session)
                {
                    ParentCorrelationFromStakeholder = parentStakeholder
                };
            }
            else if (parentEntity is IElement element)
            {
                result = new StakeholderCorrelationRship(session)
                {
                    Instance =
                    {
                        Parent = element
                    }
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return result;
        }
    }
}
