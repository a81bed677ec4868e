/*
 * Converts flow port parts, both current entities and stored revisions, into diagram node view
 * data and writes edits back. Reading copies the part's stereotype and, when a flow port is
 * attached, that port's direction flags, name, stereotype and type; live entities also get an
 * owner id, and revisions do not. Writing applies the part's stereotype and then detaches, swaps
 * or edits the attached port, depending on how the incoming port id compares with the current one.
 * The changed entities are saved innermost first. CreateEntity builds a new part and binds it to
 * whichever owner kind the parent matches.
 */
using System;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
  public class FlowPortPartNodeFlowPortPartViewDataService : EntityAndRevisionViewDataServiceBase<Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.FlowPortPartNodeFlowPortPartViewData, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPart, Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.FlowPortPartRevision>
  {
    protected override void CopyFromEntity(RiaSession session, FlowPortPartNodeFlowPortPartViewData resultViewData, Object parentEntity, FlowPortPart sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
    {
      if(sourceEntity != null)
      {
        if(sourceEntity.Instance.StereoType  != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }

        // The In, IsAtomic, IsConjugated and Out flags and the port name are copied only when a
        // port exists, so for a part without a port they keep the view data's existing values.
        if(sourceEntity.FlowPort  != null)
        {
          resultViewData.FlowPortId = EntityService.GetEntityId(session, sourceEntity.FlowPort);
          resultViewData.In = sourceEntity.FlowPort.In;
          resultViewData.IsAtomic = sourceEntity.FlowPort.IsAtomic;
          resultViewData.IsConjugated = sourceEntity.FlowPort.IsConjugated;
          resultViewData.Out = sourceEntity.FlowPort.Out;
          resultViewData.FlowPortName = sourceEntity.FlowPort.Instance.Name;

          if(sourceEntity.FlowPort.Instance.StereoType  != null)
          {
            resultViewData.FlowPortStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FlowPort.Instance.StereoType);
            resultViewData.FlowPortStereoTypeName = sourceEntity.FlowPort.Instance.StereoType.Name;
          }

          if(sourceEntity.FlowPort.Type  != null)
          {
            resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.FlowPort.Type);
            resultViewData.TypeName = sourceEntity.FlowPort.Type.Name;
          }

        }

        // Owner resolution tries BlockAggregation before ReferenceProperty and stops at the first
        // one that is set; if neither is set, OwnerEntityId is not assigned.
        if(sourceEntity.BlockAggregation  != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockAggregation);
          return;
        }

        if(sourceEntity.ReferenceProperty  != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ReferenceProperty);
          return;
        }

      }
      else if(parentEntity != null)
      {
        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
      }
    }

    protected override void CopyToEntity(RiaSession session, FlowPortPart targetEntity, FlowPortPartNodeFlowPortPartViewData sourceViewData)
    {
      // Query-only view data leaves the entity untouched and nothing is saved.
      if (sourceViewData.IsQueryOnly == true) return;

      if(sourceViewData.FlowPortName == null) sourceViewData.FlowPortName = "";
      // A missing stereotype id is filled in with the global FlowPortPart stereotype and written
      // back onto the view data, so the lookup below uses that default.
      if (sourceViewData.StereoTypeId == null) sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("FlowPortPart"));
      // The part's own name is always cleared; the name carried by the view data is applied to the
      // flow port further down.
      targetEntity.Name = "";

      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      // tempId holds the id of the port that is currently attached, or null when no port is
      // attached.
      EntityId tempId=null;if(targetEntity.FlowPort == null) { tempId = null; } else { tempId = EntityService.GetEntityId(session, targetEntity.FlowPort); };
      // Three cases follow. A null FlowPortId detaches the port. An id for the same port, ignoring
      // version, edits it in place. Any other id swaps in the port that id names. For example, if
      // the current port is P and the view sends Q, FlowPort becomes Q and the view's In, Out and
      // name are not applied.
      if(sourceViewData.FlowPortId == null) 
      {
        targetEntity.FlowPort = null;
      }
      else
      {
        if (sourceViewData.FlowPortId.EqualsIgnoreVersion(tempId)) 
        {

          // A match that ignores version is not enough to edit. The == comparison must also hold;
          // otherwise a MultiUserException of kind EntityVersionConflict stops the write before
          // any port field changes.
          if(tempId == sourceViewData.FlowPortId)
          {
            targetEntity.FlowPort.In = sourceViewData.In;
            targetEntity.FlowPort.IsAtomic = sourceViewData.IsAtomic;
            targetEntity.FlowPort.IsConjugated = sourceViewData.IsConjugated;
            targetEntity.FlowPort.Out = sourceViewData.Out;
            targetEntity.FlowPort.Instance.Name = sourceViewData.FlowPortName;
            targetEntity.FlowPort.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.FlowPortStereoTypeId);
            // The port's Type follows the same detach, edit or swap pattern one level down, with
            // temp2 holding the id of the type currently attached.
            EntityId temp2=null;if(targetEntity.FlowPort.Type == null) { temp2 = null; } else { temp2 = EntityService.GetEntityId(session, targetEntity.FlowPort.Type); };
            if(sourceViewData.TypeId == null) 
            {
              targetEntity.FlowPort.Type = null;
            }
            else
            {
              if (sourceViewData.TypeId.EqualsIgnoreVersion(temp2)) 
              {
                if(temp2 == sourceViewData.TypeId)
                {
                  // Only the type's name is edited, and the type is saved before the port, which
                  // in turn is saved before the part.
                  targetEntity.FlowPort.Type.Name = sourceViewData.TypeName;
                  session.SaveOrUpdate(targetEntity.FlowPort.Type);
                }
                else
                {
                  throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
                }
            }
              else
              {
                targetEntity.FlowPort.Type = EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>(session, sourceViewData.TypeId);
              }
            }
            session.SaveOrUpdate(targetEntity.FlowPort);
          }
          else
          {
            throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
          }
        }
        else
        {
          // Swapping to another port only rebinds the reference; the view data's port fields are
          // not copied onto the new port.
          targetEntity.FlowPort = EntityService.QueryEntity<FlowPort>(session, sourceViewData.FlowPortId);
        }
      }
      session.SaveOrUpdate(targetEntity);
    }

    protected override FlowPortPart CreateEntity(RiaSession session, Object parentEntity)
    {
      FlowPortPart resultEntity = null;

      // Parent kinds are tested in the order BlockAggregation, ReferenceProperty, then the general
      // element type. The first match sets the matching owner reference on a new part, a wrapper
      // is unwrapped and retried, and any other parent yields null.
      if(parentEntity is BlockAggregation)
      {
        BlockAggregation parentModelElement = (BlockAggregation)parentEntity;
        resultEntity = new FlowPortPart(session);
        resultEntity.BlockAggregation = parentModelElement;
        return resultEntity;
      }

      if(parentEntity is ReferenceProperty)
      {
        ReferenceProperty parentModelElement = (ReferenceProperty)parentEntity;
        resultEntity = new FlowPortPart(session);
        resultEntity.ReferenceProperty = parentModelElement;
        return resultEntity;
      }

      if(parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
      {
        Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parentModelElement = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
        resultEntity = new FlowPortPart(session);
         resultEntity.Instance.Parent = parentModelElement;
        return resultEntity;
      }

      if(typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return(resultEntity);
   }

    /// <summary>
    /// The revision reader mirrors CopyFromEntity for stereotype and port data but never sets
    /// OwnerEntityId and ignores parentEntity; a null revision leaves the view data unchanged.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, FlowPortPartNodeFlowPortPartViewData resultViewData, Object parentEntity, FlowPortPartRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
    {
      if(sourceEntity != null)
      {
        if(sourceEntity.Instance.StereoType  != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }

        if(sourceEntity.FlowPort  != null)
        {
          resultViewData.FlowPortId = EntityService.GetEntityId(session, sourceEntity.FlowPort);
          resultViewData.In = sourceEntity.FlowPort.In;
          resultViewData.IsAtomic = sourceEntity.FlowPort.IsAtomic;
          resultViewData.IsConjugated = sourceEntity.FlowPort.IsConjugated;
          resultViewData.Out = sourceEntity.FlowPort.Out;
          resultViewData.FlowPortName = sourceEntity.FlowPort.Instance.Name;

          if(sourceEntity.FlowPort.Instance.StereoType  != null)
          {
            resultViewData.FlowPortStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FlowPort.Instance.StereoType);
            resultViewData.FlowPortStereoTypeName = sourceEntity.FlowPort.Instance.StereoType.Name;
          }

          if(sourceEntity.FlowPort.Type  != null)
          {
            resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.FlowPort.Type);
            resultViewData.TypeName = sourceEntity.FlowPort.Type.Name;
          }

        }

      }
    }

  }
}
