/*
 * Exposes a read-only revision snapshot of a class element: scalar values held in private fields,
 * plus navigation to related revisions resolved on demand through RevisionQueryService. Navigation
 * comes in three forms. Properties query at the instance's inherited ContextRevisionPointId. The
 * Get…(long) methods query at a caller-supplied revision point. The Get…(IEntityRevisionCache)
 * overloads query at the instance's own point and also pass a cache. Owned-child lookups drop
 * revisions whose RevisionKind is Delete and stamp each survivor with the revision point used, so
 * further navigation from a child stays at that point. Nothing is cached here: each access runs a
 * fresh query and builds a new collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions {
	/// <summary>
	/// Revision type registered against IClass through the RevisionedEntityType attribute. It
	/// relies on _session, _owner and ContextRevisionPointId, which are not declared in this class
	/// and therefore come from the ITypeRevision base; every query below reads them, so they must
	/// be set before any navigation member is used.
	/// </summary>
	[RevisionedEntityType(typeof(IClass))]
	public class IClassRevision : ITypeRevision {

        #region Properties

		/// <summary>
		/// No member of this class assigns any of these fields; they are only read, so their values
		/// must be filled in from outside this class. _iClassRevisionPointId identifies this
		/// particular revision row, while _iClassId below is the value passed to every owner-side
		/// relationship query.
		/// </summary>
		private Int64 _iClassRevisionPointId;
		/// <summary>
		/// Id shared by all revisions of the same class, and the key each owner-side query matches
		/// related revisions against; a wrong value makes every collection below come back for a
		/// different class.
		/// </summary>
		private Int64 _iClassId;
		private Boolean _elementary;
		private String _script;
		private Int64 _color;
		private String _note;
		private Guid _mddId;
		private Boolean _isPartial;
		private AccessRight _accessType;
		private Int64 _specifiers;
		private String _classKey;
		/// <summary>
		/// Protected and nullable, unlike the other fields, and it holds an id rather than an
		/// object. It is resolved into a revision only when ModelActivityObjectElement or
		/// GetModelActivityObjectElement is called, and GetModelActivityObjectElementId hands it
		/// back without querying.
		/// </summary>
		protected Nullable<Int64> _modelActivityObjectElement;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065")]
        public virtual Int64 IClassRevisionPointId {
			get {
				return _iClassRevisionPointId;
			}
		}

		public virtual Int64 IClassId {
			get {
				return _iClassId;
			}
		}

		public virtual Boolean Elementary {
			get {
				return _elementary;
			}
		}

		public virtual String Script {
			get {
				return _script;
			}
		}

		public virtual Int64 Color {
			get {
				return _color;
			}
		}

		/// <summary>
		/// The attribute tags Note as large text in RTF format; the getter returns the stored
		/// string unchanged, without parsing or converting it.
		/// </summary>
		[LargeTextFormat("RTF")]
		public virtual String Note {
			get {
				return _note;
			}
		}

		public virtual Guid MddId {
			get {
				return _mddId;
			}
		}

		public virtual Boolean IsPartial {
			get {
				return _isPartial;
			}
		}

		public virtual AccessRight AccessType {
			get {
				return _accessType;
			}
		}

		public virtual Int64 Specifiers {
			get {
				return _specifiers;
			}
		}

		public virtual String ClassKey {
			get {
				return _classKey;
			}
		}

        #region On Demand Properties

        /// <summary>
        /// Runs a persistent-relationship query each time it is read, at this instance's
        /// ContextRevisionPointId, with "Container" as the member matched against _iClassId. Unlike
        /// the owned-child collections further down, the result is returned as the service builds
        /// it: there is no Delete filtering or revision-point stamping in this class.
        /// </summary>
        public virtual ReadOnlyCollection<IAggregationRevision> Parts {
 			get {
 				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "Container", "IAggregationRevisionPointId", _iClassId, ContextRevisionPointId);	
 			}
 		}

 		/// <summary>
 		/// Same query as Parts except that "Part" is the member matched against _iClassId, so the
 		/// two properties look at the aggregation from opposite ends.
 		/// </summary>
 		public virtual ReadOnlyCollection<IAggregationRevision> Containers {
 			get {
 				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "Part", "IAggregationRevisionPointId", _iClassId, ContextRevisionPointId);	
 			}
 		}

 		/// <summary>
 		/// Association counterpart of Parts, matching _iClassId against "FirstClass"; FirstClasses
 		/// below differs only in matching "SecondClass".
 		/// </summary>
 		public virtual ReadOnlyCollection<IAssociationRevision> SecondClasses {
 			get {
 				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "FirstClass", "IAssociationRevisionPointId", _iClassId, ContextRevisionPointId);	
 			}
 		}

 		/// <summary>
 		/// Returns whatever the service yields for "SecondClass", with no filtering applied here.
 		/// </summary>
 		public virtual ReadOnlyCollection<IAssociationRevision> FirstClasses {
 			get {
 				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "SecondClass", "IAssociationRevisionPointId", _iClassId, ContextRevisionPointId);	
 			}
 		}

 		/// <summary>
 		/// Generalisation lookup matching _iClassId against "SuperClass". SuperTypes further down
 		/// is a different kind of query, an owner mapping on "Owner", and it filters deleted
 		/// revisions.
 		/// </summary>
 		public virtual ReadOnlyCollection<IGeneralisationRevision> SubTypes {
 			get {
 				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IGeneralisationRevision>(_session, "IElementRevision", "IGeneralisationRevision", "IGeneralisationId", "SuperClass", "IGeneralisationRevisionPointId", _iClassId, ContextRevisionPointId);	
 			}
 		}

		/// <summary>
		/// Resolves the stored _modelActivityObjectElement id, not _iClassId, at this instance's
		/// revision point. It is an inverse lookup, so it yields a single revision rather than a
		/// collection.
		/// </summary>
		public virtual ModelActivityElementRevision ModelActivityObjectElement {
			get {
				return RevisionQueryService.GetInverseRelationshipRevision<ModelActivityElementRevision>(_session, "IElementRevision", "ModelActivityElementRevision", "ModelActivityElementId", "ModelActivityElementRevisionPointId", _modelActivityObjectElement, ContextRevisionPointId);
			}
		}


        #endregion

        #region On Request Properties

        /// <summary>
        /// The attribute marks this collection as part of IElementRevision's "OwnedElements". This
        /// getter is the pattern every owned-child collection below repeats: owner mapping query on
        /// "Owner", drop Delete revisions, stamp the revision point, and wrap the result read-only.
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IClassPropertyRevision> ClassProperties {
			get {
				// Fetches class-property revisions whose "Owner" equals _iClassId as of
				// ContextRevisionPointId. The result may include revisions that record a deletion,
				// which the loop below discards.
				IList<IClassPropertyRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IClassPropertyRevision>(_session, "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				// A separate list is built, so the list returned by the service is never modified
				// and the caller gets only the filtered items.
				IList<IClassPropertyRevision> i = new List<IClassPropertyRevision>();
				// Only revisions whose RevisionKind is Delete are skipped; every other kind
				// passes. For example, if the service returns four revisions and one is a Delete,
				// the result holds three.
				foreach(IClassPropertyRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					// Each kept child is given this instance's revision point, so its own
					// navigation members query at the same point rather than at whatever value it
					// had before. This writes to the returned objects themselves.
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				// The ReadOnlyCollection wraps the local list, so callers cannot add or remove
				// items. The items themselves stay mutable, as the line above shows.
				return new ReadOnlyCollection<IClassPropertyRevision>(i);
			}
		}


		/// <summary>
		/// Same filter-and-stamp pattern as ClassProperties, applied to method revisions owned by
		/// this class.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IMethodRevision> Methods {
			get {
				IList<IMethodRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IMethodRevision>(_session, "IMethodRevision", "IMethodId", "IMethodRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<IMethodRevision> i = new List<IMethodRevision>();
				foreach(IMethodRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<IMethodRevision>(i);
			}
		}


		/// <summary>
		/// Returns IClassRevision instances. Each one is stamped with this revision point, so
		/// reading its EmbeddedClasses in turn walks nested classes at one consistent point, one
		/// level per access.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IClassRevision> EmbeddedClasses {
			get {
				IList<IClassRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<IClassRevision> i = new List<IClassRevision>();
				foreach(IClassRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<IClassRevision>(i);
			}
		}


		/// <summary>
		/// Owned aggregation revisions, queried by "Owner". This is a different query from Parts
		/// and Containers, which match the aggregation's "Container" and "Part" ends and do no
		/// filtering here.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IAggregationRevision> Aggregations {
			get {
				IList<IAggregationRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAggregationRevision>(_session, "IAggregationRevision", "IAggregationId", "IAggregationRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<IAggregationRevision> i = new List<IAggregationRevision>();
				foreach(IAggregationRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<IAggregationRevision>(i);
			}
		}


		/// <summary>
		/// Owned association revisions, queried by "Owner"; FirstClasses and SecondClasses use the
		/// association's end members instead.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IAssociationRevision> AssociationRelationships {
			get {
				IList<IAssociationRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAssociationRevision>(_session, "IAssociationRevision", "IAssociationId", "IAssociationRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<IAssociationRevision> i = new List<IAssociationRevision>();
				foreach(IAssociationRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<IAssociationRevision>(i);
			}
		}


		/// <summary>
		/// Owned attribute revisions, with Delete revisions removed and the rest stamped with
		/// ContextRevisionPointId.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IAttributeRevision> Attributes {
			get {
				IList<IAttributeRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAttributeRevision>(_session, "IAttributeRevision", "IAttributeId", "IAttributeRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<IAttributeRevision> i = new List<IAttributeRevision>();
				foreach(IAttributeRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<IAttributeRevision>(i);
			}
		}


		/// <summary>
		/// Generalisation revisions whose "Owner" is this class. SubTypes instead matches this
		/// class against "SuperClass", without filtering.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IGeneralisationRevision> SuperTypes {
			get {
				IList<IGeneralisationRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IGeneralisationRevision>(_session, "IGeneralisationRevision", "IGeneralisationId", "IGeneralisationRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<IGeneralisationRevision> i = new List<IGeneralisationRevision>();
				foreach(IGeneralisationRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<IGeneralisationRevision>(i);
			}
		}


		/// <summary>
		/// Owned class-event revisions, using the same Delete filter and stamping.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IClassEventRevision> ClassEvents {
			get {
				IList<IClassEventRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IClassEventRevision>(_session, "IClassEventRevision", "IClassEventId", "IClassEventRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<IClassEventRevision> i = new List<IClassEventRevision>();
				foreach(IClassEventRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<IClassEventRevision>(i);
			}
		}


		/// <summary>
		/// Owned delegate revisions, using the same Delete filter and stamping.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IDelegateRevision> Delegates {
			get {
				IList<IDelegateRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IDelegateRevision>(_session, "IDelegateRevision", "IDelegateId", "IDelegateRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<IDelegateRevision> i = new List<IDelegateRevision>();
				foreach(IDelegateRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<IDelegateRevision>(i);
			}
		}


		/// <summary>
		/// Owned enumeration revisions, using the same Delete filter and stamping.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IEnumerationRevision> EmbeddedEnumerations {
			get {
				IList<IEnumerationRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IEnumerationRevision>(_session, "IEnumerationRevision", "IEnumerationId", "IEnumerationRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<IEnumerationRevision> i = new List<IEnumerationRevision>();
				foreach(IEnumerationRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<IEnumerationRevision>(i);
			}
		}


		/// <summary>
		/// Owned uninterpreted-text-field revisions, using the same Delete filter and stamping.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IUninterpretedTextFieldRevision> UninterpretedTextFields {
			get {
				IList<IUninterpretedTextFieldRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUninterpretedTextFieldRevision>(_session, "IUninterpretedTextFieldRevision", "IUninterpretedTextFieldId", "IUninterpretedTextFieldRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<IUninterpretedTextFieldRevision> i = new List<IUninterpretedTextFieldRevision>();
				foreach(IUninterpretedTextFieldRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<IUninterpretedTextFieldRevision>(i);
			}
		}


		/// <summary>
		/// Owned class-extension-point revisions; note that the type and id names passed here carry
		/// no leading I, unlike most other lookups.
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ClassExtensionPointRevision> ClassExtensionPoints {
			get {
				IList<ClassExtensionPointRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ClassExtensionPointRevision>(_session, "ClassExtensionPointRevision", "ClassExtensionPointId", "ClassExtensionPointRevisionPointId", "Owner", _iClassId, ContextRevisionPointId);
				IList<ClassExtensionPointRevision> i = new List<ClassExtensionPointRevision>();
				foreach(ClassExtensionPointRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<ClassExtensionPointRevision>(i);
			}
		}


		/// <summary>
		/// Looks up the IClassRevision whose IClassId matches the inherited _owner id at this
		/// revision point. ParentAsPackage and ParentAsPattern pass the same _owner and differ only
		/// in the revision type and id names they query.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IClassRevision ParentAsClass {
			get {
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, ContextRevisionPointId);
			}
		}


		/// <summary>
		/// Package counterpart of ParentAsClass, using the same _owner id.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision ParentAsPackage {
			get {
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId);
			}
		}


		/// <summary>
		/// Matches _iClassId against "ClientElement" and is marked as a subset of "Servers".
		/// ExtendingClasses below pairs "ServerElement" with "Clients", so the two collections read
		/// the same relationship from opposite ends.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Servers")]
		public virtual ReadOnlyCollection<ClassExtendsRelationshipRevision> ExtendedClasses {
			get {
				IList<ClassExtendsRelationshipRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ClassExtendsRelationshipRevision>(_session, "ClassExtendsRelationshipRevision", "ClassExtendsRelationshipId", "ClassExtendsRelationshipRevisionPointId", "ClientElement", _iClassId, ContextRevisionPointId);
				IList<ClassExtendsRelationshipRevision> i = new List<ClassExtendsRelationshipRevision>();
				foreach(ClassExtendsRelationshipRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<ClassExtendsRelationshipRevision>(i);
			}
		}


		/// <summary>
		/// Mirror of ExtendedClasses, matching "ServerElement", with the same Delete filtering and
		/// stamping.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Clients")]
		public virtual ReadOnlyCollection<ClassExtendsRelationshipRevision> ExtendingClasses {
			get {
				IList<ClassExtendsRelationshipRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ClassExtendsRelationshipRevision>(_session, "ClassExtendsRelationshipRevision", "ClassExtendsRelationshipId", "ClassExtendsRelationshipRevisionPointId", "ServerElement", _iClassId, ContextRevisionPointId);
				IList<ClassExtendsRelationshipRevision> i = new List<ClassExtendsRelationshipRevision>();
				foreach(ClassExtendsRelationshipRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
					p.ContextRevisionPointId = ContextRevisionPointId;
					i.Add(p);
				}
				return new ReadOnlyCollection<ClassExtendsRelationshipRevision>(i);
			}
		}


		/// <summary>
		/// Same query as the Parts property, but at the caller's revision point instead of
		/// ContextRevisionPointId. This instance's own ContextRevisionPointId is neither read nor
		/// changed.
		/// </summary>
		public virtual ReadOnlyCollection<IAggregationRevision> GetParts(long contextRevisionPointId) {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "Container", "IAggregationRevisionPointId", _iClassId, contextRevisionPointId);	
		}

		/// <summary>
		/// Containers at an explicit revision point; "Part" is the member matched against
		/// _iClassId.
		/// </summary>
		public virtual ReadOnlyCollection<IAggregationRevision> GetContainers(long contextRevisionPointId) {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "Part", "IAggregationRevisionPointId", _iClassId, contextRevisionPointId);	
		}

		/// <summary>
		/// SecondClasses at an explicit revision point, returned unfiltered.
		/// </summary>
		public virtual ReadOnlyCollection<IAssociationRevision> GetSecondClasses(long contextRevisionPointId) {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "FirstClass", "IAssociationRevisionPointId", _iClassId, contextRevisionPointId);	
		}

		/// <summary>
		/// FirstClasses at an explicit revision point, returned unfiltered.
		/// </summary>
		public virtual ReadOnlyCollection<IAssociationRevision> GetFirstClasses(long contextRevisionPointId) {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "SecondClass", "IAssociationRevisionPointId", _iClassId, contextRevisionPointId);	
		}

		/// <summary>
		/// SubTypes at an explicit revision point; "SuperClass" is matched against _iClassId.
		/// </summary>
		public virtual ReadOnlyCollection<IGeneralisationRevision> GetSubTypes(long contextRevisionPointId) {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IGeneralisationRevision>(_session, "IElementRevision", "IGeneralisationRevision", "IGeneralisationId", "SuperClass", "IGeneralisationRevisionPointId", _iClassId, contextRevisionPointId);	
		}

		/// <summary>
		/// Resolves _modelActivityObjectElement at the given point instead of this instance's
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ModelActivityElementRevision GetModelActivityObjectElement(long contextRevisionPointId) {
			return RevisionQueryService.GetInverseRelationshipRevision<ModelActivityElementRevision>(_session, "IElementRevision", "ModelActivityElementRevision", "ModelActivityElementId", "ModelActivityElementRevisionPointId", _modelActivityObjectElement, contextRevisionPointId);
		}


		/// <summary>
		/// Explicit-point form of ClassProperties. Children are stamped with the argument, not with
		/// this instance's ContextRevisionPointId. For example, passing 7 gives each kept child
		/// ContextRevisionPointId 7, whatever this instance holds.
		/// </summary>
		public virtual ReadOnlyCollection<IClassPropertyRevision> GetClassProperties(long contextRevisionPointId) {
			IList<IClassPropertyRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IClassPropertyRevision>(_session, "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IClassPropertyRevision> i = new List<IClassPropertyRevision>();
			foreach(IClassPropertyRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				// Stamping with the argument keeps later navigation from each child at the point
				// the caller asked for.
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IClassPropertyRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of Methods, with Delete revisions dropped and survivors stamped with
		/// the argument.
		/// </summary>
		public virtual ReadOnlyCollection<IMethodRevision> GetMethods(long contextRevisionPointId) {
			IList<IMethodRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IMethodRevision>(_session, "IMethodRevision", "IMethodId", "IMethodRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IMethodRevision> i = new List<IMethodRevision>();
			foreach(IMethodRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IMethodRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of EmbeddedClasses; the returned classes' navigation properties then
		/// query at the argument's point.
		/// </summary>
		public virtual ReadOnlyCollection<IClassRevision> GetEmbeddedClasses(long contextRevisionPointId) {
			IList<IClassRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IClassRevision> i = new List<IClassRevision>();
			foreach(IClassRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IClassRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of Aggregations, filtered on "Owner".
		/// </summary>
		public virtual ReadOnlyCollection<IAggregationRevision> GetAggregations(long contextRevisionPointId) {
			IList<IAggregationRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAggregationRevision>(_session, "IAggregationRevision", "IAggregationId", "IAggregationRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IAggregationRevision> i = new List<IAggregationRevision>();
			foreach(IAggregationRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IAggregationRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of AssociationRelationships, filtered on "Owner".
		/// </summary>
		public virtual ReadOnlyCollection<IAssociationRevision> GetAssociationRelationships(long contextRevisionPointId) {
			IList<IAssociationRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAssociationRevision>(_session, "IAssociationRevision", "IAssociationId", "IAssociationRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IAssociationRevision> i = new List<IAssociationRevision>();
			foreach(IAssociationRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IAssociationRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of Attributes; children are stamped with the argument.
		/// </summary>
		public virtual ReadOnlyCollection<IAttributeRevision> GetAttributes(long contextRevisionPointId) {
			IList<IAttributeRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IAttributeRevision>(_session, "IAttributeRevision", "IAttributeId", "IAttributeRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IAttributeRevision> i = new List<IAttributeRevision>();
			foreach(IAttributeRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IAttributeRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of SuperTypes, querying generalisations by "Owner".
		/// </summary>
		public virtual ReadOnlyCollection<IGeneralisationRevision> GetSuperTypes(long contextRevisionPointId) {
			IList<IGeneralisationRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IGeneralisationRevision>(_session, "IGeneralisationRevision", "IGeneralisationId", "IGeneralisationRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IGeneralisationRevision> i = new List<IGeneralisationRevision>();
			foreach(IGeneralisationRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IGeneralisationRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of ClassEvents.
		/// </summary>
		public virtual ReadOnlyCollection<IClassEventRevision> GetClassEvents(long contextRevisionPointId) {
			IList<IClassEventRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IClassEventRevision>(_session, "IClassEventRevision", "IClassEventId", "IClassEventRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IClassEventRevision> i = new List<IClassEventRevision>();
			foreach(IClassEventRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IClassEventRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of Delegates.
		/// </summary>
		public virtual ReadOnlyCollection<IDelegateRevision> GetDelegates(long contextRevisionPointId) {
			IList<IDelegateRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IDelegateRevision>(_session, "IDelegateRevision", "IDelegateId", "IDelegateRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IDelegateRevision> i = new List<IDelegateRevision>();
			foreach(IDelegateRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IDelegateRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of EmbeddedEnumerations.
		/// </summary>
		public virtual ReadOnlyCollection<IEnumerationRevision> GetEmbeddedEnumerations(long contextRevisionPointId) {
			IList<IEnumerationRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IEnumerationRevision>(_session, "IEnumerationRevision", "IEnumerationId", "IEnumerationRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IEnumerationRevision> i = new List<IEnumerationRevision>();
			foreach(IEnumerationRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IEnumerationRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of UninterpretedTextFields.
		/// </summary>
		public virtual ReadOnlyCollection<IUninterpretedTextFieldRevision> GetUninterpretedTextFields(long contextRevisionPointId) {
			IList<IUninterpretedTextFieldRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUninterpretedTextFieldRevision>(_session, "IUninterpretedTextFieldRevision", "IUninterpretedTextFieldId", "IUninterpretedTextFieldRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<IUninterpretedTextFieldRevision> i = new List<IUninterpretedTextFieldRevision>();
			foreach(IUninterpretedTextFieldRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<IUninterpretedTextFieldRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of ClassExtensionPoints.
		/// </summary>
		public virtual ReadOnlyCollection<ClassExtensionPointRevision> GetClassExtensionPoints(long contextRevisionPointId) {
			IList<ClassExtensionPointRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ClassExtensionPointRevision>(_session, "ClassExtensionPointRevision", "ClassExtensionPointId", "ClassExtensionPointRevisionPointId", "Owner", _iClassId, contextRevisionPointId);
			IList<ClassExtensionPointRevision> i = new List<ClassExtensionPointRevision>();
			foreach(ClassExtensionPointRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<ClassExtensionPointRevision>(i);
		}


		/// <summary>
		/// Looks up the owning class revision by _owner at the given point rather than at this
		/// instance's point.
		/// </summary>
		public virtual IClassRevision GetParentAsClass(long contextRevisionPointId) {
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, contextRevisionPointId);
		}

		/// <summary>
		/// Looks up the owning package revision by _owner at the given point.
		/// </summary>
		public virtual IPackageRevision GetParentAsPackage(long contextRevisionPointId) {
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
		}


		/// <summary>
		/// Explicit-point form of ExtendedClasses, matching "ClientElement".
		/// </summary>
		public virtual ReadOnlyCollection<ClassExtendsRelationshipRevision> GetExtendedClasses(long contextRevisionPointId) {
			IList<ClassExtendsRelationshipRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ClassExtendsRelationshipRevision>(_session, "ClassExtendsRelationshipRevision", "ClassExtendsRelationshipId", "ClassExtendsRelationshipRevisionPointId", "ClientElement", _iClassId, contextRevisionPointId);
			IList<ClassExtendsRelationshipRevision> i = new List<ClassExtendsRelationshipRevision>();
			foreach(ClassExtendsRelationshipRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<ClassExtendsRelationshipRevision>(i);
		}


		/// <summary>
		/// Explicit-point form of ExtendingClasses, matching "ServerElement".
		/// </summary>
		public virtual ReadOnlyCollection<ClassExtendsRelationshipRevision> GetExtendingClasses(long contextRevisionPointId) {
			IList<ClassExtendsRelationshipRevision> r = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ClassExtendsRelationshipRevision>(_session, "ClassExtendsRelationshipRevision", "ClassExtendsRelationshipId", "ClassExtendsRelationshipRevisionPointId", "ServerElement", _iClassId, contextRevisionPointId);
			IList<ClassExtendsRelationshipRevision> i = new List<ClassExtendsRelationshipRevision>();
			foreach(ClassExtendsRelationshipRevision p in r.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)) {
				p.ContextRevisionPointId = contextRevisionPointId;
				i.Add(p);
			}
			return new ReadOnlyCollection<ClassExtendsRelationshipRevision>(i);
		}

		/// <summary>
		/// Third owner lookup on _owner, querying pattern revisions; it uses the same "Owner"
		/// subset as ParentAsClass and ParentAsPackage.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern {
			get {
				return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId);
			}
		}


		/// <summary>
		/// Returns the stored id directly, with no query and no session access; it is null whenever
		/// the field is null.
		/// </summary>
		public virtual Nullable<long> GetModelActivityObjectElementId() {
			return _modelActivityObjectElement;
		}


		/// <summary>
		/// Explicit-point form of ParentAsPattern.
		/// </summary>
		public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId) {
			return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
		}

        #endregion

        #region Entity Revision Cache

        /// <summary>
        /// Same query as Parts at this instance's ContextRevisionPointId, with the cache passed
        /// through to the service. Because IEntityRevisionCache is a reference type and long is
        /// not, a call with a null literal resolves to this overload rather than to GetParts(long).
        /// </summary>
        public virtual ReadOnlyCollection<IAggregationRevision> GetParts(Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "Container", "IAggregationRevisionPointId", _iClassId, ContextRevisionPointId, entityRevisionCache);	
		}

		/// <summary>
		/// Cache-assisted Containers at this instance's own revision point; there is no way here to
		/// pass both a cache and a different point.
		/// </summary>
		public virtual ReadOnlyCollection<IAggregationRevision> GetContainers(Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAggregationRevision>(_session, "IElementRevision", "IAggregationRevision", "IAggregationId", "Part", "IAggregationRevisionPointId", _iClassId, ContextRevisionPointId, entityRevisionCache);	
		}

		/// <summary>
		/// Cache-assisted SecondClasses, matching "FirstClass".
		/// </summary>
		public virtual ReadOnlyCollection<IAssociationRevision> GetSecondClasses(Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "FirstClass", "IAssociationRevisionPointId", _iClassId, ContextRevisionPointId, entityRevisionCache);	
		}

		/// <summary>
		/// Cache-assisted FirstClasses, matching "SecondClass".
		/// </summary>
		public virtual ReadOnlyCollection<IAssociationRevision> GetFirstClasses(Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IAssociationRevision>(_session, "IElementRevision", "IAssociationRevision", "IAssociationId", "SecondClass", "IAssociationRevisionPointId", _iClassId, ContextRevisionPointId, entityRevisionCache);	
		}

		/// <summary>
		/// Cache-assisted SubTypes, matching "SuperClass". The owned-child collections have no
		/// cache overloads in this class.
		/// </summary>
		public virtual ReadOnlyCollection<IGeneralisationRevision> GetSubTypes(Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IGeneralisationRevision>(_session, "IElementRevision", "IGeneralisationRevision", "IGeneralisationId", "SuperClass", "IGeneralisationRevisionPointId", _iClassId, ContextRevisionPointId, entityRevisionCache);	
		}

		/// <summary>
		/// Cache-assisted resolution of _modelActivityObjectElement at this instance's
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ModelActivityElementRevision GetModelActivityObjectElement(Contracts.IEntityRevisionCache entityRevisionCache) {
			return RevisionQueryService.GetInverseRelationshipRevision<ModelActivityElementRevision>(_session, "IElementRevision", "ModelActivityElementRevision", "ModelActivityElementId", "ModelActivityElementRevisionPointId", _modelActivityObjectElement, ContextRevisionPointId, entityRevisionCache);
		}

        #endregion

        #endregion

    }
}
