/*
 * Holds one revision of a composition link between two CustomizedViewType records and resolves
 * both ends of it at a chosen revision point. The parent is found by passing _owner to
 * RevisionQueryService.GetInverseMappingRelationshipRevision. The child is found by querying
 * CustomizedViewTypeRevision rows owned by _customizedViewTypeCompositionId, dropping Delete
 * revisions, giving each remaining row the revision point used, and returning the first one or
 * null. Each property reads the point from ContextRevisionPointId, while its matching Get method
 * takes the point as an argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	// <summary>
	// This entity stores information about revisions of composition relationship for CustomizedViewType
	// </summary>
	[RevisionedEntityType(typeof(CustomizedViewTypeComposition))]
	public partial class CustomizedViewTypeCompositionRevision : IElementRevision
	{
		/// <summary>
		/// Only getters read these fields in this class, so they are assigned outside the code
		/// shown here.
		/// </summary>
		private Int64 _customizedViewTypeCompositionRevisionPointId;
		/// <summary>
		/// Child lookups use this id as the "Owner" key when matching CustomizedViewTypeRevision
		/// rows.
		/// </summary>
		private Int64 _customizedViewTypeCompositionId;
		private Guid _compositionUuid;
		private Guid _customizedCompositionUuid;

		/// <summary>
		/// Current revision point. Unique identifier of revision
		/// </summary>
		public virtual Int64 CustomizedViewTypeCompositionRevisionPointId
		{
			get { return (_customizedViewTypeCompositionRevisionPointId); }
		}

		/// <summary>
		/// Constructor of CustomizedViewTypeCompositionRevision
		/// </summary>
		public CustomizedViewTypeCompositionRevision()
		{
		}

		/// <summary>
		/// Unique identifier of the entity
		/// </summary>
		public virtual Int64 CustomizedViewTypeCompositionId
		{
			get { return _customizedViewTypeCompositionId; }
		}

		/// <summary>
		/// Unique identifier of associated CompositionUuid
		/// </summary>
		public virtual Guid CompositionUuid
		{
			get { return _compositionUuid; }
		}

		/// <summary>
		/// Unique identifier of associated CustomizedCompositionUuid
		/// </summary>
		public virtual Guid CustomizedCompositionUuid
		{
			get { return _customizedCompositionUuid; }
		}

		/// <summary>
		/// Parent (Owner) of the Composition relationship
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual CustomizedViewTypeRevision ParentCustomizedViewType
		{
			get
			{
				// Passes _owner rather than the composition id, so the parent is resolved through
				// the owner reference at ContextRevisionPointId.
				return RevisionQueryService
					.GetInverseMappingRelationshipRevision<CustomizedViewTypeRevision>(_session,
						"CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId",
						_owner, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets parent (Owner) of the Composition relationship
		/// </summary>
		public virtual CustomizedViewTypeRevision GetParentCustomizedViewType(Int64 contextRevisionPointId)
		{
			// This is the same lookup as ParentCustomizedViewType, but at a point the caller
			// supplies, so ContextRevisionPointId is neither read nor changed.
			return RevisionQueryService
				.GetInverseMappingRelationshipRevision<CustomizedViewTypeRevision>(_session,
					"CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId",
					_owner, contextRevisionPointId);
		}

		/// <summary>
		/// Child (OwnedElement) of the Composition relationship
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual CustomizedViewTypeRevision ChildCustomizedViewType
		{
			get
			{
				// Fetches every revision owned by this composition as of ContextRevisionPointId.
				IList<CustomizedViewTypeRevision> childCustomizedViewTypeRevisions = RevisionQueryService
					.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeRevision>(_session,
						"CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", "Owner",
						_customizedViewTypeCompositionId, ContextRevisionPointId);

				IList<CustomizedViewTypeRevision> childCustomizedViewTypeRevisionsFull = new List<CustomizedViewTypeRevision>();
				// Skips revisions of kind Delete, so a child deleted by that point gives null
				// rather than a removed element.
				foreach (CustomizedViewTypeRevision revision in childCustomizedViewTypeRevisions.Where(
					q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Changes the returned objects so that each child carries the same revision
					// point this lookup used.
					revision.ContextRevisionPointId = ContextRevisionPointId;
					childCustomizedViewTypeRevisionsFull.Add(revision);
				}

				// Only the first remaining revision is returned. For example, if the query gives a
				// Delete revision and then an Update revision, the Update one is returned; if
				// nothing remains, the result is null.
				return childCustomizedViewTypeRevisionsFull.Count > 0
					? childCustomizedViewTypeRevisionsFull[0]
					: null;
			}
		}

		/// <summary>
		/// Gets child (OwnedElement) of the Composition relationship
		/// </summary>
		public virtual CustomizedViewTypeRevision GetChildCustomizedViewType(Int64 contextRevisionPointId)
		{
			IList<CustomizedViewTypeRevision> childCustomizedViewTypeRevisions = RevisionQueryService
				.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeRevision>(_session,
					"CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", "Owner",
					_customizedViewTypeCompositionId, contextRevisionPointId);

			IList<CustomizedViewTypeRevision> childCustomizedViewTypeRevisionsFull = new List<CustomizedViewTypeRevision>();
			foreach (CustomizedViewTypeRevision revision in childCustomizedViewTypeRevisions.Where(
				q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				// Stamps the point passed in, not this object's ContextRevisionPointId, onto each
				// child.
				revision.ContextRevisionPointId = contextRevisionPointId;
				childCustomizedViewTypeRevisionsFull.Add(revision);
			}

			return childCustomizedViewTypeRevisionsFull.Count > 0
				? childCustomizedViewTypeRevisionsFull[0]
				: null;
		}
	}
}
