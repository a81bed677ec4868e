/*
 * Maps CognitiveServicesSettings entities to and from their view data and creates new ones.
 * CopyFromEntity reads the single quality-assessment flag and an owner id. CopyToEntity writes
 * that flag back and saves the entity. CreateEntity builds a new settings object linked to its
 * parent, unwrapping IDomainEntityWrapper parents and calling itself again.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{

    #region Generated Code for domain entity CognitiveServicesSettings

    public class CognitiveServicesSettingsViewDataService : EntityViewDataServiceBase<CognitiveServicesSettingsViewData, CognitiveServicesSettings>
    {
        #region Generated Code 
        protected override void CopyFromEntity(RiaSession session, CognitiveServicesSettingsViewData resultViewData, object parentEntity, CognitiveServicesSettings sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no source entity, the owner id comes from parentEntity instead. If both are
            // null, the view data is left unchanged.
            if (sourceEntity != null)
            {
                resultViewData.AutomaticallyOpenQualityAssessmentOutput = sourceEntity.AutomaticallyOpenQualityAssessmentOutput;

                if (sourceEntity.DatabaseUser != null)
                {
                    // The owner is the linked DatabaseUser. Without one, OwnerEntityId keeps
                    // whatever value the view data already had.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, CognitiveServicesSettings targetEntity, CognitiveServicesSettingsViewData sourceViewData)
        {
            targetEntity.AutomaticallyOpenQualityAssessmentOutput = sourceViewData.AutomaticallyOpenQualityAssessmentOutput;

            // Only the flag is written before saving; the DatabaseUser link is never changed here.
            session.SaveOrUpdate(targetEntity);
        }


        protected override CognitiveServicesSettings CreateEntity(RiaSession session, object parentEntity)
        {
            CognitiveServicesSettings newEntity = null;
            // A DatabaseUser parent is set as the owning user. An IElement parent becomes the
            // parent of the new object's Instance. Any other parent that is not a wrapper gets
            // null.
            if (parentEntity is DatabaseUser)
            {
                var parent = parentEntity as DatabaseUser;
                newEntity = new CognitiveServicesSettings(session);
                newEntity.DatabaseUser = parent;
            }
            else if (parentEntity is IElement)
            {
                var parent = parentEntity as IElement;
                newEntity = new CognitiveServicesSettings(session);
                newEntity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper's inner instance is passed back in, so a wrapped DatabaseUser takes
                // the first branch.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
        #endregion
    }
    #endregion
}
