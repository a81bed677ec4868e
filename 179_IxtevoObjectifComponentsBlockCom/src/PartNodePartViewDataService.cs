/*
 * Converts BlockAggregation entities and their revisions into PartNodePartViewData for the client,
 * and writes edited view data back to the aggregation. Reading copies the part role name and
 * cardinality, the aggregation's own stereotype, and the referenced part Block's id, name and
 * stereotype. It also copies a custom color derived from that block and the filtered initial value
 * properties, which the view-data factory builds as a nested collection. Writing resolves the ids
 * held in the view data back to entities and saves the aggregation. CreateEntity attaches a new
 * aggregation to a Block, an element, or the underlying instance of a wrapper.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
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
  public class PartNodePartViewDataService : EntityAndRevisionViewDataServiceBase<PartNodePartViewData, BlockAggregation, BlockAggregationRevision>
  {
    /// <summary>
    /// This is the key method that is able to create a full ViewData instance, graph, or tree.
    /// </summary>
    /// <param name="session">RiaSession</param>
    /// <param name="resultViewData">The ViewData instance to fill.</param>
    /// <param name="parentEntity">The parent entity.</param>
    /// <param name="depth">How "deep" the cloning/copying process goes.</param>
	protected override void CopyFromEntity(RiaSession session, PartNodePartViewData resultViewData, object parentEntity, BlockAggregation sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
    {
      int recursionDepth = System.Math.Max(0, depth - 1);

      IEnumerable<InitialValueProperty> initialValuePropertysTmp = new List<InitialValueProperty>();
      if (sourceEntity != null)
      {
        // The initial value properties are read through GetItems with their property name and the
        // filter list. When sourceEntity is null, the empty list created above is kept.
        initialValuePropertysTmp = GetItems(session, sourceEntity.InitialValueProperties, nameof(sourceEntity.InitialValueProperties), filter);
      }

      if (sourceEntity != null && sourceEntity.Part != null)
      {
        // The color is taken from the referenced part block's instance, not from the aggregation
        // itself, so a null Part leaves StereoTypeCustomColor at its existing value.
        resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Part.Instance, session);
      }

      if (sourceEntity != null)
      {
        GrandChildCounts nextLevelGrandChildCounts = null;

        // The grandchild-count lookup runs only at depth 1 and is keyed by this aggregation's
        // entity id. At every other depth, null is passed on to the nested collection query.
        if (depth == 1)
        {
          var wrapperId = EntityService.GetEntityId(session, sourceEntity);
          nextLevelGrandChildCounts = GetGrandChildCounts(session, wrapperId);
        }

        resultViewData.Name = sourceEntity.PartRoleName;
        resultViewData.Cardinality = sourceEntity.PartCardinality;
        // When the aggregation's stereotype is null, StereoTypeId and StereoTypeName keep whatever
        // values the view data already holds.
        if (sourceEntity.Instance.StereoType != null)
        {
          resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
          resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
        }

        if (sourceEntity.Part != null)
        {
          resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Part);
          // TypeId is the id of the Block wrapper itself, while TypeName comes from that block's
          // instance name.
          resultViewData.TypeName = sourceEntity.Part.Instance.Name;
          if (sourceEntity.Part.Instance.StereoType != null)
          {
            resultViewData.PartStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Part.Instance.StereoType);
            resultViewData.PartStereoTypeName = sourceEntity.Part.Instance.StereoType.Name;
          }
        }

        // The initial value properties are queried at the same depth as this call rather than one
        // level less, together with the counts fetched above or null.
        resultViewData.InitialValueProperties = ViewDataServiceFactory.QueryViewDataCollection<InitialValuePropertyViewData>(session, initialValuePropertysTmp, depth, filter, nextLevelGrandChildCounts);

        if (sourceEntity.ParentBlock != null)
        {
          // For an existing aggregation, the owner is its parent block. An aggregation without one
          // keeps the default OwnerEntityId.
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlock);
        }
      }
      else
      {
        // With no entity, the owner id comes from the parent passed in, if there is one, and every
        // other field keeps its default.
        if (parentEntity != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
      }
    }// end CopyFromEntity

    /// <summary>
    /// This method sets back ViewData properties to the entity.
    /// </summary>
    protected override void CopyToEntity(RiaSession session, BlockAggregation targetEntity, PartNodePartViewData sourceViewData)
    {
      // This is an optimized form that is used in save all situation.
      // When this flag is set the callee must ensure the consistency and save all entities manually.
      if (sourceViewData.IsQueryOnly) { return; }

      // A missing stereotype id defaults to the global stereotype named "BlockAggregation". The id
      // is written into the view data object itself, so the assignment below and anyone holding
      // this view data see it.
      if (sourceViewData.StereoTypeId == null) { sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("BlockAggregation")); }

      targetEntity.PartRoleName = sourceViewData.Name;
      targetEntity.PartCardinality = sourceViewData.Cardinality;
      // The part is looked up by TypeId. Whatever QueryEntity returns for that id decides whether
      // the guarded stereotype update below runs.
      targetEntity.Part = EntityService.QueryEntity<Block>(session, sourceViewData.TypeId);
      if (targetEntity.Part != null && targetEntity.Part.Instance != null)
        targetEntity.Part.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.PartStereoTypeId); 
      targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
      // Only the aggregation is passed to SaveOrUpdate in this method; the referenced block is
      // not.
      session.SaveOrUpdate(targetEntity);
    }// end CopyToEntity

    /// <summary>
    /// This method creates a new instance of an entity.
    /// </summary>
    protected override BlockAggregation CreateEntity(RiaSession session, object parentEntity)
    {
      // Stays null when the parent matches none of the three cases below.
      BlockAggregation target = null;

      // A Block parent becomes the aggregation's ParentBlock, which CopyFromEntity later reports
      // as OwnerEntityId. This case is tested first, so a Block takes this branch even if it would
      // also match the later ones.
      if (parentEntity is Block parentBlock) 
      {
        target = new BlockAggregation(session);
        target.ParentBlock = parentBlock;
      }
      else if (parentEntity is IElement parentElement)
      {
        target = new BlockAggregation(session);
        // Any other element parent is linked only through the wrapped instance's Parent, and
        // ParentBlock stays unset.
        target.Instance.Parent = parentElement;
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        // A wrapper is unwrapped and the method recurses on its instance, so the Block and element
        // cases above decide the result.
        target = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }
      return target;
    }


	/// <summary>
	/// This mirrors CopyFromEntity but reads from a revision. Unlike CopyFromEntity, it never sets
	/// OwnerEntityId, and a null revision leaves the view data unchanged.
	/// </summary>
	protected override void CopyFromEntityRevision(RiaSession session, PartNodePartViewData resultViewData, object parentEntity, BlockAggregationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
	{
		int recursionDepth = System.Math.Max(0, depth - 1);

		IEnumerable<InitialValuePropertyRevision> initialValuePropertyRevisionsTmp = new List<InitialValuePropertyRevision>();
		if (sourceEntity != null)
		{
			initialValuePropertyRevisionsTmp = GetItems(session, sourceEntity.InitialValueProperties, nameof(sourceEntity.InitialValueProperties), filter);
		}

		if (sourceEntity != null && sourceEntity.Part != null)
		{
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Part.Instance, session);
		}

		if (sourceEntity != null)
		{
					GrandChildCounts nextLevelGrandChildCounts = null;
					// As in CopyFromEntity, counts are fetched only at depth 1, keyed by the
					// revision's entity id.
					if (depth == 1)
					{
						var wrapperId = EntityService.GetEntityId(session, sourceEntity);
						nextLevelGrandChildCounts = GetGrandChildCounts(session, wrapperId);
					}
					resultViewData.Name = sourceEntity.PartRoleName;
					resultViewData.Cardinality = sourceEntity.PartCardinality;
					if (sourceEntity.Instance.StereoType != null)
					{
						resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
						resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
					}
					
					if (sourceEntity.Part != null)
					{
						resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Part);
						resultViewData.TypeName = sourceEntity.Part.Instance.Name;
						if (sourceEntity.Part.Instance.StereoType != null)
						{
							resultViewData.PartStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Part.Instance.StereoType);
							resultViewData.PartStereoTypeName = sourceEntity.Part.Instance.StereoType.Name;
						}
					}

					// The revision's initial value properties go through the same collection
					// query, with the same depth and counts, as the live ones in CopyFromEntity.
					resultViewData.InitialValueProperties = ViewDataServiceFactory.QueryViewDataCollection<InitialValuePropertyViewData>(session, initialValuePropertyRevisionsTmp, depth, filter, nextLevelGrandChildCounts);
		}
	}

  }
}
