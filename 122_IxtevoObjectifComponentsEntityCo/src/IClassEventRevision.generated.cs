/*
 * Read-only revision snapshot of a class event element. The scalar properties return stored
 * values, while Type and Parent look up related revisions through RevisionQueryService. Each
 * lookup passes the inherited session, a stored foreign key (_type or _owner) and a revision
 * point, so the related revision returned is the one in effect at that point. The properties use
 * this instance's ContextRevisionPointId. The Get overloads take an explicit point, or a cache,
 * instead.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using System.Diagnostics.CodeAnalysis;
	using System;
	using System.Collections.Concurrent;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
	
	[RevisionedEntityType(typeof(IClassEvent))]
	public class IClassEventRevision: IElementRevision
	{
		public virtual long IClassEventRevisionPointId
		{
			get
			{
				return this._iClassEventRevisionPointId;
			}
		}
	
		public virtual long IClassEventId
		{
			get
			{
				return this._iClassEventId;
			}
		}
	
		public virtual string TechnicalName
		{
			get
			{
				return this._technicalName;
			}
		}
	
		/// <summary>
		/// The attribute marks the note text as RTF, so the string holds formatted content rather
		/// than plain text.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get
			{
				return this._note;
			}
		}
	
		public virtual bool HasAddRemoveCode
		{
			get
			{
				return this._hasAddRemoveCode;
			}
		}
	
		public virtual Guid MddId
		{
			get
			{
				return this._mddId;
			}
		}
	
		public virtual AccessRight AccessType
		{
			get
			{
				return this._accessType;
			}
		}
	
		public virtual long Specifiers
		{
			get
			{
				return this._specifiers;
			}
		}
	
		public virtual ITypeRevision Type
		{
			get
			{
				// Looks up the referenced type revision from the nullable _type key at this
				// instance's context point. The string arguments name the revision entity and the
				// id and revision-point columns the service searches.
				return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(this._session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._type, this.ContextRevisionPointId);
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IClassRevision Parent
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(this._session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}
	
		/// <summary>
		/// This overload takes a parameter, so it sits beside object.GetType() instead of replacing
		/// it. It reads the type as of any revision point without changing ContextRevisionPointId.
		/// </summary>
		public virtual ITypeRevision GetType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(this._session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._type, contextRevisionPointId);
		}
	
		public virtual IClassRevision GetParent(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(this._session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, contextRevisionPointId);
		}
		
		/// <summary>
		/// Returns the stored key directly, with no query, and null when no type is referenced.
		/// </summary>
		public virtual long? GetTypeId()
		{
			return this._type;
		}
		

		/// <summary>
		/// Same lookup as Type, at this instance's context point, with the given cache passed
		/// through to the service.
		/// </summary>
		public virtual ITypeRevision GetType(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(this._session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._type, this.ContextRevisionPointId, entityRevisionCache);
        }
        
		private long _iClassEventRevisionPointId;
		private long _iClassEventId;
		private string _technicalName;
		private string _note;
		private bool _hasAddRemoveCode;
		private System.Guid _mddId;
		private AccessRight _accessType;
		private long _specifiers;
		/// <summary>
		/// Protected, unlike the other fields, so derived types can read it. It is passed as the
		/// ITypeId value, so it holds an id, not a revision point.
		/// </summary>
		protected long? _type;
	}
}
