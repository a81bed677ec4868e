/*
 * Represents a revision of a link between a model activity element and the activity group that
 * contains it. It stores only the two ids and resolves each to a revision through
 * RevisionQueryService using _session. Each side can be resolved at ContextRevisionPointId, at an
 * explicit revision point, or at ContextRevisionPointId with an entity revision cache. The raw ids
 * are also available without a query.
 */
using NHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof (ModelActivityGroupElementReference))]
	public class ModelActivityGroupElementReferenceRevision : IElementRevision
	{
		/// <summary>
		/// Revision point at which this link snapshot was recorded; it is exposed read-only.
		/// </summary>
		private long _modelActivityGroupElementReferenceRevisionPointId;
		private long _modelActivityGroupElementReferenceId;

		/// <summary>
		/// Entity ids of the two ends of the link; every lookup in this class starts from one of
		/// them.
		/// </summary>
		protected long _modelActivityElement;
		protected long _modelActivityGroup;


		public virtual long ModelActivityGroupElementReferenceRevisionPointId
		{
			get
			{
				return _modelActivityGroupElementReferenceRevisionPointId;
			}
		}

		public virtual long ModelActivityGroupElementReferenceId
		{
			get
			{
				return _modelActivityGroupElementReferenceId;
			}
		}

		/// <summary>
		/// ModelActivityElementRevision to which this reference belongs.
		/// </summary>
		public virtual ModelActivityElementRevision ModelActivityElement
		{
			get
			{
				// Queries on every read for the element revision with id _modelActivityElement as
				// of ContextRevisionPointId.
				return RevisionQueryService.GetInverseRelationshipRevision<ModelActivityElementRevision>(_session, "IElementRevision", "ModelActivityElementRevision", "ModelActivityElementId", "ModelActivityElementRevisionPointId", _modelActivityElement, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// AbstractModelActivityGroupRevision containing this reference.
		/// </summary>
		public virtual AbstractModelActivityGroupRevision ModelActivityGroup
		{
			get
			{
				// Declared as AbstractModelActivityGroupRevision, so the result can be any group
				// revision type, such as ModelActivityPartitionRevision, which derives from it.
				return RevisionQueryService.GetInverseRelationshipRevision<AbstractModelActivityGroupRevision>(_session, "IElementRevision", "AbstractModelActivityGroupRevision", "AbstractModelActivityGroupId", "AbstractModelActivityGroupRevisionPointId", _modelActivityGroup, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// ModelActivityElementRevision to which this reference belongs.
		/// </summary>
		public virtual ModelActivityElementRevision GetModelActivityElement (long contextRevisionPointId)
		{
			// Same lookup as ModelActivityElement but at the caller's revision point, leaving
			// ContextRevisionPointId untouched.
			return RevisionQueryService.GetInverseRelationshipRevision<ModelActivityElementRevision>(_session, "IElementRevision", "ModelActivityElementRevision", "ModelActivityElementId", "ModelActivityElementRevisionPointId", _modelActivityElement, contextRevisionPointId);
		}

		/// <summary>
		/// AbstractModelActivityGroupRevision containing this reference.
		/// </summary>
		public virtual AbstractModelActivityGroupRevision GetModelActivityGroup (long contextRevisionPointId)
		{
			// Group counterpart of GetModelActivityElement, evaluated at the caller's revision
			// point.
			return RevisionQueryService.GetInverseRelationshipRevision<AbstractModelActivityGroupRevision>(_session, "IElementRevision", "AbstractModelActivityGroupRevision", "AbstractModelActivityGroupId", "AbstractModelActivityGroupRevisionPointId", _modelActivityGroup, contextRevisionPointId);
		}

		#region Fields and Properties
		
		/// <summary>
		/// ModelActivityElementRevision to which this reference belongs.
		/// </summary>
		public virtual long? GetModelActivityElementId ()
		{
			// Returns the stored id wrapped as long?, so it is never null here, and no query is
			// run.
			return _modelActivityElement;
		}

		/// <summary>
		/// AbstractModelActivityGroupRevision containing this reference.
		/// </summary>
		public virtual long? GetModelActivityGroupId ()
		{
			return _modelActivityGroup;
		}

		/// <summary>
		/// ModelActivityElementRevision to which this reference belongs.
		/// </summary>
		public virtual ModelActivityElementRevision GetModelActivityElement (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			// Evaluates at ContextRevisionPointId and passes entityRevisionCache to the query
			// service.
			return RevisionQueryService.GetInverseRelationshipRevision<ModelActivityElementRevision>(_session, "IElementRevision", "ModelActivityElementRevision", "ModelActivityElementId", "ModelActivityElementRevisionPointId", _modelActivityElement, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// AbstractModelActivityGroupRevision containing this reference.
		/// </summary>
		public virtual AbstractModelActivityGroupRevision GetModelActivityGroup (Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<AbstractModelActivityGroupRevision>(_session, "IElementRevision", "AbstractModelActivityGroupRevision", "AbstractModelActivityGroupId", "AbstractModelActivityGroupRevisionPointId", _modelActivityGroup, ContextRevisionPointId, entityRevisionCache);
		}
		#endregion
	}
}
