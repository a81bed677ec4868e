/*
 * Maps a cognitive services settings entity to the dialog data for quality assessment output
 * settings, and back. The dialog carries one flag, AutomaticallyOpenQualityAssessmentOutput, which
 * CopyFromEntity reads and CopyToEntity writes and saves. The owner id comes from the settings'
 * database user or, when there are no settings, from the parent. CreateEntity builds new settings
 * bound to a database user, to a parent element, or to whatever a wrapper holds.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class QualityAssessmentOutputSettingsDialogDataService : EntityViewDataServiceBase<CognitiveServicesViewDatas.QualityAssessmentOutputSettingsDialogData, CognitiveServicesSettings>
    {
        protected override void CopyFromEntity(RiaSession session, CognitiveServicesViewDatas.QualityAssessmentOutputSettingsDialogData resultViewData, object parentEntity, CognitiveServicesSettings sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.AutomaticallyOpenQualityAssessmentOutput = sourceEntity.AutomaticallyOpenQualityAssessmentOutput;

                // A settings object without a database user leaves OwnerEntityId unset.
                if (sourceEntity.DatabaseUser != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.DatabaseUser);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, CognitiveServicesSettings targetEntity, CognitiveServicesViewDatas.QualityAssessmentOutputSettingsDialogData sourceViewData)
        {
            // Only the flag is written back; the owner link is not changed here.
            targetEntity.AutomaticallyOpenQualityAssessmentOutput = sourceViewData.AutomaticallyOpenQualityAssessmentOutput;

            session.SaveOrUpdate(targetEntity);
        }

        protected override CognitiveServicesSettings CreateEntity(RiaSession session, object parentEntity)
        {
            CognitiveServicesSettings resultEntity = null;

            // DatabaseUser is tested before IElement, so a parent matching both is linked through
            // DatabaseUser rather than through Instance.Parent.
            if (parentEntity is DatabaseUser)
            {
                DatabaseUser parentDatabaseUser = (DatabaseUser)parentEntity;
                resultEntity = new CognitiveServicesSettings(session);
                resultEntity.DatabaseUser = parentDatabaseUser;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                resultEntity = new CognitiveServicesSettings(session);
                // For a parent element, the new settings are tied to it through the Parent of
                // their Instance instead of through a database user.
                resultEntity.Instance.Parent = parentElement;
            }
            else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the method retried on its instance, and other parent
                // types give null. parentEntity must not be null, since this test calls GetType on
                // it.
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return resultEntity;
        }
    }
}
