/*
 * Read-only revision snapshot of a GlossaryEntry that exposes its revision point, entity id and
 * RTF-marked description, and resolves the owning glossary's revision through
 * RevisionQueryService.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof( GlossaryEntry ))]
	public class GlossaryEntryRevision : IElementRevision
	{
		private long _glossaryEntryRevisionPointId;
		private long _glossaryEntryId;
		private string _glossaryEntryDescription;

		public virtual long GlossaryEntryRevisionPointId
		{
			get
			{
				return _glossaryEntryRevisionPointId;
			}
		}

		public virtual long GlossaryEntryId
		{
			get
			{
				return _glossaryEntryId;
			}
		}

		[LargeTextFormat("RTF")]
		public virtual string GlossaryEntryDescription
		{
			get
			{
				return _glossaryEntryDescription;
			}
		}


		/// <summary>
		/// Resolves the owning GlossaryRevision from _owner at this object's
		/// ContextRevisionPointId, so the result depends on which context point is set when the
		/// property is read.
		/// </summary>
		[Subsets(typeof( IElementRevision ), "Owner")]
		public virtual GlossaryRevision Glossary
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<GlossaryRevision>(
					_session,
					"GlossaryRevision",
					"GlossaryId",
					"GlossaryRevisionPointId",
					this._owner,
					this.ContextRevisionPointId);
			}
		}


		/// <summary>
		/// Same lookup as Glossary, but at a point the caller chooses instead of
		/// ContextRevisionPointId.
		/// </summary>
		public virtual GlossaryRevision GetGlossary(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<GlossaryRevision>(
				_session,
				"GlossaryRevision",
				"GlossaryId",
				"GlossaryRevisionPointId",
				this._owner,
				contextRevisionPointId);
		}
	}
}
