/*
 * Revision snapshot of a Glossary that navigates its history. It lists the glossary's entry
 * revisions and resolves its owner as a project revision or an organization revision. Each
 * navigation member queries RevisionQueryService through _session. The properties use this
 * object's ContextRevisionPointId, and the Get methods take an explicit revision point instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof( Glossary ))]
	public class GlossaryRevision : IElementRevision
	{
		private long _glossaryRevisionPointId;
		private long _glossaryId;

		public virtual long GlossaryRevisionPointId
		{
			get
			{
				return _glossaryRevisionPointId;
			}
		}

		public virtual long GlossaryId
		{
			get
			{
				return _glossaryId;
			}
		}

		[Subsets(typeof( IElementRevision ), "OwnedElements")]
		public virtual ReadOnlyCollection<GlossaryEntryRevision> GlossaryEntries
		{
			get
			{
				// Selects entry revisions whose Owner column equals this glossary's id as of
				// ContextRevisionPointId. A fresh query runs on every read of the property.
				IList<GlossaryEntryRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<GlossaryEntryRevision>(
					_session,
					"GlossaryEntryRevision",
					"GlossaryEntryId",
					"GlossaryEntryRevisionPointId",
					"Owner",
					this._glossaryId,
					this.ContextRevisionPointId);

				IList<GlossaryEntryRevision> nonDeletedRevisions = new List<GlossaryEntryRevision>();

				// Entries whose revision at this point is a Delete are dropped, so removed entries
				// do not appear in the list.
				foreach (GlossaryEntryRevision revision in revisions.Where(
					q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Stamping the context point on each entry makes its own navigation, such as
					// GlossaryEntryRevision.Glossary, resolve at the same point as this glossary.
					revision.ContextRevisionPointId = ContextRevisionPointId;
					nonDeletedRevisions.Add(revision);
				}

				// Read-only wrapper over a list built for this call.
				return new ReadOnlyCollection<GlossaryEntryRevision>(nonDeletedRevisions);
			}
		}


		public virtual ReadOnlyCollection<GlossaryEntryRevision> GetGlossaryEntries(long contextRevisionPointId)
		{
			IList<GlossaryEntryRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<GlossaryEntryRevision>(
				_session,
				"GlossaryEntryRevision",
				"GlossaryEntryId",
				"GlossaryEntryRevisionPointId",
				"Owner",
				this._glossaryId,
				contextRevisionPointId);

			IList<GlossaryEntryRevision> nonDeletedRevisions = new List<GlossaryEntryRevision>();

			foreach (GlossaryEntryRevision revision in revisions.Where(
				q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				// Each entry is stamped with the explicit point passed in, not with this object's
				// ContextRevisionPointId.
				revision.ContextRevisionPointId = contextRevisionPointId;
				nonDeletedRevisions.Add(revision);
			}

			return new ReadOnlyCollection<GlossaryEntryRevision>(nonDeletedRevisions);
		}


		[Subsets(typeof( IElementRevision ), "Owner")]
		public virtual ProjectRevision Project
		{
			get
			{
				// Project and Organization pass the same _owner id, but each searches its own
				// revision table with its own column names.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(
					_session,
					"ProjectRevision",
					"ProjectId",
					"ProjectRevisionPointId",
					this._owner,
					this.ContextRevisionPointId);
			}
		}


		/// <summary>
		/// Explicit-point form of Project.
		/// </summary>
		public virtual ProjectRevision GetProject(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(
				_session,
				"ProjectRevision",
				"ProjectId",
				"ProjectRevisionPointId",
				this._owner,
				contextRevisionPointId);
		}


		[Subsets(typeof( IElementRevision ), "Owner")]
		public virtual OrganizationRevision Organization
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(
					_session,
					"OrganizationRevision",
					"OrganizationId",
					"OrganizationRevisionPointId",
					this._owner,
					this.ContextRevisionPointId);
			}
		}


		public virtual OrganizationRevision GetOrganization(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(
				_session,
				"OrganizationRevision",
				"OrganizationId",
				"OrganizationRevisionPointId",
				this._owner,
				contextRevisionPointId);
		}
	}
}
