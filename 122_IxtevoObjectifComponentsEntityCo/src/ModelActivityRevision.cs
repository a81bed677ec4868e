namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
	
	[RevisionedEntityType(typeof(ModelActivity))]
	public partial class ModelActivityRevision : IElementRevision
	{
		
		/// <summary>
		/// Identifies the revision point at which this snapshot of the activity was recorded; it is
		/// distinct from ContextRevisionPointId, which chooses the revision used when navigating
		/// related items.
		/// </summary>
		private long _modelActivityRevisionPointId;
		
		/// <summary>
		/// Id of the live activity; every relationship lookup in this class keys on it rather than
		/// on the revision point.
		/// </summary>
		private long _modelActivityId;
		
		private string _note;
		
		private bool _isUml15;
		
		public virtual long ModelActivityRevisionPointId
		{
			get
			{
				return _modelActivityRevisionPointId;
			}
		}
		
		public virtual long ModelActivityId
		{
			get
			{
				return _modelActivityId;
			}
		}
		
		/// <summary>
		/// The note is held as RTF text and returned as stored.
		/// </summary>
		[LargeTextFormatAttribute("RTF")]
		public virtual System.String Note
		{
			get
			{
				return _note;
			}
		}
		
		public virtual System.Boolean IsUml15
		{
			get
			{
				return _isUml15;
			}
		}

		/// <summary>
		/// Property for accessing the inverse One-To-Many relationship for associationEndNavigableFrom CalledModelActivity.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityElementRevision> CallingModelActivityElement
		{
			get
			{
				// Finds activity elements whose CalledModelActivity holds this activity's id, as
				// of ContextRevisionPointId; the returned revisions are not stamped with a context
				// point, unlike the owned collections.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityElementRevision>(
					_session, 
					"IElementRevision", 
					"ModelActivityElementRevision", 
					"ModelActivityElementId",
					"CalledModelActivity",
					"ModelActivityElementRevisionPointId",
					_modelActivityId,
					ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Property for accessing the inverse One-To-Many relationship for associationEndNavigableFrom ModelActivity.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityUseCaseReferenceRevision> UseCaseReferences
		{
			get
			{
				// Finds use-case references whose ModelActivity column holds this activity's id,
				// as of ContextRevisionPointId; no Original filter or context stamping is applied
				// here.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityUseCaseReferenceRevision>(
					_session, 
					"ModelActivityUseCaseReferenceRevision", 
					"ModelActivityUseCaseReferenceRevision", 
					"ModelActivityUseCaseReferenceId",
					"ModelActivity",
					"ModelActivityUseCaseReferenceRevisionPointId",
					_modelActivityId,
					ContextRevisionPointId);
			}
		}
		
		/// <summary>
		/// Property for accessing the container ownership many valued association for ownedElement ModelActivityElements.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ModelActivityElementRevision> ModelActivityElements
		{
			get
			{
				// Children are found through their Owner column holding this activity's id,
				// resolved as of ContextRevisionPointId rather than this revision's own point.
				var relationshipRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityElementRevision>(
					_session,
					"ModelActivityElementRevision", 
					"ModelActivityElementId",
					"ModelActivityElementRevisionPointId",
					"Owner",
				    _modelActivityId,
				    ContextRevisionPointId);
				IList<ModelActivityElementRevision> activeRevisions = new List<ModelActivityElementRevision>();
				// Revisions whose kind is Original are left out, so only revisions recorded as
				// changes at or before the context point are listed; an owner with none yields an
				// empty collection, not null.
				foreach (ModelActivityElementRevision revision in relationshipRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Each child is stamped with this activity's context point so that its own
					// navigation properties read the model at the same revision instead of its own
					// stored point.
					revision.ContextRevisionPointId = ContextRevisionPointId;
					activeRevisions.Add(revision);
				}
				return new ReadOnlyCollection<ModelActivityElementRevision>(activeRevisions);
			}
		}
		
		/// <summary>
		/// Property for accessing the container ownership many valued association for ownedElement ModelActivityFlows.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ModelActivityFlowRevision> ModelActivityFlows
		{
			get
			{
				var relationshipRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityFlowRevision>(
					_session,
					"ModelActivityFlowRevision", 
					"ModelActivityFlowId",
					"ModelActivityFlowRevisionPointId",
					"Owner",
				    _modelActivityId,
				    ContextRevisionPointId);
				IList<ModelActivityFlowRevision> activeRevisions = new List<ModelActivityFlowRevision>();
				// Same filter and stamping as for elements: Original revisions are skipped and
				// each flow inherits this activity's context point.
				foreach (ModelActivityFlowRevision revision in relationshipRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					revision.ContextRevisionPointId = ContextRevisionPointId;
					activeRevisions.Add(revision);
				}
				return new ReadOnlyCollection<ModelActivityFlowRevision>(activeRevisions);
			}
		}
		
		/// <summary>
		/// Property for accessing the container ownership many valued association for ownedElement ModelActivityPartitions.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ModelActivityPartitionRevision> ModelActivityPartitions
		{
			get
			{
				var relationshipRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityPartitionRevision>(
					_session,
					"ModelActivityPartitionRevision", 
					"ModelActivityPartitionId",
					"ModelActivityPartitionRevisionPointId",
					"Owner",
				    _modelActivityId,
				    ContextRevisionPointId);
				IList<ModelActivityPartitionRevision> activeRevisions = new List<ModelActivityPartitionRevision>();
				// Same filter and stamping as for elements: Original revisions are skipped and
				// each partition inherits this activity's context point.
				foreach (ModelActivityPartitionRevision revision in relationshipRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					revision.ContextRevisionPointId = ContextRevisionPointId;
					activeRevisions.Add(revision);
				}
				return new ReadOnlyCollection<ModelActivityPartitionRevision>(activeRevisions);
			}
		}
		
		/// <summary>
		/// Use this property to access the 'Owner' revision for the ModelActivity as declared with subsetting. If the revision is overidden, becomes the overriding revision.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision ParentPackage
		{
			get
			{
				// The owner is looked up as a package by _owner; when the owner is a pattern
				// instead, ParentAsPattern is the lookup that applies.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session,  "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Method for accessing the inverse One-To-Many relationship for associationEndNavigableFrom CalledModelActivity.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityElementRevision> GetCallingModelActivityElement(long contextRevisionPointId)
		{
			// Same lookup as CallingModelActivityElement but at the point given by the caller
			// instead of ContextRevisionPointId.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityElementRevision>(
				_session, 
				"IElementRevision", 
				"ModelActivityElementRevision", 
				"ModelActivityElementId",
				"CalledModelActivity",
				"ModelActivityElementRevisionPointId",
				_modelActivityId,
				contextRevisionPointId);
		}

		/// <summary>
		/// Method for accessing the inverse One-To-Many relationship for associationEndNavigableFrom ModelActivity.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityUseCaseReferenceRevision> GetUseCaseReferences(long contextRevisionPointId)
		{
			// Same lookup as UseCaseReferences but at the point given by the caller.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityUseCaseReferenceRevision>(
				_session, 
				"ModelActivityUseCaseReferenceRevision", 
				"ModelActivityUseCaseReferenceRevision", 
				"ModelActivityUseCaseReferenceId",
				"ModelActivity",
				"ModelActivityUseCaseReferenceRevisionPointId",
				_modelActivityId,
				contextRevisionPointId);
		}
		
		/// <summary>
		/// Method for accessing the container ownership many valued association for ownedElement ModelActivityElements.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityElementRevision> GetModelActivityElements(long contextRevisionPointId)
		{
			var relationshipRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityElementRevision>(
				_session,
				"ModelActivityElementRevision", 
				"ModelActivityElementId",
				"ModelActivityElementRevisionPointId",
				"Owner",
				_modelActivityId,
				contextRevisionPointId);
			IList<ModelActivityElementRevision> activeRevisions = new List<ModelActivityElementRevision>();
			// Original revisions are excluded here as in the property form.
			foreach (ModelActivityElementRevision revision in relationshipRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				// The point passed in is stamped on each child, not ContextRevisionPointId, so
				// later navigation from the child stays at the caller's chosen revision.
				revision.ContextRevisionPointId = contextRevisionPointId;
				activeRevisions.Add(revision);
			}
			return new ReadOnlyCollection<ModelActivityElementRevision>(activeRevisions);
		}

		
		/// <summary>
		/// Method for accessing the container ownership many valued association for ownedElement ModelActivityFlows.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityFlowRevision> GetModelActivityFlows(long contextRevisionPointId)
		{
			var relationshipRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityFlowRevision>(
				_session,
				"ModelActivityFlowRevision", 
				"ModelActivityFlowId",
				"ModelActivityFlowRevisionPointId",
				"Owner",
				_modelActivityId,
				contextRevisionPointId);
			IList<ModelActivityFlowRevision> activeRevisions = new List<ModelActivityFlowRevision>();
			foreach (ModelActivityFlowRevision revision in relationshipRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				// The caller's point is stamped on each flow so its own lookups use that revision.
				revision.ContextRevisionPointId = contextRevisionPointId;
				activeRevisions.Add(revision);
			}
			return new ReadOnlyCollection<ModelActivityFlowRevision>(activeRevisions);
		}

		
		/// <summary>
		/// Method for accessing the container ownership many valued association for ownedElement ModelActivityPartitions.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityPartitionRevision> GetModelActivityPartitions(long contextRevisionPointId)
		{
			var relationshipRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityPartitionRevision>(
				_session,
				"ModelActivityPartitionRevision", 
				"ModelActivityPartitionId",
				"ModelActivityPartitionRevisionPointId",
				"Owner",
				_modelActivityId,
				contextRevisionPointId);
			IList<ModelActivityPartitionRevision> activeRevisions = new List<ModelActivityPartitionRevision>();
			foreach (ModelActivityPartitionRevision revision in relationshipRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				// The caller's point is stamped on each partition so its own lookups use that
				// revision.
				revision.ContextRevisionPointId = contextRevisionPointId;
				activeRevisions.Add(revision);
			}
			return new ReadOnlyCollection<ModelActivityPartitionRevision>(activeRevisions);
		}

		
		/// <summary>
		/// Use this method to access the 'Owner' revision for the ModelActivity as declared with subsetting. If the revision is overidden, becomes the overriding revision.
		/// </summary>
		public virtual IPackageRevision GetParentPackage(long contextRevisionPointId)
		{
			// Same lookup as ParentPackage, resolved at the point given by the caller.
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session,  "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
		}
		/// <summary>
		/// Use this property to access the 'Owner' revision for the ModelActivity as declared with subsetting. If the revision is overidden, becomes the overriding revision.
		/// </summary>
		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern
		{
			get
			{
				// The owner is looked up as a pattern by _owner; when the owner is a package
				// instead, ParentPackage is the lookup that applies.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session,  "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Use this method to access the 'Owner' revision for the ModelActivity as declared with subsetting. If the revision is overidden, becomes the overriding revision.
		/// </summary>
		public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
		{
			// Same lookup as ParentAsPattern, resolved at the point given by the caller.
			return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session,  "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
		}
		/// <summary>
		/// Method for accessing the inverse One-To-Many relationship for associationEndNavigableFrom CalledModelActivity.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityElementRevision> GetCallingModelActivityElement(IEntityRevisionCache entityRevisionCache)
		{
			// Uses ContextRevisionPointId and lets the query reuse revisions already held in
			// entityRevisionCache.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityElementRevision>(
				_session, 
				"IElementRevision", 
				"ModelActivityElementRevision", 
				"ModelActivityElementId",
				"CalledModelActivity",
				"ModelActivityElementRevisionPointId",
				_modelActivityId,
				ContextRevisionPointId,
				entityRevisionCache);
		}

		/// <summary>
		/// Finds use-case references at ContextRevisionPointId, reusing revisions held in
		/// entityRevisionCache.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityUseCaseReferenceRevision> GetUseCaseReferences(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityUseCaseReferenceRevision>(
				_session, 
				"ModelActivityUseCaseReferenceRevision", 
				"ModelActivityUseCaseReferenceRevision", 
				"ModelActivityUseCaseReferenceId",
				"ModelActivity",
				"ModelActivityUseCaseReferenceRevisionPointId",
				_modelActivityId,
				ContextRevisionPointId,
				entityRevisionCache);
		}

	}
}
