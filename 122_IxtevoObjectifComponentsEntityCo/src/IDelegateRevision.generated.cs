/*
 * Read-only revision snapshot of a delegate type. Scalar properties return stored values.
 * ReturnType and the two parent properties look up single related revisions by the stored
 * _returnType and _owner keys. Parameters gathers the parameter revisions owned by this delegate's
 * id. It drops deleted ones and sets each survivor's context revision point, so the returned items
 * share the query's point. Each relationship comes in three forms: a property at this instance's
 * ContextRevisionPointId, a Get method taking an explicit point, and, for the return type, a
 * variant that passes a revision cache.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using System.Diagnostics.CodeAnalysis;
	using System;
	using System.Collections.Generic;
	using System.Collections.Concurrent;
	using System.Collections;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
	
	[RevisionedEntityType(typeof(IDelegate))]
	public class IDelegateRevision: ITypeRevision
	{
		public virtual long IDelegateRevisionPointId
		{
			get
			{
				return this._iDelegateRevisionPointId;
			}
		}
	
		public virtual long IDelegateId
		{
			get
			{
				return this._iDelegateId;
			}
		}
	
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get
			{
				return this._note;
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
	
		public virtual ITypeRevision ReturnType
		{
			get
			{
				// Looks up the return type's revision from the nullable _returnType key at this
				// instance's context point.
				return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(this._session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._returnType, this.ContextRevisionPointId);
			}
		}
	
		/// <summary>
		/// Queries owner-mapped parameter revisions whose Owner is _iDelegateId, not a
		/// revision-point id, at this instance's context point. Each read builds a new list.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IParameterRevision> Parameters
		{
			get
			{
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IParameterRevision>(this._session, "IParameterRevision", "IParameterId", "IParameterRevisionPointId", "Owner", this._iDelegateId, this.ContextRevisionPointId);
				IList<IParameterRevision> copies = new List<IParameterRevision>();
				// The query can return revisions marked Delete. These are skipped, so a parameter
				// removed at this point does not appear. Example: three results with one Delete
				// give a collection of two.
				foreach (IParameterRevision item in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Sets each kept item's context point to this delegate's, so the item carries
					// the same point the list was queried at.
					item.ContextRevisionPointId = this.ContextRevisionPointId;
					copies.Add(item);
				}

				// Wrapping in ReadOnlyCollection stops callers from adding or removing items. The
				// items themselves stay mutable.
				return new ReadOnlyCollection<IParameterRevision>(copies);
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision ParentAsPackage
		{
			get
			{
				// ParentAsPackage and ParentAsClass pass the same _owner key. They differ only in
				// the entity type and the key columns the service searches. Both are marked as
				// subsets of the element's Owner.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(this._session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IClassRevision ParentAsClass
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(this._session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}
	
		public virtual ITypeRevision GetReturnType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(this._session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._returnType, contextRevisionPointId);
		}
	
		/// <summary>
		/// Same steps as Parameters, but both the query and the point set on each item use the
		/// given contextRevisionPointId. This instance's ContextRevisionPointId is left unchanged.
		/// </summary>
		public virtual ReadOnlyCollection<IParameterRevision> GetParameters(long contextRevisionPointId)
		{
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IParameterRevision>(this._session, "IParameterRevision", "IParameterId", "IParameterRevisionPointId", "Owner", this._iDelegateId, contextRevisionPointId);
			IList<IParameterRevision> copies = new List<IParameterRevision>();
			foreach (IParameterRevision item in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				copies.Add(item);
			}

			return new ReadOnlyCollection<IParameterRevision>(copies);
		}
	
		public virtual IPackageRevision GetParentAsPackage(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(this._session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, contextRevisionPointId);
		}
	
		public virtual IClassRevision GetParentAsClass(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(this._session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, contextRevisionPointId);
		}
		
		/// <summary>
		/// Returns the stored return-type key with no query. The value is null when none is
		/// referenced.
		/// </summary>
		public virtual long? GetReturnTypeId()
		{
			return this._returnType;
		}
		

		/// <summary>
		/// Same lookup as ReturnType, at this instance's context point, with the given cache passed
		/// through to the service.
		/// </summary>
		public virtual ITypeRevision GetReturnType(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(this._session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._returnType, this.ContextRevisionPointId, entityRevisionCache);
        }
        
		private long _iDelegateRevisionPointId;
		private long _iDelegateId;
		private string _note;
		private System.Guid _mddId;
		private AccessRight _accessType;
		private long _specifiers;
		/// <summary>
		/// Protected so derived types can read it. Nullable because a delegate revision may
		/// reference no return type.
		/// </summary>
		protected long? _returnType;
	}
}
