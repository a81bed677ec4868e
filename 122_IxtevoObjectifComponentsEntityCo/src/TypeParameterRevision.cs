/*
 * Represents a revision of a type parameter holding its ids and a numeric specifiers value. It
 * resolves the owning type or method from _owner through RevisionQueryService, either at
 * ContextRevisionPointId or at an explicit revision point.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof (TypeParameter))]
	public class TypeParameterRevision : ITypeRevision
	{
		private long _typeParameterRevisionPointId;
		private long _typeParameterId;
		private long _specifiers;

		public virtual long TypeParameterRevisionPointId
		{
			get
			{
				return _typeParameterRevisionPointId;
			}
		}

		public virtual long TypeParameterId
		{
			get
			{
				return _typeParameterId;
			}
		}

		/// <summary>
		/// Returned exactly as stored; this class gives its bits no meaning.
		/// </summary>
		public virtual long Specifiers
		{
			get
			{
				return _specifiers;
			}
		}

		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
		public virtual ITypeRevision ParentAsType
		{
			get
			{
				// ParentAsType and ParentAsMethod both query with the same _owner id, each against
				// a different revision type.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<ITypeRevision>(_session, "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._owner, ContextRevisionPointId);
			}
		}

		[SubsetsAttribute(typeof(IElementRevision), "Owner")]
		public virtual IMethodRevision ParentAsMethod
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IMethodRevision>(_session, "IMethodRevision", "IMethodId", "IMethodRevisionPointId", this._owner, ContextRevisionPointId);
			}
		}

		public virtual ITypeRevision GetParentAsType (long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ITypeRevision>(_session, "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._owner, contextRevisionPointId);
		}

		public virtual IMethodRevision GetParentAsMethod (long contextRevisionPointId)
		{
			// Explicit-point form of ParentAsMethod; ContextRevisionPointId is left unchanged.
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IMethodRevision>(_session, "IMethodRevision", "IMethodId", "IMethodRevisionPointId", this._owner, contextRevisionPointId);
		}
	}
}
