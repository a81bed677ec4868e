/*
 * Read-only revision snapshot of an enumeration type. Scalar properties return stored values.
 * EnumerationValues gathers the value revisions whose Owner is this enumeration's id. It skips
 * those marked deleted and sets each kept value's context revision point. Because
 * IEnumerationValueRevision resolves its own Parent through its ContextRevisionPointId, navigating
 * back from a returned value uses the same point. Parent lookups use the shared _owner key against
 * either a package or a class. Each relationship is available as a property at this instance's
 * point or as a Get method taking an explicit point.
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
	
	[RevisionedEntityType(typeof(IEnumeration))]
	public class IEnumerationRevision: ITypeRevision
	{
		public virtual long IEnumerationRevisionPointId
		{
			get
			{
				return this._iEnumerationRevisionPointId;
			}
		}
	
		public virtual long IEnumerationId
		{
			get
			{
				return this._iEnumerationId;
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
	
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IEnumerationValueRevision> EnumerationValues
		{
			get
			{
				// The owner key is _iEnumerationId, the entity id, so the values found belong to
				// the enumeration as a whole, not to one revision row. The context point then
				// selects which revision of each value is returned.
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IEnumerationValueRevision>(this._session, "IEnumerationValueRevision", "IEnumerationValueId", "IEnumerationValueRevisionPointId", "Owner", this._iEnumerationId, this.ContextRevisionPointId);
				IList<IEnumerationValueRevision> copies = new List<IEnumerationValueRevision>();
				// Values whose revision at this point is a Delete are excluded. Example: values A,
				// B and C, with B deleted, yield a collection of A and C.
				foreach (IEnumerationValueRevision item in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Needed because each value's Parent property queries with its own
					// ContextRevisionPointId. Without this, navigating from a value could resolve
					// against a different point.
					item.ContextRevisionPointId = this.ContextRevisionPointId;
					copies.Add(item);
				}

				// A fresh read-only collection on every read, so repeated reads do not share a
				// list.
				return new ReadOnlyCollection<IEnumerationValueRevision>(copies);
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision ParentAsPackage
		{
			get
			{
				// ParentAsPackage and ParentAsClass both pass _owner. Only the searched entity
				// type and key columns differ.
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
	
		/// <summary>
		/// Same filtering and stamping as EnumerationValues, using the given point for both the
		/// query and the items. The point set on the items is the one passed in, not this
		/// instance's.
		/// </summary>
		public virtual ReadOnlyCollection<IEnumerationValueRevision> GetEnumerationValues(long contextRevisionPointId)
		{
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IEnumerationValueRevision>(this._session, "IEnumerationValueRevision", "IEnumerationValueId", "IEnumerationValueRevisionPointId", "Owner", this._iEnumerationId, contextRevisionPointId);
			IList<IEnumerationValueRevision> copies = new List<IEnumerationValueRevision>();
			foreach (IEnumerationValueRevision item in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				copies.Add(item);
			}

			return new ReadOnlyCollection<IEnumerationValueRevision>(copies);
		}
	
		public virtual IPackageRevision GetParentAsPackage(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(this._session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, contextRevisionPointId);
		}
	
		/// <summary>
		/// Class-owner lookup at an explicit point, using the same _owner key as
		/// GetParentAsPackage.
		/// </summary>
		public virtual IClassRevision GetParentAsClass(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(this._session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, contextRevisionPointId);
		}
		
		private long _iEnumerationRevisionPointId;
		private long _iEnumerationId;
		private string _note;
		private System.Guid _mddId;
		private AccessRight _accessType;
		private long _specifiers;
	}
}
