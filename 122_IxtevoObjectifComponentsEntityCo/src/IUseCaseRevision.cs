using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Read-only view of one use case as it stood at a revision point. Scalar values are the stored
	/// ones. Related elements are looked up on demand at ContextRevisionPointId, or at a point the
	/// caller passes in. Each query runs again on every access, so cache a result if it is read in
	/// a loop.
	/// </summary>
	[RevisionedEntityType(typeof(IUseCase))]
	public class IUseCaseRevision : IElementRevision
	{
		/// <summary>
		/// No code in this class writes these fields; they are only read. Relationship lookups use
		/// _iUseCaseId, and the owner lookups use the inherited _owner.
		/// </summary>
		private Int64 _iUseCaseRevisionPointId;
		private Int64 _iUseCaseId;
		private Boolean _abstract;
		private String _shortDescription;
		private String _preCondition;
		private String _successGuarantee;
		private String _minimalGuarantee;
		private String _identifier;
		private Int64 _plannedWorkload;
		private Boolean _isFixed;
		/// <summary>
		/// Nullable because a use case need not be linked to an architecture component.
		/// GetArchitectureComponentId returns this value without querying.
		/// </summary>
		protected long? _architectureComponent;

		public virtual Int64 IUseCaseRevisionPointId
		{
			get
			{
				return _iUseCaseRevisionPointId;
			}
		}
		public virtual Int64 IUseCaseId
		{
			get
			{
				return _iUseCaseId;
			}
		}
		public virtual Boolean Abstract
		{
			get
			{
				return _abstract;
			}
		}
		[LargeTextFormat("RTF")]
		public virtual String ShortDescription
		{
			get
			{
				return _shortDescription;
			}
		}
		[LargeTextFormat("RTF")]
		public virtual String PreCondition
		{
			get
			{
				return _preCondition;
			}
		}
		[LargeTextFormat("RTF")]
		public virtual String SuccessGuarantee
		{
			get
			{
				return _successGuarantee;
			}
		}
		[LargeTextFormat("RTF")]
		public virtual String MinimalGuarantee
		{
			get
			{
				return _minimalGuarantee;
			}
		}
		public virtual ReadOnlyCollection<IUseCaseGeneralizationRevision> Specializations
		{
			get
			{
				// These "persistent relationship" queries return the service result as it is.
				// Unlike the owned collections, no Deleted filter and no context hand-off happen
				// here.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IUseCaseGeneralizationRevision>(_session, "IElementRevision", "IUseCaseGeneralizationRevision", "IUseCaseGeneralizationId", "GeneralizedUseCase", "IUseCaseGeneralizationRevisionPointId", _iUseCaseId, ContextRevisionPointId);
			}
		}
		public virtual ReadOnlyCollection<ICommunicatesRelationshipRevision> CommunicatesRelationships
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ICommunicatesRelationshipRevision>(_session, "IElementRevision", "ICommunicatesRelationshipRevision", "ICommunicatesRelationshipId", "UseCase", "ICommunicatesRelationshipRevisionPointId", _iUseCaseId, ContextRevisionPointId);
			}
		}
		public virtual ReadOnlyCollection<IUsesRelationshipRevision> IncludingRelationships
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IUsesRelationshipRevision>(_session, "IElementRevision", "IUsesRelationshipRevision", "IUsesRelationshipId", "IncludedUseCase", "IUsesRelationshipRevisionPointId", _iUseCaseId, ContextRevisionPointId);
			}
		}
		public virtual ReadOnlyCollection<IExtendsRelationshipRevision> ExtendingRelationships
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IExtendsRelationshipRevision>(_session, "IElementRevision", "IExtendsRelationshipRevision", "IExtendsRelationshipId", "ExtendedUseCase", "IExtendsRelationshipRevisionPointId", _iUseCaseId, ContextRevisionPointId);
			}
		}
		public virtual ReadOnlyCollection<ModelActivityUseCaseReferenceRevision> ModelActivityReferences
		{
			get
			{
				// The first two names here are both ModelActivityUseCaseReferenceRevision, where
				// the other persistent queries pass "IElementRevision" first.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityUseCaseReferenceRevision>(_session, "ModelActivityUseCaseReferenceRevision", "ModelActivityUseCaseReferenceRevision", "ModelActivityUseCaseReferenceId", "UseCase", "ModelActivityUseCaseReferenceRevisionPointId", _iUseCaseId, ContextRevisionPointId);
			}
		}
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IUseCaseGeneralizationRevision> Generalizations
		{
			get
			{
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUseCaseGeneralizationRevision>(_session, "IUseCaseGeneralizationRevision", "IUseCaseGeneralizationId", "IUseCaseGeneralizationRevisionPointId", "Owner", _iUseCaseId, ContextRevisionPointId);
				var filtered = new List<IUseCaseGeneralizationRevision>();
				// Rows whose revision kind is Deleted are dropped, so an element removed at this
				// point does not show up as owned. When nothing survives, the result is an empty
				// collection, never null.
				foreach (IUseCaseGeneralizationRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Hands this snapshot's revision point to each child so that navigation
					// starting from the child resolves at the same point in history. The returned
					// objects are changed in place.
					rev.ContextRevisionPointId = this.ContextRevisionPointId;
					filtered.Add(rev);
				}
				return new ReadOnlyCollection<IUseCaseGeneralizationRevision>(filtered);
			}
		}
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IUsesRelationshipRevision> IncludedRelationships
		{
			get
			{
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUsesRelationshipRevision>(_session, "IUsesRelationshipRevision", "IUsesRelationshipId", "IUsesRelationshipRevisionPointId", "Owner", _iUseCaseId, ContextRevisionPointId);
				var filtered = new List<IUsesRelationshipRevision>();
				foreach (IUsesRelationshipRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = this.ContextRevisionPointId;
					filtered.Add(rev);
				}
				return new ReadOnlyCollection<IUsesRelationshipRevision>(filtered);
			}
		}
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IExtendsRelationshipRevision> ExtendedRelationships
		{
			get
			{
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IExtendsRelationshipRevision>(_session, "IExtendsRelationshipRevision", "IExtendsRelationshipId", "IExtendsRelationshipRevisionPointId", "Owner", _iUseCaseId, ContextRevisionPointId);
				var filtered = new List<IExtendsRelationshipRevision>();
				foreach (IExtendsRelationshipRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = this.ContextRevisionPointId;
					filtered.Add(rev);
				}
				return new ReadOnlyCollection<IExtendsRelationshipRevision>(filtered);
			}
		}
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual UseCaseFlowRevision BasicUseCaseFlow
		{
			get
			{
				// Owned flows are read like any other owned collection, but the property exposes
				// only one of them.
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseFlowRevision>(_session, "UseCaseFlowRevision", "UseCaseFlowId", "UseCaseFlowRevisionPointId", "Owner", _iUseCaseId, ContextRevisionPointId);
				var filtered = new List<UseCaseFlowRevision>();
				foreach (UseCaseFlowRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = this.ContextRevisionPointId;
					filtered.Add(rev);
				}
				// Returns null when there is no flow, or when every flow is marked deleted.
				// Callers must handle null.
				if (filtered.Count <= 0) return null;
				// If several flows survive the filter, the first one in query order wins. That
				// order is whatever RevisionQueryService returns.
				return filtered[0];
			}
		}
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision Parent
		{
			get
			{
				// The owner is resolved from the inherited _owner id as a package. ParentAsPattern
				// resolves the same id as a pattern, so at most one of the two is expected to
				// match a given owner.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
			}
		}
		/// <summary>Method GetSpecializations. 
		/// Query which specializations are specialized by this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<IUseCaseGeneralizationRevision> GetSpecializations(long contextRevisionPointId)
		{
			// Same query as Specializations, but at the caller's revision point instead of this
			// snapshot's.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IUseCaseGeneralizationRevision>(_session, "IElementRevision", "IUseCaseGeneralizationRevision", "IUseCaseGeneralizationId", "GeneralizedUseCase", "IUseCaseGeneralizationRevisionPointId", _iUseCaseId, contextRevisionPointId);
		}

		/// <summary>Method GetCommunicatesRelationships. 
		/// Query which communicateses relationships this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<ICommunicatesRelationshipRevision> GetCommunicatesRelationships(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ICommunicatesRelationshipRevision>(_session, "IElementRevision", "ICommunicatesRelationshipRevision", "ICommunicatesRelationshipId", "UseCase", "ICommunicatesRelationshipRevisionPointId", _iUseCaseId, contextRevisionPointId);
		}

		/// <summary>Method GetIncludingRelationships. 
		/// Query which includinges relationships this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<IUsesRelationshipRevision> GetIncludingRelationships(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IUsesRelationshipRevision>(_session, "IElementRevision", "IUsesRelationshipRevision", "IUsesRelationshipId", "IncludedUseCase", "IUsesRelationshipRevisionPointId", _iUseCaseId, contextRevisionPointId);
		}

		/// <summary>Method GetExtendingRelationships. 
		/// Query which extendinges relationships this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<IExtendsRelationshipRevision> GetExtendingRelationships(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IExtendsRelationshipRevision>(_session, "IElementRevision", "IExtendsRelationshipRevision", "IExtendsRelationshipId", "ExtendedUseCase", "IExtendsRelationshipRevisionPointId", _iUseCaseId, contextRevisionPointId);
		}

		/// <summary>Method GetModelActivityReferences. 
		/// Query which modelActivityReferenceses relationships this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityUseCaseReferenceRevision> GetModelActivityReferences(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityUseCaseReferenceRevision>(_session, "ModelActivityUseCaseReferenceRevision", "ModelActivityUseCaseReferenceRevision", "ModelActivityUseCaseReferenceId", "UseCase", "ModelActivityUseCaseReferenceRevisionPointId", _iUseCaseId, contextRevisionPointId);
		}

		/// <summary>Method GetGeneralizations. 
		/// Query which generalizationses compose this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<IUseCaseGeneralizationRevision> GetGeneralizations(long contextRevisionPointId)
		{
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUseCaseGeneralizationRevision>(_session, "IUseCaseGeneralizationRevision", "IUseCaseGeneralizationId", "IUseCaseGeneralizationRevisionPointId", "Owner", _iUseCaseId, contextRevisionPointId);
			List<IUseCaseGeneralizationRevision> filtered = new List<IUseCaseGeneralizationRevision>();
			foreach (IUseCaseGeneralizationRevision rev in all.Where(q=>q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				// Children get the revision point that was passed in, not this snapshot's own, so
				// later navigation stays at the requested point.
				rev.ContextRevisionPointId = contextRevisionPointId;
				filtered.Add(rev);
			}
			return new ReadOnlyCollection<IUseCaseGeneralizationRevision>(filtered);
		}

		/// <summary>Method GetIncludedRelationships. 
		/// Query which includedRelationshipses compose this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<IUsesRelationshipRevision> GetIncludedRelationships(long contextRevisionPointId)
		{
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUsesRelationshipRevision>(_session, "IUsesRelationshipRevision", "IUsesRelationshipId", "IUsesRelationshipRevisionPointId", "Owner", _iUseCaseId, contextRevisionPointId);
			List<IUsesRelationshipRevision> filtered = new List<IUsesRelationshipRevision>();
			foreach (IUsesRelationshipRevision rev in all.Where(q=>q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				filtered.Add(rev);
			}
			return new ReadOnlyCollection<IUsesRelationshipRevision>(filtered);
		}

		/// <summary>Method GetExtendedRelationships. 
		/// Query which extendedRelationshipses compose this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<IExtendsRelationshipRevision> GetExtendedRelationships(long contextRevisionPointId)
		{
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IExtendsRelationshipRevision>(_session, "IExtendsRelationshipRevision", "IExtendsRelationshipId", "IExtendsRelationshipRevisionPointId", "Owner", _iUseCaseId, contextRevisionPointId);
			List<IExtendsRelationshipRevision> filtered = new List<IExtendsRelationshipRevision>();
			foreach (IExtendsRelationshipRevision rev in all.Where(q=>q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				filtered.Add(rev);
			}
			return new ReadOnlyCollection<IExtendsRelationshipRevision>(filtered);
		}

		/// <summary>Method GetParent. 
		/// Query which packages compose this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual IPackageRevision GetParent(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
		}

		/// <summary>Method GetBasicUseCaseFlow. 
		/// Query which useCaseFlows compose this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual UseCaseFlowRevision GetBasicUseCaseFlow(long contextRevisionPointId)
		{
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseFlowRevision>(_session, "UseCaseFlowRevision", "UseCaseFlowId", "UseCaseFlowRevisionPointId", "Owner", _iUseCaseId, contextRevisionPointId);
			List<UseCaseFlowRevision> filtered = new List<UseCaseFlowRevision>();
			foreach (UseCaseFlowRevision rev in all.Where(q=>q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				filtered.Add(rev);
			}
			// Same rule as BasicUseCaseFlow: null when nothing is left, else the first surviving
			// flow.
			if (filtered.Count <= 0) return null;
			return filtered[0];
		}
		/// <summary>This is a pseudo-element that uses another, similar inheritance hierarchy to model pattern user-generic relationship (PUG).
		/// It looks like this a Generalization is a Pug which can be created in a Pattern.</summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern
		{
			get
			{
				// Reads the same _owner as Parent, looked up among pattern revisions.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId);
			}
		}
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<UseCaseStoryRevision> UseCaseStories
		{
			get
			{
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseStoryRevision>(_session, "UseCaseStoryRevision", "UseCaseStoryId", "UseCaseStoryRevisionPointId", "Owner", _iUseCaseId, ContextRevisionPointId);
				var filtered = new List<UseCaseStoryRevision>();
				foreach (UseCaseStoryRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = this.ContextRevisionPointId;
					filtered.Add(rev);
				}
				return new ReadOnlyCollection<UseCaseStoryRevision>(filtered);
			}
		}
		/// <summary>Method GetParentAsPattern. 
		/// This is a pseudo-element that uses another, similar inheritance hierarchy to model pattern user-generic relationship (PUG).
		/// It looks like this a Generalization is a Pug which can be created in a Pattern.
		/// Query which parentAsPatterns compose this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
		}

		/// <summary>Method GetUseCaseStories. 
		/// Query which useCaseStories compose this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<UseCaseStoryRevision> GetUseCaseStories(long contextRevisionPointId)
		{
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseStoryRevision>(_session, "UseCaseStoryRevision", "UseCaseStoryId", "UseCaseStoryRevisionPointId", "Owner", _iUseCaseId, contextRevisionPointId);
			List<UseCaseStoryRevision> filtered = new List<UseCaseStoryRevision>();
			foreach (UseCaseStoryRevision rev in all.Where(q=>q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				filtered.Add(rev);
			}
			return new ReadOnlyCollection<UseCaseStoryRevision>(filtered);
		}
		/// <summary>Identifier is a user-defined unique name that orders use cases w.r.t.
		/// the order in which they were conceived. The checker should ensure uniqueness of
		/// identifiers. Note: this is a legacy value</summary>
		public virtual String Identifier
		{
			get
			{
				return _identifier;
			}
		}
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<UseCaseAttachRshipRevision> ChildUseCaseAttachRships
		{
			get
			{
				// Keyed on "Owner". The use case owns these attach relationships.
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseAttachRshipRevision>(_session, "UseCaseAttachRshipRevision", "UseCaseAttachRshipId", "UseCaseAttachRshipRevisionPointId", "Owner", _iUseCaseId, ContextRevisionPointId);
				var filtered = new List<UseCaseAttachRshipRevision>();
				foreach (UseCaseAttachRshipRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = this.ContextRevisionPointId;
					filtered.Add(rev);
				}
				return new ReadOnlyCollection<UseCaseAttachRshipRevision>(filtered);
			}
		}
		/// <summary>Method GetChildUseCaseAttachRships. 
		/// Query which childUseCaseAttachRshipses compose this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<UseCaseAttachRshipRevision> GetChildUseCaseAttachRships(long contextRevisionPointId)
		{
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseAttachRshipRevision>(_session, "UseCaseAttachRshipRevision", "UseCaseAttachRshipId", "UseCaseAttachRshipRevisionPointId", "Owner", _iUseCaseId, contextRevisionPointId);
			List<UseCaseAttachRshipRevision> filtered = new List<UseCaseAttachRshipRevision>();
			foreach (UseCaseAttachRshipRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				filtered.Add(rev);
			}
			return new ReadOnlyCollection<UseCaseAttachRshipRevision>(filtered);
		}
		[Subsets(typeof(IElementRevision), "Servers")]
		public virtual ReadOnlyCollection<UseCaseAttachRshipRevision> UseCaseAttachRships
		{
			get
			{
				// Same relationship type as ChildUseCaseAttachRships, but keyed on
				// "ClientElement". These are the links where this use case is the client, whether
				// or not it owns them. Both properties can contain the same link.
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseAttachRshipRevision>(_session, "UseCaseAttachRshipRevision", "UseCaseAttachRshipId", "UseCaseAttachRshipRevisionPointId", "ClientElement", _iUseCaseId, ContextRevisionPointId);
				var filtered = new List<UseCaseAttachRshipRevision>();
				foreach (UseCaseAttachRshipRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = this.ContextRevisionPointId;
					filtered.Add(rev);
				}
				return new ReadOnlyCollection<UseCaseAttachRshipRevision>(filtered);
			}
		}
		/// <summary>Method GetUseCaseAttachRships. 
		/// Query which useCaseAttachRshipses compose this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<UseCaseAttachRshipRevision> GetUseCaseAttachRships(long contextRevisionPointId)
		{
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<UseCaseAttachRshipRevision>(_session, "UseCaseAttachRshipRevision", "UseCaseAttachRshipId", "UseCaseAttachRshipRevisionPointId", "ClientElement", _iUseCaseId, contextRevisionPointId);
			List<UseCaseAttachRshipRevision> filtered = new List<UseCaseAttachRshipRevision>();
			foreach (UseCaseAttachRshipRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				filtered.Add(rev);
			}
			return new ReadOnlyCollection<UseCaseAttachRshipRevision>(filtered);
		}
		/// <summary>
		/// The stored number is in WorkloadUnit units. It is a whole number, so fractional
		/// workloads cannot be held.
		/// </summary>
		[RelatedUnitAttribute(typeof(WorkloadUnit))]
		public virtual Int64 PlannedWorkload
		{
			get
			{
				return _plannedWorkload;
			}
		}
		public virtual Boolean IsFixed
		{
			get
			{
				return _isFixed;
			}
		}
		[Subsets(typeof(IElementRevision), "Clients")]
		public virtual ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision> ActivityRealizeUseCaseRships
		{
			get
			{
				// Keyed on "ServerElement". This lists realizations that point at this use case,
				// not ones it owns.
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizeUseCaseRshipRevision>(_session, "ActivityRealizeUseCaseRshipRevision", "ActivityRealizeUseCaseRshipId", "ActivityRealizeUseCaseRshipRevisionPointId", "ServerElement", _iUseCaseId, ContextRevisionPointId);
				var filtered = new List<ActivityRealizeUseCaseRshipRevision>();
				foreach (ActivityRealizeUseCaseRshipRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					rev.ContextRevisionPointId = this.ContextRevisionPointId;
					filtered.Add(rev);
				}
				return new ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision>(filtered);
			}
		}
		/// <summary>Method GetActivityRealizeUseCaseRships. 
		/// Query which activityRealizeUseCaseRshipses compose this UseCase 
		/// and owned by a revision of an element
		/// </summary>
		public virtual ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision> GetActivityRealizeUseCaseRships(long contextRevisionPointId)
		{
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityRealizeUseCaseRshipRevision>(_session, "ActivityRealizeUseCaseRshipRevision", "ActivityRealizeUseCaseRshipId", "ActivityRealizeUseCaseRshipRevisionPointId", "ServerElement", _iUseCaseId, contextRevisionPointId);
			List<ActivityRealizeUseCaseRshipRevision> filtered = new List<ActivityRealizeUseCaseRshipRevision>();
			foreach (ActivityRealizeUseCaseRshipRevision rev in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				filtered.Add(rev);
			}
			return new ReadOnlyCollection<ActivityRealizeUseCaseRshipRevision>(filtered);
		}
		public virtual IPackageRevision ArchitectureComponent
		{
			get
			{
				// Lookup by the stored nullable component id, at this snapshot's revision point.
				return RevisionQueryService.GetInverseRelationshipRevision<IPackageRevision>(_session, "IElementRevision", "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _architectureComponent, ContextRevisionPointId);
			}
		}
		/// <summary>Method GetArchitectureComponent. 
		/// Query which packages are used by this UseCase 
		/// and owned by a revision of an element.
		/// This represents the inverse way of querying GetArchitectureComponentId()</summary>
		public virtual IPackageRevision GetArchitectureComponent(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IPackageRevision>(_session, "IElementRevision", "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _architectureComponent, contextRevisionPointId);
		}

		/// <summary>Method GetArchitectureComponentId. 
		/// Return the Id only (instead of the revisionpoint and revision).
		/// </summary>
		public virtual long? GetArchitectureComponentId()
		{
			// Returns the stored id without a query or a revision lookup. It is null when no
			// component is linked.
			return _architectureComponent;
		}

		/// <summary>Method GetSpecializations. 
		/// Query which specializations are specialized by this UseCase 
		/// and owned by a revision of an element.
		/// This method can use a collection of IEntityRevisions which have been read earlier. This can
		/// be useful in case of Copy/Paste.
		/// </summary>
		public virtual ReadOnlyCollection<IUseCaseGeneralizationRevision> GetSpecializations(IEntityRevisionCache entityRevisionCache)
		{
			// Uses this snapshot's revision point together with revisions already held in the
			// cache. This lets a run of related lookups reuse entities that were read earlier.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IUseCaseGeneralizationRevision>(_session, "IElementRevision", "IUseCaseGeneralizationRevision", "IUseCaseGeneralizationId", "GeneralizedUseCase", "IUseCaseGeneralizationRevisionPointId", _iUseCaseId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>Method GetCommunicatesRelationships. 
		/// Query which communicateses relationships this UseCase 
		/// and owned by a revision of an element.
		/// This method can use a collection of IEntityRevisions which have been read earlier. This can
		/// be useful in case of Copy/Paste.
		/// </summary>
		public virtual ReadOnlyCollection<ICommunicatesRelationshipRevision> GetCommunicatesRelationships(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ICommunicatesRelationshipRevision>(_session, "IElementRevision", "ICommunicatesRelationshipRevision", "ICommunicatesRelationshipId", "UseCase", "ICommunicatesRelationshipRevisionPointId", _iUseCaseId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>Method GetIncludingRelationships. 
		/// Query which includinges relationships this UseCase 
		/// and owned by a revision of an element.
		/// This method can use a collection of IEntityRevisions which have been read earlier. This can
		/// be useful in case of Copy/Paste.
		/// </summary>
		public virtual ReadOnlyCollection<IUsesRelationshipRevision> GetIncludingRelationships(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IUsesRelationshipRevision>(_session, "IElementRevision", "IUsesRelationshipRevision", "IUsesRelationshipId", "IncludedUseCase", "IUsesRelationshipRevisionPointId", _iUseCaseId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>Method GetExtendingRelationships. 
		/// Query which extendinges relationships this UseCase 
		/// and owned by a revision of an element.
		/// This method can use a collection of IEntityRevisions which have been read earlier. This can
		/// be useful in case of Copy/Paste.
		/// </summary>
		public virtual ReadOnlyCollection<IExtendsRelationshipRevision> GetExtendingRelationships(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IExtendsRelationshipRevision>(_session, "IElementRevision", "IExtendsRelationshipRevision", "IExtendsRelationshipId", "ExtendedUseCase", "IExtendsRelationshipRevisionPointId", _iUseCaseId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>Method GetModelActivityReferences. 
		/// Query which modelActivityReferenceses relationships this UseCase 
		/// and owned by a revision of an element.
		/// This method can use a collection of IEntityRevisions which have been read earlier. This can
		/// be useful in case of Copy/Paste.
		/// </summary>
		public virtual ReadOnlyCollection<ModelActivityUseCaseReferenceRevision> GetModelActivityReferences(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityUseCaseReferenceRevision>(_session, "ModelActivityUseCaseReferenceRevision", "ModelActivityUseCaseReferenceRevision", "ModelActivityUseCaseReferenceId", "UseCase", "ModelActivityUseCaseReferenceRevisionPointId", _iUseCaseId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>Method GetArchitectureComponent. 
		/// Query which packages are used by this UseCase 
		/// and owned by a revision of an element. This represents the inverse way of querying GetArchitectureComponentId().
		/// This method can use a collection of IEntityRevisions which have been read earlier. This can
		/// be useful in case of Copy/Paste.
		/// </summary>
		public virtual IPackageRevision GetArchitectureComponent(IEntityRevisionCache entityRevisionCache)
		{
			// Same as ArchitectureComponent, but may take the package from the given cache instead
			// of a fresh read.
			return RevisionQueryService.GetInverseRelationshipRevision<IPackageRevision>(_session, "IElementRevision", "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _architectureComponent, ContextRevisionPointId, entityRevisionCache);
		}

	}
}
