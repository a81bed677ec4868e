/*
 * Maps model elements shown on block diagrams to and from their view data. CopyFromEntity fills in
 * the name, the stereotype and the owner id for display. CopyToEntity writes the edited name and
 * stereotype back and saves the element. CreateEntity makes a new element under a given parent.
 * The owner id links each view data item to the entity that contains it.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
  public class BlockDiagramElementViewDataService : EntityViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramElementViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>
  {
    /// <summary>
    /// With a source entity, the owner id comes from the entity's own Owner; with none, the parent
    /// passed in supplies the owner id instead.
    /// </summary>
    protected override void CopyFromEntity(RiaSession session, BlockDiagramElementViewData resultViewData, Object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.IElement sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
    {
      if(sourceEntity != null)
      {
        resultViewData.Name = sourceEntity.Name;

        // StereoType is optional, so both stereotype fields stay unset when it is null.
        if(sourceEntity.StereoType  != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
          resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
        }

        if(sourceEntity.Owner  != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
          return;
        }

      }
      else if(parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IElement targetEntity, BlockDiagramElementViewData sourceViewData)
    {
      targetEntity.Name = sourceViewData.Name;

      // The stereotype is replaced on every save by the lookup of StereoTypeId, so the view data's
      // id decides the result.
      targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

      session.SaveOrUpdate(targetEntity);
    }

    protected override Ixtevo.Objectif.Components.EntityComponent.Entities.IElement CreateEntity(RiaSession session, Object parentEntity)
    {
      Ixtevo.Objectif.Components.EntityComponent.Entities.IElement resultEntity = null;

     // An element parent receives the new element through AddItemToOwnedElements, so ownership is
     // set when the element is created.
     if(parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
      {
        Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parentModelElement = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
        resultEntity = new Ixtevo.Objectif.Components.EntityComponent.Entities.IElement();
         parentModelElement.AddItemToOwnedElements(resultEntity);
        return resultEntity;
      }

      // A wrapper parent is unwrapped with GetInstance and the method retries on the inner object;
      // if no test matches, the result stays null. A null parent fails the is test above and
      // reaches GetType here.
      if(typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return(resultEntity);
   }

  }
}
