/*
 * Represents a revision of a model activity partition, a group that can nest other partitions and
 * contain partition elements. Child partitions and partition elements are found by this
 * partition's entity id. Results with the Delete revision kind are dropped, and each remaining
 * item's ContextRevisionPointId is overwritten with the point being queried, so navigation from a
 * child uses the same moment as its parent. The parent partition and the owning model activity are
 * both resolved from the same _owner id against different revision types.
 */
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof (ModelActivityPartition))]
	public class ModelActivityPartitionRevision : AbstractModelActivityGroupRevision
	{
		private long _modelActivityPartitionRevisionPointId;
		/// <summary>
		/// Entity id used as the owner key when querying child partitions ("Owner") and partition
		/// elements ("ServerElement").
		/// </summary>
		private long _modelActivityPartitionId;
		private bool _isDimension;
		private bool _isExternal;
		private string _note;

		public virtual long ModelActivityPartitionRevisionPointId
		{
			get
			{
				return _modelActivityPartitionRevisionPointId;
			}
		}

		public virtual long ModelActivityPartitionId
		{
			get
			{
				return _modelActivityPartitionId;
			}
		}

		public virtual bool IsDimension
		{
			get
			{
				return _isDimension;
			}
		}

		public virtual bool IsExternal
		{
			get
			{
				return _isExternal;
			}
		}
		/// <summary>
		/// Partitions owned by this instance.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ModelActivityPartitionRevision> ChildPartitions
		{
			get
			{
				// Fetches partition revisions whose Owner matches this partition's entity id as of
				// ContextRevisionPointId. The list may include revisions marked as deletions.
				IList<ModelActivityPartitionRevision> im_collection = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityPartitionRevision>(_session, "ModelActivityPartitionRevision", "ModelActivityPartitionId", "ModelActivityPartitionRevisionPointId", "Owner", _modelActivityPartitionId, ContextRevisionPointId);
				IList<ModelActivityPartitionRevision> returnCollection = new List<ModelActivityPartitionRevision>();
				// Skipping Delete revisions hides children removed by that point. Setting the
				// context on each item mutates that instance. For example, a parent at context 7
				// makes each child resolve at 7, even if the child's own revision point is 5.
				foreach (var item in im_collection.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
				{
				  item.ContextRevisionPointId = this.ContextRevisionPointId;
				  returnCollection.Add(item);
				}
				// A new list is built on each read, and the read-only wrapper stops callers from
				// adding or removing items; the items themselves remain shared.
				return new ReadOnlyCollection<ModelActivityPartitionRevision>(returnCollection);
			}
		}

		/// <summary>
		/// Partition which owns this instance.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
		public virtual ModelActivityPartitionRevision ParentPartition
		{
			get
			{
				// Reads _owner as a partition id. ModelActivity reads the same _owner as an
				// activity id, so the query service decides which of the two finds a match.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityPartitionRevision>(_session, "ModelActivityPartitionRevision", "ModelActivityPartitionId", "ModelActivityPartitionRevisionPointId", this._owner, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Model Activity to which this thing planned
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
		public virtual ModelActivityRevision ModelActivity
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityRevision>(_session, "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", this._owner, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Elements contained in this partition.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "Clients")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ModelActivityPartitionElementRevision> PartitionElement
		{
			get
			{
				// Same filter-and-stamp pattern as ChildPartitions, matching partition elements
				// whose ServerElement is this partition.
				IList<ModelActivityPartitionElementRevision> im_collection = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityPartitionElementRevision>(_session, "ModelActivityPartitionElementRevision", "ModelActivityPartitionElementId", "ModelActivityPartitionElementRevisionPointId", "ServerElement", _modelActivityPartitionId, ContextRevisionPointId);
				IList<ModelActivityPartitionElementRevision> returnCollection = new List<ModelActivityPartitionElementRevision>();
				foreach (var item in im_collection.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
				{
				  item.ContextRevisionPointId = this.ContextRevisionPointId;
				  returnCollection.Add(item);
				}
				return new ReadOnlyCollection<ModelActivityPartitionElementRevision>(returnCollection);
			}
		}

		/// <summary>
		/// Partitions owned by this instance.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityPartitionRevision> GetChildPartitions (long contextRevisionPointId)
		{
			IList<ModelActivityPartitionRevision> im_collection = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityPartitionRevision>(_session, "ModelActivityPartitionRevision", "ModelActivityPartitionId", "ModelActivityPartitionRevisionPointId", "Owner", _modelActivityPartitionId, contextRevisionPointId);
			IList<ModelActivityPartitionRevision> returnCollection = new List<ModelActivityPartitionRevision>();
			foreach (var item in im_collection.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
			{
			  // Items are stamped with the explicit point passed in, not with this instance's
			  // ContextRevisionPointId, which stays unchanged.
			  item.ContextRevisionPointId = contextRevisionPointId;
			  returnCollection.Add(item);
			}
			return new ReadOnlyCollection<ModelActivityPartitionRevision>(returnCollection);
		}

		/// <summary>
		/// Partition which owns this instance.
		/// </summary>
		public virtual ModelActivityPartitionRevision GetParentPartition (long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityPartitionRevision>(_session, "ModelActivityPartitionRevision", "ModelActivityPartitionId", "ModelActivityPartitionRevisionPointId", this._owner, contextRevisionPointId);
		}

		/// <summary>
		/// Model Activity to which this thing planned
		/// </summary>
		public virtual ModelActivityRevision GetModelActivity (long contextRevisionPointId)
		{
			// Explicit-point form of ModelActivity, resolved from _owner.
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityRevision>(_session, "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", this._owner, contextRevisionPointId);
		}

		/// <summary>
		/// Elements contained in this partition.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityPartitionElementRevision> GetPartitionElement (long contextRevisionPointId)
		{
			IList<ModelActivityPartitionElementRevision> im_collection = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityPartitionElementRevision>(_session, "ModelActivityPartitionElementRevision", "ModelActivityPartitionElementId", "ModelActivityPartitionElementRevisionPointId", "ServerElement", _modelActivityPartitionId, contextRevisionPointId);
			IList<ModelActivityPartitionElementRevision> returnCollection = new List<ModelActivityPartitionElementRevision>();
			foreach (var item in im_collection.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
			{
			  // Stamps each element with the caller's revision point so later navigation from it
			  // stays at that point.
			  item.ContextRevisionPointId = contextRevisionPointId;
			  returnCollection.Add(item);
			}
			return new ReadOnlyCollection<ModelActivityPartitionElementRevision>(returnCollection);
		}
		/// <summary>
		/// Note holds large text in RTF format and is returned as stored.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get
			{
				return _note;
			}
		}
	}
}
