/*
 * Converts PartNode entities and their revisions into PartNodeViewData, and writes client edits
 * back to the node. Reading copies layout values from the node's instance and builds the linked
 * BlockAggregation as a nested PartNodePartViewData one level shallower. It builds the three port
 * node collections at the current depth, all through the view-data factory. Writing copies layout
 * back, then inserts, relinks or updates the nested part view data. It then saves the node and
 * finally synchronizes the three owned port lists against it. CreateEntity attaches a new node to
 * an internal block diagram, an element, or the underlying instance of a wrapper.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
  /// <summary>
  /// This class uses underlying BaseServices to fill a ViewData instance
  /// and save it back when the client changes it.
  /// This ViewData service is more a "default" implementation.
  /// It processes the entity properties.
  /// </summary>
  public class PartNodeViewDataService : EntityAndRevisionViewDataServiceBase<PartNodeViewData, PartNode, PartNodeRevision>
  {
    /// <summary>
    /// This is the key method that is able to create a full ViewData instance, graph, or tree.
    /// </summary>
    /// <param name="session">RiaSession</param>
    /// <param name="resultViewData">The ViewData instance to fill.</param>
    /// <param name="parentEntity">The parent entity.</param>
    /// <param name="depth">How "deep" the cloning/copying process goes.</param>
	protected override void CopyFromEntity(RiaSession session, PartNodeViewData resultViewData, object parentEntity, PartNode sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
    {
      // Nested single references use one level less than this call and never go below zero. For
      // example, depth 2 gives 1, while depth 1 and depth 0 both give 0.
      int recursionDepth = System.Math.Max(0, depth - 1);
      // On the null-entity path, the nested part is initialized against this same parent, not
      // against a node.
      object recursionParent = parentEntity;

      if (sourceEntity != null)
      {
        GrandChildCounts nextLevelGrandChildCounts = null;

        // The grandchild-count lookup runs only at depth 1 and is keyed by the node's entity id.
        // At any other depth, null is passed to every nested query below.
        if (depth == 1)
        {
          var wrapperId = EntityService.GetEntityId(session, sourceEntity);
          nextLevelGrandChildCounts = GetGrandChildCounts(session, wrapperId);
        }

        // The layout values are read from the wrapped instance, not from the PartNode wrapper.
        resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
        resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
        resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
        resultViewData.Width = sourceEntity.Instance.Width;
        resultViewData.X = sourceEntity.Instance.X;
        resultViewData.Y = sourceEntity.Instance.Y;
        resultViewData.Height = sourceEntity.Instance.Height;
        // Each port list is read through GetItems with its property name and the filter before
        // being turned into view data.
        IEnumerable<StandardPortPartNode> standardPortPartNodesTmp = GetItems(session, sourceEntity.StandardPortPartNodes, nameof(sourceEntity.StandardPortPartNodes), filter);
        IEnumerable<FlowPortPartNode> flowPortPartNodesTmp = GetItems(session, sourceEntity.FlowPortPartNodes, nameof(sourceEntity.FlowPortPartNodes), filter);
        IEnumerable<PortPartNode> portPartNodesTmp = GetItems(session, sourceEntity.PortPartNodes, nameof(sourceEntity.PortPartNodes), filter);

        if (sourceEntity.BlockAggregation != null)
        {
          // The part goes one level shallower through recursionDepth, while the port collections
          // below keep depth. With depth 2, for example, the part is queried at 1 and the ports at
          // 2.
          resultViewData.Part = ViewDataServiceFactory.QueryViewData<PartNodePartViewData>(session, sourceEntity.BlockAggregation, recursionDepth, filter, nextLevelGrandChildCounts);
        }

        resultViewData.StandardPortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<StandardPortPartNodeViewData>(session, standardPortPartNodesTmp, depth, filter, nextLevelGrandChildCounts);
        resultViewData.FlowPortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<FlowPortPartNodeViewData>(session, flowPortPartNodesTmp, depth, filter, nextLevelGrandChildCounts);
        resultViewData.PortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<PortPartNodeViewData>(session, portPartNodesTmp, depth, filter, nextLevelGrandChildCounts);

        if (sourceEntity.InternalBlockDiagram != null)
        {
          // The owner is the internal block diagram holding the node. A node without one keeps the
          // default OwnerEntityId.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
        }
      }
	  else
      {
        // With no entity, the owner id comes from the parent passed in, if there is one.
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        // The nested part view data is still created, through InitViewData, with the same parent
        // and depth minus one.
        resultViewData.Part = ViewDataServiceFactory.InitViewData<PartNodePartViewData>(session, recursionParent, recursionDepth, filter);
      }
    }// end CopyFromEntity

    /// <summary>
    /// This method sets back ViewData properties to the entity.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, PartNode targetEntity, PartNodeViewData sourceViewData)
    {
       // Whatever the view data holds, Name is overwritten with an empty string and the stereotype
       // is reset to the global "PartNode" stereotype.
       targetEntity.Instance.Name = "";
       targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("PartNode");
       targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
       targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
       targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
       targetEntity.Instance.Width = sourceViewData.Width;
       targetEntity.Instance.X = sourceViewData.X;
       targetEntity.Instance.Y = sourceViewData.Y;
       targetEntity.Instance.Height = sourceViewData.Height;

      // The nested part is handled in three cases: cleared, new, or already existing.
      if (sourceViewData.Part == null)
      {
        // A null part unlinks the aggregation from the node. This method does not delete the
        // aggregation.
        targetEntity.BlockAggregation = null;
      }
      else if (sourceViewData.Part.IsTransient) // part is new but the part node is not
      {
        // A transient part is inserted first. The id returned by the insert is then used to load
        // the new BlockAggregation and link it to the node.
        var blockAggregationId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Part);
        targetEntity.BlockAggregation = EntityService.QueryEntity<BlockAggregation>(session, blockAggregationId);
      }
      else
      {
        // The node is relinked only when no aggregation is linked yet or the linked id differs
        // from the view data's. In either case, the part is then updated from its view data.
        if (targetEntity.BlockAggregation == null || sourceViewData.Part.EntityId != EntityService.GetEntityId(session, targetEntity.BlockAggregation))
        {
          targetEntity.BlockAggregation = EntityService.QueryEntity<BlockAggregation>(session, sourceViewData.Part.EntityId);
        }
        ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Part);
      }
      // The node is saved before its owned port lists are synchronized. Each of the three lists is
      // then saved against the view data's matching list, with this node passed as owner.
      session.SaveOrUpdate(targetEntity);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.StandardPortPartNodes, sourceViewData.StandardPortPartNodes);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.FlowPortPartNodes, sourceViewData.FlowPortPartNodes);
      ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PortPartNodes, sourceViewData.PortPartNodes);
    }// end CopyToEntity

    /// <summary>
    /// This method creates a new instance of an entity.
    /// </summary>
    protected override PartNode CreateEntity(RiaSession session, object parentEntity)
    {
       // Stays null when the parent matches none of the three cases below.
       PartNode target = null;
       // An internal block diagram parent is stored as InternalBlockDiagram, which CopyFromEntity
       // reports as OwnerEntityId.
       if (parentEntity is InternalBlockDiagram parentInternalBlockDiagram)
       {
         target = new PartNode(session);
         target.InternalBlockDiagram = parentInternalBlockDiagram;
       }
       else if (parentEntity is IElement parentElement)
       {
         target = new PartNode(session);
         // Any other element parent is linked only through the instance's Parent, and
         // InternalBlockDiagram stays unset.
         target.Instance.Parent = parentElement;
       }
       else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
       {
         // A wrapper is unwrapped and the method recurses on its instance, so the cases above
         // decide the result.
         target = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
       }
       return target;
    }


    /// <summary>
    /// This is the revision counterpart of CopyFromEntity and fills the same layout, part and port
    /// fields. It sets no owner id, and it leaves the view data unchanged when the revision is
    /// null, including Part.
    /// </summary>
    protected override void CopyFromEntityRevision(RiaSession session, PartNodeViewData resultViewData, object parentEntity, PartNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
    {
      int recursionDepth = System.Math.Max(0, depth - 1);

      if (sourceEntity != null)
      {
        GrandChildCounts nextLevelGrandChildCounts = null;
        if (depth == 1)
        {
          var wrapperId = EntityService.GetEntityId(session, sourceEntity);
          nextLevelGrandChildCounts = GetGrandChildCounts(session, wrapperId);
        }
        resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
        resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
        resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
        resultViewData.Width = sourceEntity.Instance.Width;
        resultViewData.X = sourceEntity.Instance.X;
        resultViewData.Y = sourceEntity.Instance.Y;
        resultViewData.Height = sourceEntity.Instance.Height;
        IEnumerable<StandardPortPartNodeRevision> standardPortPartNodeRevisionsTmp = GetItems(session, sourceEntity.StandardPortPartNodes, nameof(sourceEntity.StandardPortPartNodes), filter);
        IEnumerable<FlowPortPartNodeRevision> flowPortPartNodeRevisionsTmp = GetItems(session, sourceEntity.FlowPortPartNodes, nameof(sourceEntity.FlowPortPartNodes), filter);
        IEnumerable<PortPartNodeRevision> portPartNodeRevisionsTmp = GetItems(session, sourceEntity.PortPartNodes, nameof(sourceEntity.PortPartNodes), filter);

        if (sourceEntity.BlockAggregation != null)
        {            // n : 1
          // As in CopyFromEntity, the part is queried one level shallower than the port
          // collections.
          resultViewData.Part = ViewDataServiceFactory.QueryViewData<PartNodePartViewData>(session, sourceEntity.BlockAggregation, recursionDepth, filter, nextLevelGrandChildCounts);
        }


        // Port revisions are mapped to the same view data types as live ports, at the current
        // depth.
        resultViewData.StandardPortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<StandardPortPartNodeViewData>(session, standardPortPartNodeRevisionsTmp, depth, filter, nextLevelGrandChildCounts);
        resultViewData.FlowPortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<FlowPortPartNodeViewData>(session, flowPortPartNodeRevisionsTmp, depth, filter, nextLevelGrandChildCounts);
        resultViewData.PortPartNodes = ViewDataServiceFactory.QueryViewDataCollection<PortPartNodeViewData>(session, portPartNodeRevisionsTmp, depth, filter, nextLevelGrandChildCounts);

      }
    }

  }
}
