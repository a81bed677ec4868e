/*
 * Transfers a backlog form's CreateCommandLocalizations, name, default flag and execution kind
 * between the Form entity and its view data in both directions, and creates forms under a package
 * or element. The owner id is read from the form's Owner, or from the parent entity when no form
 * exists, and it is not written back to the entity.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class RequirementsBacklogAvailableFormViewDataService : EntityViewDataServiceBase<RequirementsBacklogAvailableFormViewData, Form>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementsBacklogAvailableFormViewData resultViewData, object parentEntity, Form sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.CreateCommandLocalizations = sourceEntity.CreateCommandLocalizations;
                resultViewData.Name = sourceEntity.Name;
                resultViewData.IsDefault = sourceEntity.IsDefault;
                resultViewData.FormExecutionKind = sourceEntity.FormExecutionKind;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Form targetEntity, RequirementsBacklogAvailableFormViewData sourceViewData)
        {
            // The same four fields read in CopyFromEntity are written back before saving.
            // OwnerEntityId is ignored, so the form's owner is not changed here.
            targetEntity.CreateCommandLocalizations = sourceViewData.CreateCommandLocalizations;
            targetEntity.Name = sourceViewData.Name;
            targetEntity.IsDefault = sourceViewData.IsDefault;
            targetEntity.FormExecutionKind = sourceViewData.FormExecutionKind;
            session.SaveOrUpdate(targetEntity);
        }

        protected override Form CreateEntity(RiaSession session, object parentEntity)
        {
            Form result = null;
            // The package is tested before the element, so a parent implementing both gets Package
            // set instead of having the form added to its owned elements.
            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                result = new Form();
                result.Package = package;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                result = new Form();
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
