/*
 * Maps one kind of diagram node, a node that refers to an internal block diagram, between its
 * stored form and the view data sent to the client, for both live entities and revisions.
 * CopyFromEntity and CopyFromEntityRevision read the node's layout, stereotype and nested diagram
 * views, and the live version also finds the owning diagram. CopyToEntity writes layout and
 * stereotype back and saves. CreateEntity attaches a new node to whichever parent kind it is
 * given. LoadExtendingEntities lists these nodes for nine host diagram windows through their
 * "AdditionalNodes" extension point. The depth value drops by one at each nested level, and
 * grandchild counts are fetched only at depth 1.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;

//--generated class begin--
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
  /// <summary>
  /// Fills the base class's entity and revision hooks for RequirementInternalBlockDiagramNode,
  /// pairing it with RequirementInternalBlockDiagramNodeViewData and
  /// RequirementInternalBlockDiagramNodeRevision.
  /// </summary>
  public class RequirementInternalBlockDiagramNodeViewDataService :  EntityAndRevisionViewDataServiceBase<RequirementInternalBlockDiagramNodeViewData, RequirementInternalBlockDiagramNode, RequirementInternalBlockDiagramNodeRevision>  
  {
      /// <summary>
      /// Has two paths. When sourceEntity is set, it copies that node's stored values, builds the
      /// nested diagram views and picks an owner id. When sourceEntity is null, it only sets the
      /// owner from parentEntity and initialises empty nested views from that parent.
      /// </summary>
      protected override void CopyFromEntity(RiaSession session, RequirementInternalBlockDiagramNodeViewData resultViewData, object parentEntity, RequirementInternalBlockDiagramNode sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter) 
      {
		
        // This is the depth handed to nested view data, clamped so it never goes negative. For
        // example, depth 3 gives 2, depth 1 gives 0 and depth 0 also gives 0.
        var newDepth = System.Math.Max(0, depth - 1);
        
        // Both locals hold the same parentEntity reference. They are read only in the null-source
        // branch, one for each nested InitViewData call.
        object typedParentEntity = parentEntity;
        object untypedParentEntity = parentEntity;
        // The custom colour is taken from the referenced diagram's Instance before the main
        // branch. It is set only when both the node and its InternalBlockDiagram exist, and
        // otherwise it is left as it was.
        if (sourceEntity != null && sourceEntity.InternalBlockDiagram != null)
        {
            resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.InternalBlockDiagram.Instance, session);
        }
        
        
          
        
            
        
        if (sourceEntity != null)
        {
          // Stays null unless depth is exactly 1. The same value is then passed to both nested
          // QueryViewData calls below.
          GrandChildCounts grandChildCounts = null;
        
          // Grandchild counts are queried by the node's own entity id, and only at depth 1, which
          // is the level whose nested views receive newDepth 0.
          if (depth == 1)
          {
              var entityId = EntityService.GetEntityId(session, sourceEntity);
              grandChildCounts = GetGrandChildCounts(session, entityId);
          }
        
        
            
          // The same seven layout values (z-order, expanded state, compartment heights string,
          // width, X, Y, height) are written back by CopyToEntity and read again by
          // CopyFromEntityRevision. A new layout field has to be added in all three places.
          resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
          resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
          resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
          resultViewData.Width = sourceEntity.Instance.Width;
          resultViewData.X = sourceEntity.Instance.X;
          resultViewData.Y = sourceEntity.Instance.Y;
          resultViewData.Height = sourceEntity.Instance.Height;
        
        
            
          // Without a stereotype on the Instance, StereoTypeId and StereoTypeName keep whatever
          // values resultViewData already had.
          if (sourceEntity.Instance.StereoType != null)
          {
            // The stereotype id comes from EntityService, so the client gets an id rather than the
            // stereotype object itself.
            resultViewData.StereoTypeId = EntityService.GetEntityId(session,sourceEntity.Instance.StereoType);
            resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
          }
        
            
        
        
        
          
          // Both nested views are built from the same InternalBlockDiagram with the same depth,
          // filter and counts. Only the requested view data type differs.
          if (sourceEntity.InternalBlockDiagram!=null)
          {
            resultViewData.InternalBlockDiagram = ViewDataServiceFactory.QueryViewData<RequirementInternalBlockDiagramNodeInternalBlockDiagramViewData>(session, sourceEntity.InternalBlockDiagram, newDepth, filter, grandChildCounts);
          }
          
        
          
          if (sourceEntity.InternalBlockDiagram!=null)
          {
            // This is the lighter of the two views of the same diagram. It is filled only when the
            // node refers to a diagram, and otherwise stays unset.
            resultViewData.InternalBlockDiagramSimpleView = ViewDataServiceFactory.QueryViewData<InternalBlockDiagramSimpleViewData>(session, sourceEntity.InternalBlockDiagram, newDepth, filter, grandChildCounts);
          }
          
        
        
        
        
          // The owner id is taken from the first non-null parent link in a fixed order:
          // requirements diagram, then activity, block, class, goal, internal block, package,
          // system context and use case diagram. Each match returns at once, so a later link never
          // overwrites an earlier one. If no link is set, OwnerEntityId is left unchanged.
          if (sourceEntity.RequirementsDiagram != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
            return;
          }
        
        
          // This is reached only when no RequirementsDiagram link exists. The activity diagram is
          // the second owner candidate.
          if (sourceEntity.ParentActivityDiagram != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentActivityDiagram);
            return;
          }
        
        
          // A block diagram parent is checked third, after the requirements and activity diagram
          // links.
          if (sourceEntity.ParentBlockDiagram != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockDiagram);
            return;
          }
        
        
          if (sourceEntity.ParentClassDiagram != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentClassDiagram);
            return;
          }
        
        
          if (sourceEntity.ParentGoalDiagram != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentGoalDiagram);
            return;
          }
        
        
          // An internal block diagram parent is different from the InternalBlockDiagram the node
          // refers to. This link is the diagram the node is drawn on, and it is checked sixth.
          if (sourceEntity.ParentInternalBlockDiagram != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentInternalBlockDiagram);
            return;
          }
        
        
          if (sourceEntity.ParentPackageDiagram != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackageDiagram);
            return;
          }
        
        
          if (sourceEntity.ParentSystemContextDiagram != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSystemContextDiagram);
            return;
          }
        
        
          // The use case diagram is the last candidate. Falling past it leaves OwnerEntityId
          // unset.
          if (sourceEntity.ParentUseCaseDiagram != null)
          {
            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentUseCaseDiagram);
            return;
          }
        
        }
        else
        {
            // With no source node, the owner is simply the given parent. When the parent is also
            // null, OwnerEntityId is not set here.
            if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
          
          // InitViewData receives the parent instead of a diagram, so the nested view starts from
          // the parent's context at the reduced depth.
          resultViewData.InternalBlockDiagram = ViewDataServiceFactory.InitViewData<RequirementInternalBlockDiagramNodeInternalBlockDiagramViewData>(session, typedParentEntity, newDepth, filter);
          
          resultViewData.InternalBlockDiagramSimpleView = ViewDataServiceFactory.InitViewData<InternalBlockDiagramSimpleViewData>(session, untypedParentEntity, newDepth, filter);
          
        }
        
      }
      
      /// <summary>
      /// Before anything is read, the incoming StereoTypeId is overwritten with the id of the
      /// global stereotype named "RequirementInternalBlockDiagramNode". Any stereotype chosen by
      /// the client is therefore ignored, and both stereotype assignments below use that global
      /// one.
      /// </summary>
      protected override void CopyToEntity(RiaSession session, RequirementInternalBlockDiagramNode targetEntity, RequirementInternalBlockDiagramNodeViewData sourceViewData)
      {
      
        sourceViewData.StereoTypeId = EntityService.GetEntityId(session,session.GetGlobalStereoTypeByName("RequirementInternalBlockDiagramNode"));
        
        // The node's Name is cleared to an empty string on every write, whatever it held before.
        targetEntity.Name = string.Empty;
        
        // The stereotype is set here on the node and again on its Instance further down. Both use
        // the id fixed at the start of this method.
        targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
        
              
        // A CreationSemanticElementId links the node to an existing InternalBlockDiagram looked up
        // by that id. When it is null, the current InternalBlockDiagram link is kept.
        if (sourceViewData.CreationSemanticElementId != null)
        {
          
          targetEntity.InternalBlockDiagram = EntityService.QueryEntity<InternalBlockDiagram>(session, sourceViewData.CreationSemanticElementId);
          
        }
        
        
        
        // These are the same seven layout values that CopyFromEntity reads, copied back one to one
        // onto the Instance.
        targetEntity.Instance.ZIndex =sourceViewData.ZIndex;
        targetEntity.Instance.IsExpanded =sourceViewData.IsExpanded;
        targetEntity.Instance.RelativeCompartmentHeightsAsString =sourceViewData.RelativeCompartmentHeightsAsString;
        targetEntity.Instance.Width =sourceViewData.Width;
        targetEntity.Instance.X =sourceViewData.X;
        targetEntity.Instance.Y =sourceViewData.Y;
        targetEntity.Instance.Height =sourceViewData.Height;
        
        targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
          
        
        
        
        // The save comes last so that the stereotype, diagram link and layout values are persisted
        // together.
        session.SaveOrUpdate(targetEntity);
        
      }
      
      
      
      /// <summary>
      /// Picks how to attach a new node by testing the parent in order, and the first match wins.
      /// Types from other components are matched by their full type name string and attached
      /// through SetOwnerWrapper. BlockDiagram and InternalBlockDiagram are matched by type and set
      /// as typed parent properties. Any other IElement becomes Parent. Other wrappers are
      /// unwrapped and tried again, and anything else yields null.
      /// </summary>
      protected override RequirementInternalBlockDiagramNode CreateEntity(RiaSession session, object parentEntity)
      {
        RequirementInternalBlockDiagramNode newEntity = null;
        
        // This compares type name strings, so the check still works without a compile-time
        // reference to the requirement component's types. A subclass with a different full name
        // would not match.
        if ((parentEntity != null) && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))
        {
            // A parent matched by name is only cast to the shared AbstractDomainEntityWrapper
            // base, and SetOwnerWrapper records the owner through that base type.
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            newEntity = new RequirementInternalBlockDiagramNode(session);
            newEntity.SetOwnerWrapper(realParentEntity);
        }
        else
        
        if ((parentEntity != null) && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            newEntity = new RequirementInternalBlockDiagramNode(session);
            newEntity.SetOwnerWrapper(realParentEntity);
        }
        else
        
        if (parentEntity is BlockDiagram)
        {
            var realParentEntity = (BlockDiagram)parentEntity;
            newEntity = new RequirementInternalBlockDiagramNode(session);
            newEntity.ParentBlockDiagram = realParentEntity;
        }
        else
        
        if ((parentEntity != null) && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            newEntity = new RequirementInternalBlockDiagramNode(session);
            newEntity.SetOwnerWrapper(realParentEntity);
        }
        else
        
        if ((parentEntity != null) && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            newEntity = new RequirementInternalBlockDiagramNode(session);
            newEntity.SetOwnerWrapper(realParentEntity);
        }
        else
        
        if (parentEntity is InternalBlockDiagram)
        {
            var realParentEntity = (InternalBlockDiagram)parentEntity;
            newEntity = new RequirementInternalBlockDiagramNode(session);
            newEntity.ParentInternalBlockDiagram = realParentEntity;
        }
        else
        
        if ((parentEntity != null) && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            newEntity = new RequirementInternalBlockDiagramNode(session);
            newEntity.SetOwnerWrapper(realParentEntity);
        }
        else
        
        if ((parentEntity != null) && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            newEntity = new RequirementInternalBlockDiagramNode(session);
            newEntity.SetOwnerWrapper(realParentEntity);
        }
        else
        
        if ((parentEntity != null) && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            newEntity = new RequirementInternalBlockDiagramNode(session);
            newEntity.SetOwnerWrapper(realParentEntity);
        }
        else
        
        if (parentEntity is IElement)
        {
            var realParentEntity = (IElement)parentEntity;
            newEntity = new RequirementInternalBlockDiagramNode(session);
            newEntity.Parent = realParentEntity;
        }
        else
        
        
        if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
        {
          newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
        }
        
        // Null is returned when no case matched, so callers get no node for an unsupported parent.
        return newEntity;
      }
      
      
      /// <summary>
      /// This is a lazy iterator, and nothing runs until it is enumerated. There are eighteen
      /// independent checks, a live and a revision pair for each of nine diagram windows. Each
      /// check needs the window's view data type name, the "AdditionalNodes" extension point and
      /// the parent's exact type name. The parent type names all differ, so at most one block
      /// yields items on a given call.
      /// </summary>
      public static IEnumerable<KeyValuePair<object,System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
      {
        // The parent must be the live RequirementsDiagram wrapper, matched by full type name. Its
        // revision counterpart is handled by the next block.
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            // Asks the parent for its diagram child wrappers of this node type. GetItems applies
            // the filter under the "DiagramChildWrappers" name, and each result is paired with the
            // node view data type.
            foreach (var entity in GetItems<RequirementInternalBlockDiagramNode>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNode>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object,System.Type>(entity,  typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        // In the revision variant, the parent is cast to AbstractDomainEntityWrapperRevision and
        // revision children are requested. They are still paired with the same view data type as
        // the live nodes.
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision"))
        {
            var realParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
            foreach (var entityId in GetItems<RequirementInternalBlockDiagramNodeRevision>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object, System.Type>(entityId, typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        // Activity diagram windows follow the same pattern, first for the live diagram and then
        // for its revision.
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            foreach (var entity in GetItems<RequirementInternalBlockDiagramNode>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNode>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object,System.Type>(entity,  typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions.ActivityDiagramRevision"))
        {
            var realParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
            foreach (var entityId in GetItems<RequirementInternalBlockDiagramNodeRevision>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object, System.Type>(entityId, typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        // Class diagram windows are handled the same way, and their revision type name sits under
        // the ClassEntityWrappersRevisions namespace.
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            foreach (var entity in GetItems<RequirementInternalBlockDiagramNode>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNode>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object,System.Type>(entity,  typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision"))
        {
            var realParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
            foreach (var entityId in GetItems<RequirementInternalBlockDiagramNodeRevision>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object, System.Type>(entityId, typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        // For goal diagrams, the live type name uses the GoalEntityWrapper namespace and the
        // revision name uses GoalEntityWrapperRevisions. Both strings must match exactly.
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            foreach (var entity in GetItems<RequirementInternalBlockDiagramNode>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNode>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object,System.Type>(entity,  typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision"))
        {
            var realParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
            foreach (var entityId in GetItems<RequirementInternalBlockDiagramNodeRevision>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object, System.Type>(entityId, typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        // Package diagram windows get the same live and revision pair.
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            foreach (var entity in GetItems<RequirementInternalBlockDiagramNode>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNode>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object,System.Type>(entity,  typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappersRevisions.PackageDiagramRevision"))
        {
            var realParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
            foreach (var entityId in GetItems<RequirementInternalBlockDiagramNodeRevision>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object, System.Type>(entityId, typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        // System context diagrams share the goal component's namespaces, but they have their own
        // window data type name.
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            foreach (var entity in GetItems<RequirementInternalBlockDiagramNode>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNode>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object,System.Type>(entity,  typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision"))
        {
            var realParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
            foreach (var entityId in GetItems<RequirementInternalBlockDiagramNodeRevision>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object, System.Type>(entityId, typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        // Use case diagram windows are the last pair. A parent that matches none of the eighteen
        // checks yields an empty sequence.
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"))
        {
            var realParentEntity = (AbstractDomainEntityWrapper)parentEntity;
            foreach (var entity in GetItems<RequirementInternalBlockDiagramNode>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNode>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object,System.Type>(entity,  typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && extensionPointName== "AdditionalNodes" && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision"))
        {
            var realParentEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
            foreach (var entityId in GetItems<RequirementInternalBlockDiagramNodeRevision>(session, realParentEntity.GetDiagramChildWrappers<RequirementInternalBlockDiagramNodeRevision>(session), "DiagramChildWrappers", filter))
            {
                yield return new KeyValuePair<object, System.Type>(entityId, typeof(RequirementInternalBlockDiagramNodeViewData));
            }
        }
        
      }
      
      /// <summary>
      /// Mirrors the non-null branch of CopyFromEntity for a stored revision, with three
      /// differences. It sets no stereotype colour and no OwnerEntityId, and a null source leaves
      /// resultViewData untouched.
      /// </summary>
      protected override void CopyFromEntityRevision(RiaSession session, RequirementInternalBlockDiagramNodeViewData resultViewData, object parentEntity, RequirementInternalBlockDiagramNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter) 
      {
		
        // The depth is clamped the same way as in CopyFromEntity, so depth 1 or 0 gives nested
        // views a depth of 0.
        var newDepth = System.Math.Max(0, depth - 1);        
        if (sourceEntity != null)
        {
          GrandChildCounts grandChildCounts = null;
        
          // As in the live version, grandchild counts are fetched only at depth 1, here keyed by
          // the revision's entity id.
          if (depth == 1)
          {
              var entityId = EntityService.GetEntityId(session, sourceEntity);
              grandChildCounts = GetGrandChildCounts(session, entityId);
          }
        
        
            
          // These are the same seven layout values, read from the revision's Instance.
          resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
          resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
          resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
          resultViewData.Width = sourceEntity.Instance.Width;
          resultViewData.X = sourceEntity.Instance.X;
          resultViewData.Y = sourceEntity.Instance.Y;
          resultViewData.Height = sourceEntity.Instance.Height;
        
        
            
          // The stereotype id and name are copied only when the revision's Instance has a
          // stereotype.
          if (sourceEntity.Instance.StereoType != null)
          {
            resultViewData.StereoTypeId = EntityService.GetEntityId(session,sourceEntity.Instance.StereoType);
            resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
          }
        
            
        
        
        
          
          // Both nested views come from the revision's InternalBlockDiagram through the same
          // factory calls that the live version uses.
          if (sourceEntity.InternalBlockDiagram!=null)
          {
            resultViewData.InternalBlockDiagram = ViewDataServiceFactory.QueryViewData<RequirementInternalBlockDiagramNodeInternalBlockDiagramViewData>(session, sourceEntity.InternalBlockDiagram, newDepth, filter, grandChildCounts);
          }
          
        
          
          if (sourceEntity.InternalBlockDiagram!=null)
          {
            resultViewData.InternalBlockDiagramSimpleView = ViewDataServiceFactory.QueryViewData<InternalBlockDiagramSimpleViewData>(session, sourceEntity.InternalBlockDiagram, newDepth, filter, grandChildCounts);
          }
          
        
        }
      }
      
      
      
  }
}
//--generated class end--
