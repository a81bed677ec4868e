/*
 * Exposes one stored revision of a class property as read-only data and resolves the elements
 * related to it at a chosen revision point. Scalar values come from private fields that no member
 * here ever writes. Every relationship is resolved on each access through RevisionQueryService,
 * using the inherited _session and a revision point. Each relationship comes in up to three forms.
 * A property uses the object's own ContextRevisionPointId, a method taking a long uses an explicit
 * point, and a method taking an IEntityRevisionCache uses the object's own point plus that cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Revision class for entity <see cref="IClassProperty"/>
	/// </summary>
	[RevisionedEntityType(typeof(IClassProperty))]
	public class IClassPropertyRevision : IElementRevision
	{
		#region Attribute field definitions
		/// <summary>
		/// The plain fields below only come into view through getter-only properties. The class has
		/// no setters or constructor for them, so their values never change through this class's
		/// own members.
		/// </summary>
		private long _iClassPropertyRevisionPointId;
		private long _iClassPropertyId;
		private string _technicalName;
		private string _note;
		private bool _hasGetterCode;
		private bool _hasSetterCode;
		private bool _stdAttribute;
		private AccessRight _getterAccessType;
		private AccessRight _setterAccessType;
		private bool _isAutoImplemented;
		private bool _hasAutoAttribute;
		private Guid _mddId;
		private AccessRight _accessType;
		private long _specifiers;
		#endregion

		#region Attribute properties
		/// <summary>
		/// Every attribute property follows the same pattern: a virtual getter that returns its
		/// backing field unchanged, with no lazy loading or conversion.
		/// </summary>
		public virtual long IClassPropertyRevisionPointId
		{
			get
			{	
				return _iClassPropertyRevisionPointId;
			}
		}
		public virtual long IClassPropertyId
		{
			get
			{	
				return _iClassPropertyId;
			}
		}
		public virtual string TechnicalName
		{
			get
			{	
				return _technicalName;
			}
		}
		/// <summary>
		/// LargeTextFormat("RTF") tags Note as a long text body in RTF form. The getter itself
		/// returns the stored string as it is.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get
			{	
				return _note;
			}
		}
		public virtual bool HasGetterCode
		{
			get
			{	
				return _hasGetterCode;
			}
		}
		public virtual bool HasSetterCode
		{
			get
			{	
				return _hasSetterCode;
			}
		}
		public virtual bool StdAttribute
		{
			get
			{	
				return _stdAttribute;
			}
		}
		public virtual AccessRight GetterAccessType
		{
			get
			{	
				return _getterAccessType;
			}
		}
		public virtual AccessRight SetterAccessType
		{
			get
			{	
				return _setterAccessType;
			}
		}
		public virtual bool IsAutoImplemented
		{
			get
			{	
				return _isAutoImplemented;
			}
		}
		public virtual bool HasAutoAttribute
		{
			get
			{	
				return _hasAutoAttribute;
			}
		}
		public virtual Guid MddId
		{
			get
			{	
				return _mddId;
			}
		}
		public virtual AccessRight AccessType
		{
			get
			{	
				return _accessType;
			}
		}
		public virtual long Specifiers
		{
			get
			{	
				return _specifiers;
			}
		}
		#endregion

		#region Persistent Role Readonly properties
		/// <summary>
		/// Finds the attribute revision whose ClassProperty role refers to this property's id
		/// (_iClassPropertyId), as seen at this object's ContextRevisionPointId. GetAttribute(long)
		/// runs the same query with a caller-supplied point instead.
		/// </summary>
		public virtual IAttributeRevision Attribute
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAttributeRevision>(_session, "IElementRevision", "IAttributeRevision", "IAttributeId", "ClassProperty", "IAttributeRevisionPointId", _iClassPropertyId, ContextRevisionPointId);
			}
		}
		#endregion

		#region Non-Revision Aware Persistent Role Readonly properties
		/// <summary>
		/// Nullable key of the referenced type, kept raw rather than as an object. Type,
		/// GetType(long), GetType(cache) and GetTypeId all read it.
		/// </summary>
		protected long? _type;
		/// <summary>
		/// Resolves the ITypeRevision whose ITypeId equals _type at the current context point.
		/// _type is passed through even when it holds no value.
		/// </summary>
		public virtual ITypeRevision Type
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(_session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _type, ContextRevisionPointId);
			}
		}
		#endregion

		#region Role Readonly properties
		/// <summary>
		/// Rebuilds the parameter list on every read, so two reads can return different, separate
		/// collections.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IParameterRevision> Parameters
		{
			get
			{
				var temporary = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IParameterRevision>(_session, "IParameterRevision", "IParameterId", "IParameterRevisionPointId", "Owner", _iClassPropertyId, ContextRevisionPointId);
				IList<IParameterRevision> temporaryList = new List<IParameterRevision>();
				// Drops revisions whose RevisionKind is Delete. For example, if the query returns
				// three parameter revisions and one is a Delete, the collection holds two.
				foreach (IParameterRevision revision in temporary.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Stamps each kept revision with this object's context point, so that
					// navigating onward from a parameter resolves at the same revision point as
					// this property.
					revision.ContextRevisionPointId = ContextRevisionPointId;
					temporaryList.Add(revision);
				}

				// Wraps a new list, so callers cannot add to or remove from the result, and
				// changes to it never affect later reads.
				return new ReadOnlyCollection<IParameterRevision>(temporaryList);
			}
		}
		/// <summary>
		/// The owning class is found through the inherited _owner key rather than
		/// _iClassPropertyId. This makes it an inverse lookup from this row, not an owner-side
		/// search.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IClassRevision Parent
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, ContextRevisionPointId);
			}
		}
		#endregion

		#region Revision Aware Persistent Role Readonly methods
		/// <summary>
		/// Same lookup as the Attribute property, but at contextRevisionPointId. This object's own
		/// ContextRevisionPointId is left unchanged.
		/// </summary>
		public virtual IAttributeRevision GetAttribute(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAttributeRevision>(_session, "IElementRevision", "IAttributeRevision", "IAttributeId", "ClassProperty", "IAttributeRevisionPointId", _iClassPropertyId, contextRevisionPointId);
		}
		/// <summary>
		/// Matches aggregations whose PartProperty role points at this property's id. Its
		/// counterpart ImplementedPartAggregation matches on ContainerProperty instead, so the two
		/// searches use opposite ends.
		/// </summary>
		public virtual IAggregationRevision ImplementedContainerAggregation
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "PartProperty", "IAggregationRevisionPointId", _iClassPropertyId, ContextRevisionPointId);
			}
		}
		public virtual IAggregationRevision GetImplementedContainerAggregation(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "PartProperty", "IAggregationRevisionPointId", _iClassPropertyId, contextRevisionPointId);
		}
		/// <summary>
		/// Takes a parameter, so it overloads Object.GetType() rather than hiding it. Calling
		/// GetType() with no arguments still returns the runtime CLR type.
		/// </summary>
		public virtual ITypeRevision GetType(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(_session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _type, contextRevisionPointId);
		}
		/// <summary>
		/// Matches aggregations whose ContainerProperty role references this property's id, at the
		/// current context point.
		/// </summary>
		public virtual IAggregationRevision ImplementedPartAggregation
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "ContainerProperty", "IAggregationRevisionPointId", _iClassPropertyId, ContextRevisionPointId);
			}
		}
		public virtual IAggregationRevision GetImplementedPartAggregation(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "ContainerProperty", "IAggregationRevisionPointId", _iClassPropertyId, contextRevisionPointId);
		}
		/// <summary>
		/// Works like the Parameters property, except that both the query and the stamp on each
		/// returned revision use the supplied point. Results are therefore tied to that point, not
		/// to this object's context.
		/// </summary>
		public virtual ReadOnlyCollection<IParameterRevision> GetParameters(long contextRevisionPointId)
		{
			var temporary = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IParameterRevision>(_session, "IParameterRevision", "IParameterId", "IParameterRevisionPointId", "Owner", _iClassPropertyId, contextRevisionPointId);
			IList<IParameterRevision> temporaryList = new List<IParameterRevision>();
			foreach (IParameterRevision revision in temporary.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				revision.ContextRevisionPointId = contextRevisionPointId;
				temporaryList.Add(revision);
			}

			return new ReadOnlyCollection<IParameterRevision>(temporaryList);
		}
		public virtual IClassRevision GetParent(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, contextRevisionPointId);
		}
		/// <summary>
		/// Matches associations whose FirstProperty role references this property. The property and
		/// the long overload below differ only in which revision point they use.
		/// </summary>
		public virtual IAssociationRevision GetImplementedSecondAssociation(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "FirstProperty", "IAssociationRevisionPointId", _iClassPropertyId, contextRevisionPointId);
		}
		public virtual IAssociationRevision ImplementedSecondAssociation
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "FirstProperty", "IAssociationRevisionPointId", _iClassPropertyId, ContextRevisionPointId);
			}
		}
		/// <summary>
		/// Returns the stored type key without querying, which avoids a round trip when only the id
		/// is needed. It may be null.
		/// </summary>
		public virtual long? GetTypeId()
		{
			return _type;
		}
		/// <summary>
		/// Matches associations whose SecondProperty role references this property, using the
		/// explicit point.
		/// </summary>
		public virtual IAssociationRevision GetImplementedFirstAssociation(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "SecondProperty", "IAssociationRevisionPointId", _iClassPropertyId, contextRevisionPointId);
		}
		public virtual IAssociationRevision ImplementedFirstAssociation
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "SecondProperty", "IAssociationRevisionPointId", _iClassPropertyId, ContextRevisionPointId);
			}
		}
		#endregion

		#region Cached Revision Aware Persistent Role Readonly methods
		/// <summary>
		/// Cached variants take no revision point argument. They always resolve at this object's
		/// ContextRevisionPointId and hand entityRevisionCache to the query service alongside it.
		/// </summary>
		public virtual IAggregationRevision GetImplementedContainerAggregation(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "PartProperty", "IAggregationRevisionPointId", _iClassPropertyId, ContextRevisionPointId, entityRevisionCache);
		}
		public virtual IAggregationRevision GetImplementedPartAggregation(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "ContainerProperty", "IAggregationRevisionPointId", _iClassPropertyId, ContextRevisionPointId, entityRevisionCache);
		}
		public virtual IAssociationRevision GetImplementedSecondAssociation(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "FirstProperty", "IAssociationRevisionPointId", _iClassPropertyId, ContextRevisionPointId, entityRevisionCache);
		}
		public virtual IAssociationRevision GetImplementedFirstAssociation(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "SecondProperty", "IAssociationRevisionPointId", _iClassPropertyId, ContextRevisionPointId, entityRevisionCache);
		}
		public virtual IAttributeRevision GetAttribute(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IAttributeRevision>(_session, "IElementRevision", "IAttributeRevision", "IAttributeId", "ClassProperty", "IAttributeRevisionPointId", _iClassPropertyId, ContextRevisionPointId, entityRevisionCache);
		}
		/// <summary>
		/// Cached form of the Type lookup. It still passes the possibly-null _type and this
		/// object's own context point.
		/// </summary>
		public virtual ITypeRevision GetType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(_session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", _type, ContextRevisionPointId, entityRevisionCache);
		}
		#endregion
	}
}
