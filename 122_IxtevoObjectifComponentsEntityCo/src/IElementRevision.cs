using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Revision of the IELement interface type contains the full data describing this object.
    /// Revisions are read-only and thus no Set methods are provided.
    /// </summary>
    [RevisionedEntityType(typeof (IElement))]
    public class IElementRevision : IRevision, NHibernate.Classic.ILifecycle, IElementEntity
    {
        /// <summary>
        /// UID that uniquely refers to a specific revision of a specific element revision.
        /// </summary>
        private long _id;

        /// <summary>
        /// OCC Version field
        /// </summary>
        private long _version;

        /// <summary>
        /// OCC Version field
        /// </summary>
        private long _entityVersion;

        /// <summary>
        /// Indicator as to whether this revision of this entity is a revision by modification, by creation, or by deletion.
        /// Revisions by modification show the new state of the entity that results from a modification operation.
        /// Revisions by creation are the first revisions of a specific entity. The first revision of a specific entity is
        /// always of this revision kind.
        /// Revisions by deletion are placeholders for a specific entity to indicate that the entity has been deleted as of
        /// some specific revision.
        /// </summary>
        private EntityRevisionKind _revisionKind;

        /// <summary>
        /// Indicates whether this revision is a revision by deletion.
        /// </summary>
        private bool _deletedRevisionStub;

        /// <summary>
        /// Name of the entity type of the entity that this is a revision of.
        /// </summary>
        private string _entityTypeName;

        /// <summary>
        /// If RevisionKind is deleted then this entity includes all existing data, but none of it is relevant.
        /// </summary>
        private bool _stub;

        /// <summary>
        /// The UID of this entity revision.
        /// </summary>
        private long _iElementRevisionPointId;

        /// <summary>
        /// Globally unique ID for all elements.
        /// Never changes when the element is renamed / modified etc.
        /// </summary>
        private Guid _cuid;

        /// <summary>
        /// Unique ID of the current version of the element.
        /// </summary>
        private Guid _uuid;

        /// <summary>
        /// UID of the IElement entity.
        /// </summary>
        private long _iElementId;

        /// <summary>
        /// Name of this Element.
        /// 
        /// If the element has an owner, the name must be unique for that owner and element type.
        /// </summary>
        private string _name;

        /// <summary>
        /// Object Unique Identifier.
        /// Never changes and is shared across concurrent variations.
        /// </summary>
        private Guid _ouid;

        /// <summary>
        /// Value of Timestamp.Now when the Element has been created.
        /// </summary>
        private DateTime _timeStamp;

        /// <summary>
        /// Reference to the stereotype
        /// </summary>
        protected long _stereoType;

        /// <summary>
        /// Foreign Key referencing IElement element which is referenced from this element on behalf of proxy elements
        /// </summary>
        protected long? _referencedElement;

        /// <summary>
        /// Foreign Key referencing IElement element which is owning
        /// </summary>
        protected long? _owner;

        /// <summary>
        /// Cached location within the tree hierarchy, representing the unique element ID (Base64) values of
        /// all the Owners from its own location in the hierarchy up until the root element, separated by a dot '.' character.
        /// </summary>
        private string _hierarchicalOwnerId;

        /// <summary>
        /// NHibernate session to which this object belongs or null if this object has not yet been saved or loaded.
        /// </summary>
        protected ISession _session;

        /// <summary>
        /// Which Element State the element is in
        /// </summary>
        protected long? _currentState;

        /// <summary>
        /// Reference to the document that describes this element.
        /// </summary>
        protected long? _describingDocument;

        /// <summary>Indicates whether calculated properties are enabled for this element.</summary>
        private bool _calculatedPropertiesEnabled;

        /// <summary>
        /// Identifier of the AI assistant that generated this element.
        /// </summary>
        private string _generatedAiAssistantId;

        /// <summary>
        /// The UID of the IElement entity.
        /// For IElements, the ID is the same as its primary key;
        /// and for its subclasses, is the same as the IElement primary key.
        /// </summary>
        public virtual long Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Public Default constructor, required by NHibernate.
        /// </summary>
        public IElementRevision()
        {
        }

        /// <summary>
        /// The version of the entity that was last saved.
        /// </summary>
        public virtual long Version
        {
            get { return _version; }
        }

        /// <summary>
        /// Entity-level version number, used for detecting concurrency conflicts.
        /// </summary>
        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        /// <summary>
        /// Read-only property that indicates this revision of this entity is a revision by modification, by creation, or
        /// by deletion.
        /// </summary>
        public virtual EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        /// <summary>
        /// Read-only property, indicates which revision we are working against (the revision we are examining data from), not
        /// to be confused with the revision of this specific revision.
        ///
        /// NOTE: NHibernate will override the ContextRevisionPointId, making is unusable during data retrieval!
        /// Instead the property will keep track of the ContextrevisionPointId each time the retrival logic is called. 
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        /// <summary>
        /// Points to the original Id for this revision. If the OriginalId is different from Id, the revision is a view
        /// of data against a different revision than itself.
        /// </summary>
        public virtual long OriginalId
        {
            // OriginalId is the element key, not the revision row key in Id. Many revisions of one
            // element therefore share the same OriginalId.
            get { return IElementId; }
        }

        /// <summary>
        /// Indicator as to whether this revision of this entity is a revision by deletion.
        /// Revisions by deletion are placeholders for a specific entity to indicate that the entity has been deleted as of
        /// some specific revision.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            // This is the only setter in the class. Every other state is fixed after loading.
            set { _deletedRevisionStub = value; }
        }

        /// <summary>
        /// Name of the entity type of the entity that this is a revision of.
        /// </summary>
        public virtual string EntityTypeName
        {
            get { return _entityTypeName; }
        }

        /// <summary>
        /// This entity contains all the existing data for a revision by deletion.
        /// None of the data is relevant.
        /// </summary>
        public virtual bool Stub
        {
            get { return _stub; }
        }

        /// <summary>
        /// UID for this entity revision.
        /// </summary>
        public virtual long IElementRevisionPointId
        {
            get { return _iElementRevisionPointId; }
        }

        /// <summary>
        /// The reference to the StereoType
        /// </summary>
        public virtual string StereoTypeId
        {
            // _stereoType is not nullable, so this always yields digits, including "0" when no
            // stereotype was stored.
            get { return _stereoType.ToString(); }
        }

        /// <summary>
        /// The UID of this entity revision.
        /// </summary>
        public virtual long RevisionPointId
        {
            // This is the same value as IElementRevisionPointId. It is exposed under the name the
            // revision contract uses.
            get { return IElementRevisionPointId; }
        }

        /// <summary>
        /// The reference to the current state, as text.
        /// </summary>
        public virtual string CurrentStateId
        {
            get { return _currentState.ToString(); }
        }

        /// <summary>
        /// Globally unique ID for all elements.
        /// Never changes when the element is renamed / modified etc.
        /// </summary>
        public virtual Guid Cuid
        {
            get { return _cuid; }
        }

        /// <summary>
        /// Unique ID of the current version of the element.
        /// </summary>
        public virtual Guid Uuid
        {
            get { return _uuid; }
        }

        /// <summary>
        /// PublicId has been added simply for backwards compatibility.
        /// It is effectively the same value as Id since all models are read-only.
        /// </summary>
        public virtual string ElementId
        {
            // The text form of Id, the revision row key, not of IElementId.
            get { return Id.ToString(); }
        }

        /// <summary>
        /// PublicVersion has been added simply for backwards compatibility.
        /// It is effectively the same value as Version since all models are read-only.
        /// </summary>
        public virtual long ElementVersion
        {
            // This returns EntityVersion, not the Version field, so the two version properties can
            // differ.
            get { return EntityVersion; }
        }

        /// <summary>
        /// The UID of the IElement entity.
        /// For IElements, the ID is the same as its primary key;
        /// and for its subclasses, is the same as the IElement primary key.
        /// </summary>
        public virtual long IElementId
        {
            get { return _iElementId; }
        }

        /// <summary>
        /// Name of this Element.
        /// 
        /// If the element has an owner, the name must be unique for that owner and element type.
        /// </summary>
        public virtual string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Object Unique Identifier.
        /// Never changes and is shared across concurrent variations.
        /// </summary>
        public virtual Guid Ouid
        {
            get { return _ouid; }
        }

        /// <summary>
        /// Value of Timestamp.Now when the Element has been created.
        /// </summary>
        public virtual DateTime TimeStamp
        {
            get { return _timeStamp; }
        }

        /// <summary>
        /// Returns all the revisions of the IDependsRelationship relationships that have the original element as server.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDependsRelationshipRevision> Servers
        {
            get
            {
                // The filter column is ClientElement, so this returns relationships in which this
                // element is the client, which yields their servers.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDependsRelationshipRevision>(_session, "IElementRevision", "IDependsRelationshipRevision", "IDependsRelationshipId", "ClientElement", "IDependsRelationshipRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns all the revisions of the IDependsRelationship relationships that have the original element as client.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDependsRelationshipRevision> Clients
        {
            get
            {
                // The filter column is ServerElement, so this returns relationships in which this
                // element is the server, which yields their clients.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDependsRelationshipRevision>(_session, "IElementRevision", "IDependsRelationshipRevision", "IDependsRelationshipId", "ServerElement", "IDependsRelationshipRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns all the revisions of the IProperty entities that reference the original element through the ValueAsReference field.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        protected internal virtual ReadOnlyCollection<IPropertyRevision> ReferencingProperties
        {
            get
            {
                // This matches properties whose ValueAsReference holds this element's key, not
                // properties owned by it (see AllProperties).
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "ValueAsReference", "IPropertyRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns all the revisions of the IDiagramElement entities that have the original element as SemanticElement.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDiagramElementRevision> DiagramElements
        {
            get
            {
                // This matches diagram elements that depict this element through SemanticElement.
                // Diagram elements owned by it are in ChildDiagramElements.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDiagramElementRevision>(_session, "IElementRevision", "IDiagramElementRevision", "IDiagramElementId", "SemanticElement", "IDiagramElementRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// NOTE! This property is overruled by the <see cref="GetFileItems(long)"/> method in cases where the requested context revision is lower than the current revision.
        ///
        /// Returns all the revisions of the FileItem entities that have the original element as Element.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<FileItemRevision> FileItems
        {
            get
            {
                // Callers that need a context other than this instance's should use
                // GetFileItems(long). That overload leaves ContextRevisionPointId unchanged.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FileItemRevision>(_session, "FileItemRevision", "FileItemRevision", "FileItemId", "Element", "FileItemRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// NOTE! This property is overruled by the <see cref="GetElementPropertyReferences(long)"/> method in cases where the requested context revision is lower than the current revision.
        ///
        /// Returns all the revisions of the ElementPropertyReference entities that have the original element as ReferencedElement.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<ElementPropertyReferenceRevision> ElementPropertyReferences
        {
            get
            {
                // Callers that need a context other than this instance's should use
                // GetElementPropertyReferences(long). That overload leaves ContextRevisionPointId
                // unchanged.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementPropertyReferenceRevision>(_session, "ElementPropertyReferenceRevision", "ElementPropertyReferenceRevision", "ElementPropertyReferenceId", "ReferencedElement", "ElementPropertyReferenceRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns all the revisions of the Document entities that have the original element as ContextElement,
        /// as they stood on or before the revision point of this element revision.
        /// </summary>
        public virtual ReadOnlyCollection<DocumentRevision> Documents
        {
            get
            {
                string hql = "from DocumentRevision as rev " + Environment.NewLine;
                hql += "where rev.DocumentRevisionPointId in (" + Environment.NewLine;
                hql += "   select MAX(sub.DocumentRevisionPointId)" + Environment.NewLine;
                hql += "   from DocumentRevision as sub" + Environment.NewLine;
                hql += "   where sub.ContextElement = :keyAttribute and" + Environment.NewLine;
                hql += "         sub.DocumentRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                hql += "         sub.DocumentId = rev.DocumentId" + Environment.NewLine;
                hql += "   group by sub.DocumentId)";
                // Unlike the other navigations, this query is bounded by this record's own
                // revision point (_iElementRevisionPointId), not by ContextRevisionPointId.
                // Changing the context therefore leaves the result unchanged. The correlated
                // subquery keeps, for each DocumentId, only the newest revision at or before that
                // point. For example, a document with revisions at 10, 14 and 20 read from point
                // 15 yields only the revision at 14. Revisions of kind Deleted are not removed
                // here, and the returned revisions do not get a context stamped on them.
                return new ReadOnlyCollection<DocumentRevision>(_session.CreateQuery(hql).SetParameter("keyAttribute", _iElementId).SetParameter("revisionAttribute", _iElementRevisionPointId).List<DocumentRevision>());
            }
        }

        /// <summary>
        /// The the revision of the referenced IStereotype entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IStereoTypeRevision StereoType
        {
            // _stereoType is always passed as a value. A stored 0 is looked up like any other key.
            get { return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId); }
        }

        /// <summary>
        /// The the revision of the referenced IElement entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IElementRevision ReferencedElement
        {
            // _referencedElement may be null when the element is not a proxy. What comes back then
            // is up to RevisionQueryService.
            get { return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _referencedElement, ContextRevisionPointId); }
        }

        /// <summary>
        /// Returns all the revisions of the IElement entities that have the original element as Owner.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IElementRevision> OwnedElements
        {
            get
            {
                // This returns every revisioned element owned here. The typed Owner-based
                // collections below are marked as subsets of it.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "Owner", "IElementRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns all the revisions of the IProperty entities that have the original element as Parent.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "Parent", "IPropertyRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// The revision of the ICode entity that has the original element as owner.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ICodeRevision Code
        {
            // This is a single-valued lookup, so at most one code revision is expected per element
            // at the context.
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ICodeRevision>(_session, "ICodeRevision", "ICodeRevision", "ICodeId", "Element", "ICodeRevisionPointId", _iElementId, ContextRevisionPointId); }
        }

        /// <summary>
        /// The revision of the ElementPosition entity that has the original element as Element.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ElementPositionRevision ElementPosition
        {
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ElementPositionRevision>(_session, "ElementPositionRevision", "ElementPositionRevision", "ElementPositionId", "Element", "ElementPositionRevisionPointId", _iElementId, ContextRevisionPointId); }
        }

        /// <summary>
        /// The the revision of the referenced element entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IElementRevision Owner
        {
            // _owner is null for a root element. In that case no owner row can match the key.
            get { return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, ContextRevisionPointId); }
        }

        /// <summary>
        /// Greater than, less than, etc functions need to overwritten in order for Lists, Dictionaries, etc to
        /// always contain unique elements.
        /// This implementation is based on the Id of the Persistent object.
        /// </summary>
        /// <param name="obj">The object to compare this instance with (can be Null)</param>
        /// <returns>True if the object is an IElementRevision with the same Id</returns>
        public override bool Equals(object obj)
        {
            // A null argument, or an object of any other type, fails the cast and is reported as
            // unequal.
            IElementRevision instance = (obj as IElementRevision);
            if ((object)instance == null)
            {
                // Object is not an IElementRevision or derived from IElement instance. It cannot be equal
                return false;
            }

            // Two IElementRevisions equal if have the same id
            return Id == instance.Id;
        }

        /// <summary>
        /// Is both values equal
        /// </summary>
        /// <param name="item1">An object instance derived from IElementRevision</param>
        /// <param name="item2">An object instance derived from IElementRevision</param>
        /// <returns>True if both values are equal</returns>
        public static bool operator ==(IElementRevision item1, IElementRevision item2)
        {
            // The operands are cast to object so that the null checks do not call this operator
            // again and recurse.
            if ((object)item1 != null)
                return item1.Equals(item2);
            // Reaching this line means item1 is null. The result is true only when both operands
            // are null.
            return ((object)item2 == null);
        }

        /// <summary>
        /// Are both values different
        /// </summary>
        /// <param name="item1">An object instance derived from IElementRevision</param>
        /// <param name="item2">An object instance derived from IElementRevision</param>
        /// <returns>True if both values are different</returns>
        public static bool operator !=(IElementRevision item1, IElementRevision item2)
        {
            // Defined through == so that the two operators cannot disagree.
            return !(item1 == item2);
        }

		/// <summary>
		/// This implementation is based on the UID of the Persistent object which will guarantee that
		/// 100.000.000 elements never will get the same hashcode
		/// </summary>
		/// <hashcode>Value type used is Int32 since we need to distribute it over 100.000.000 objects. Int32.MaxValue is 2.147.483.647 (2,1x10^9)</hashcode>
		/// <returns>A HashCode value for this instance</returns>
		public override int GetHashCode()
        {
            // The hash derives from Id alone, the same field Equals compares. This keeps equal
            // revisions in the same hash bucket. The constant prefix must stay the same for every
            // instance, or equal objects would hash differently.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.IElementRevision|" + Id.ToString()).GetHashCode();
        }

        /// <summary>
        /// Implementation of the IElement interface
        /// </summary>
        public virtual string HierarchicalOwnerId
        {
            get { return _hierarchicalOwnerId; }
        }

        #region NHibernate calls

        /// <summary>
        /// This is called whenever NHibernate loads the entity.
        /// </summary>
        /// <param name="s">Current NHibernate session</param>
        /// <param name="id">ID of record that has been loaded</param>
        void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id)
        {
            //Update the session if neccesary
            if (_session != s) _session = s;

            //Use the own revision point as context
            ContextRevisionPointId = _iElementRevisionPointId;
        }

        /// <summary>
        /// This is called whenever NHibernate saves the entity, causing it to be loaded in RiaServer cache.
        /// Used to filter out persistent objects to be cached in the RiaSession.
        /// </summary>
        /// <param name="s">Current NHibernate session</param>
        /// <returns>Vetos that all loaded objects are cached and processed in AddPersistentObject</returns>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;

            // The write goes ahead only when a RiaSession is attached and its Mode includes every
            // bit of BypassSaveCache. Without a RiaSession, or without the flag, the save is
            // always vetoed.
            if (Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out riaSession) &&
                (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == RiaSessionMode.AllowRevisionAdd)
            {
                // NoVeto lets NHibernate carry out the insert.
                return NHibernate.Classic.LifecycleVeto.NoVeto;
            }

            // Veto makes NHibernate skip the insert for this object.
            return NHibernate.Classic.LifecycleVeto.Veto;
        }

        /// <summary>
        /// This is called whenever NHibernate updates the entity, causing it to be loaded in RiaServer cache.
        /// Used to filter out persistent objects to be cached in the RiaSession.
        /// </summary>
        /// <param name="s">Current NHibernate session</param>
        /// <returns>Vetos that all loaded objects are cached and processed in AddPersistentObject</returns>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;

            // This follows the same rule as OnSave, using BypassUpdateCache. A missing RiaSession
            // or a missing flag vetoes the update.
            if (Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out riaSession) &&
                (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == RiaSessionMode.AllowRevisionUpdate)
            {
                return NHibernate.Classic.LifecycleVeto.NoVeto;
            }

            // This is the default outcome for every session without the bypass flag.
            return NHibernate.Classic.LifecycleVeto.Veto;
        }

        /// <summary>
        /// This is called whenever NHibernate deleted the entity, causing it to be loaded in RiaServer cache.
        /// Used to filter out persistent objects to be cached in the RiaSession.
        /// </summary>
        /// <param name="s">Current NHibernate session</param>
        /// <returns>Vetos that all loaded objects are cached and processed in AddPersistentObject</returns>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;

            // This follows the same rule as OnSave, using BypassDeleteCache. A missing RiaSession
            // or a missing flag vetoes the delete.
            if (Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out riaSession) &&
                (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == RiaSessionMode.AllowRevisionDelete)
            {
                return NHibernate.Classic.LifecycleVeto.NoVeto;
            }

            // This is the default outcome for every session without the bypass flag.
            return NHibernate.Classic.LifecycleVeto.Veto;
        }
        #endregion

        /// <summary>
        /// Returns all the revisions of the IDependsRelationship entities that have this element as Owner.
        /// This is a inverse mapped entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IDependsRelationshipRevision> Dependencies
        {
            get
            {
                // The mapping query returns revisions of any kind at the context, so the Deleted
                // filter below is what keeps removed dependencies out.
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IDependsRelationshipRevision>(_session, "IDependsRelationshipRevision", "IDependsRelationshipId", "IDependsRelationshipRevisionPointId", "Owner", _iElementId, ContextRevisionPointId);

                IList<IDependsRelationshipRevision> filteredRevisions = new List<IDependsRelationshipRevision>();
                // A Deleted revision only marks that the relationship had ended by the context
                // point. Including it would list a relationship that no longer exists.
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    // The context is copied onto each child so that its own navigations read the
                    // same point in time as this element rather than the child's own revision
                    // point. The child instances are modified in place.
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                // An empty list yields an empty collection, never null.
                return new ReadOnlyCollection<IDependsRelationshipRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Returns all the revisions of the IDomainElement entities that have this element as Owner.
        /// This is a inverse mapped entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IDomainElementRevision> DomainElements
        {
            get
            {
                // The Deleted filter and the context stamping below follow the same rules as in
                // Dependencies.
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IDomainElementRevision>(_session, "IDomainElementRevision", "IDomainElementId", "IDomainElementRevisionPointId", "Owner", _iElementId, ContextRevisionPointId);

                IList<IDomainElementRevision> filteredRevisions = new List<IDomainElementRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    // The child's context is overwritten here, which replaces whatever OnLoad
                    // assigned to it.
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<IDomainElementRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Returns all the revisions of the IDiagramElement entities that have this element as Owner.
        /// This is a inverse mapped entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<IDiagramElementRevision> ChildDiagramElements
        {
            get
            {
                // This keeps diagram elements owned here as Owner. This differs from
                // DiagramElements, which matches SemanticElement.
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IDiagramElementRevision>(_session, "IDiagramElementRevision", "IDiagramElementId", "IDiagramElementRevisionPointId", "Owner", _iElementId, ContextRevisionPointId);

                IList<IDiagramElementRevision> filteredRevisions = new List<IDiagramElementRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<IDiagramElementRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Gets the revision of the current IElementState attached if any.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IStateRevision CurrentState
        {
            // _currentState is null when no state is attached.
            get { return RevisionQueryService.GetInverseRelationshipRevision<IStateRevision>(_session, "IElementRevision", "IStateRevision", "IStateId", "IStateRevisionPointId", _currentState, ContextRevisionPointId); }
        }

        /// <summary>
        /// Gets the revisions of the ModelActivityPartitionElement that contain the this element.
        /// Is a mapped association to the Servers property.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<ModelActivityPartitionElementRevision> ModelActivityPartitionElement
        {
            get
            {
                // The filter column is ClientElement, so this lists partition links in which this
                // element is the client. That is why the attribute marks it as a subset of
                // Servers.
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityPartitionElementRevision>(_session, "ModelActivityPartitionElementRevision", "ModelActivityPartitionElementId", "ModelActivityPartitionElementRevisionPointId", "ClientElement", _iElementId, ContextRevisionPointId);

                IList<ModelActivityPartitionElementRevision> filteredRevisions = new List<ModelActivityPartitionElementRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<ModelActivityPartitionElementRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Returns all the IDependsRelationship entities that have the original element as server..
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDependsRelationshipRevision> GetServers(long contextRevisionPointId)
        {
            // The passed context is used only for this query. This instance's
            // ContextRevisionPointId is neither read nor changed.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDependsRelationshipRevision>(_session, "IElementRevision", "IDependsRelationshipRevision", "IDependsRelationshipId", "ClientElement", "IDependsRelationshipRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns all the IDependsRelationship entities that have the original element as client.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDependsRelationshipRevision> GetClients(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDependsRelationshipRevision>(_session, "IElementRevision", "IDependsRelationshipRevision", "IDependsRelationshipId", "ServerElement", "IDependsRelationshipRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns all the IProperty entities that reference the original element through the ValueAsReference field.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IPropertyRevision> GetReferencingProperties(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "ValueAsReference", "IPropertyRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns all the IDiagramElement entities that have the original element as SemanticElement.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDiagramElementRevision> GetDiagramElements(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDiagramElementRevision>(_session, "IElementRevision", "IDiagramElementRevision", "IDiagramElementId", "SemanticElement", "IDiagramElementRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns all the FileItem entities that have the original element as Element.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<FileItemRevision> GetFileItems(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FileItemRevision>(_session, "FileItemRevision", "FileItemRevision", "FileItemId", "Element", "FileItemRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns all the ElementPropertyReference entities that have the original element as ReferencedElement.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<ElementPropertyReferenceRevision> GetElementPropertyReferences(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementPropertyReferenceRevision>(_session, "ElementPropertyReferenceRevision", "ElementPropertyReferenceRevision", "ElementPropertyReferenceId", "ReferencedElement", "ElementPropertyReferenceRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Gets the referenced IStereoType entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IStereoTypeRevision GetStereoType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId);
        }

        /// <summary>
        /// Gets the referenced IElement entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IElementRevision GetReferencedElement(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _referencedElement, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the current IElementState attached if any.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IStateRevision GetCurrentState(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IStateRevision>(_session, "IElementRevision", "IStateRevision", "IStateId", "IStateRevisionPointId", _currentState, contextRevisionPointId);
        }

        /// <summary>
        /// Returns all the IElement entities that have the original element as Owner.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IElementRevision> GetOwnedElements(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "Owner", "IElementRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns all the IProperty entities that have the original element as Parent.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IPropertyRevision> GetAllProperties(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "Parent", "IPropertyRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the ICode entity that has the original element as owner.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ICodeRevision GetCode(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ICodeRevision>(_session, "ICodeRevision", "ICodeRevision", "ICodeId", "Element", "ICodeRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the ElementPosition entity that has the original element as Element.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ElementPositionRevision GetElementPosition(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ElementPositionRevision>(_session, "ElementPositionRevision", "ElementPositionRevision", "ElementPositionId", "Element", "ElementPositionRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Gets the referenced element.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IElementRevision GetOwner(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, contextRevisionPointId);
        }

        /// <summary>
        /// Returns all the IDependsRelationship entities that have this element as Owner.
        /// This is a inverse mapped entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDependsRelationshipRevision> GetDependencies(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IDependsRelationshipRevision>(_session, "IDependsRelationshipRevision", "IDependsRelationshipId", "IDependsRelationshipRevisionPointId", "Owner", _iElementId, contextRevisionPointId);

            IList<IDependsRelationshipRevision> filteredRevisions = new List<IDependsRelationshipRevision>();
            // This applies the same Deleted filter as Dependencies, but bounded by the argument
            // rather than the instance context.
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                // Children receive the argument, so their navigations follow the requested point
                // rather than this instance's context.
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<IDependsRelationshipRevision>(filteredRevisions);
        }

        /// <summary>
        /// Returns all the IDomainElement entities that have this element as Owner.
        /// This is a inverse mapped entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDomainElementRevision> GetDomainElements(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IDomainElementRevision>(_session, "IDomainElementRevision", "IDomainElementId", "IDomainElementRevisionPointId", "Owner", _iElementId, contextRevisionPointId);

            IList<IDomainElementRevision> filteredRevisions = new List<IDomainElementRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<IDomainElementRevision>(filteredRevisions);
        }

        /// <summary>
        /// Returns all the IDiagramElement entities that have this element as Owner.
        /// This is a inverse mapped entity.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDiagramElementRevision> GetChildDiagramElements(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IDiagramElementRevision>(_session, "IDiagramElementRevision", "IDiagramElementId", "IDiagramElementRevisionPointId", "Owner", _iElementId, contextRevisionPointId);

            IList<IDiagramElementRevision> filteredRevisions = new List<IDiagramElementRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<IDiagramElementRevision>(filteredRevisions);
        }

        /// <summary>
        /// Gets the revisions of the ModelActivityPartitionElement that contain the this element.
        /// Is a mapped association to the Servers property.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityPartitionElementRevision> GetModelActivityPartitionElement(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityPartitionElementRevision>(_session, "ModelActivityPartitionElementRevision", "ModelActivityPartitionElementId", "ModelActivityPartitionElementRevisionPointId", "ClientElement", _iElementId, contextRevisionPointId);

            IList<ModelActivityPartitionElementRevision> filteredRevisions = new List<ModelActivityPartitionElementRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<ModelActivityPartitionElementRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute AssignedVariations from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<VariationAssetRevision> AssignedVariations
        {
            get
            {
                // This uses the ClientElement column, so it lists variation assets in which this
                // element is the client.
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationAssetRevision>(_session, "VariationAssetRevision", "VariationAssetId", "VariationAssetRevisionPointId", "ClientElement", _iElementId, ContextRevisionPointId);

                IList<VariationAssetRevision> filteredRevisions = new List<VariationAssetRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<VariationAssetRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute AssignedVariations from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<VariationAssetRevision> GetAssignedVariations(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationAssetRevision>(_session, "VariationAssetRevision", "VariationAssetId", "VariationAssetRevisionPointId", "ClientElement", _iElementId, contextRevisionPointId);

            IList<VariationAssetRevision> filteredRevisions = new List<VariationAssetRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<VariationAssetRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute ConsumedVariations from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<VariationConfigurationRevision> ConsumedVariations
        {
            get
            {
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationConfigurationRevision>(_session, "VariationConfigurationRevision", "VariationConfigurationId", "VariationConfigurationRevisionPointId", "ClientElement", _iElementId, ContextRevisionPointId);

                IList<VariationConfigurationRevision> filteredRevisions = new List<VariationConfigurationRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<VariationConfigurationRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute ConsumedVariations from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<VariationConfigurationRevision> GetConsumedVariations(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationConfigurationRevision>(_session, "VariationConfigurationRevision", "VariationConfigurationId", "VariationConfigurationRevisionPointId", "ClientElement", _iElementId, contextRevisionPointId);

            IList<VariationConfigurationRevision> filteredRevisions = new List<VariationConfigurationRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<VariationConfigurationRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute VariationAssets from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<VariationAssetRevision> VariationAssets
        {
            get
            {
                // This uses the same entity as AssignedVariations, but filtered on Owner. An asset
                // can appear in both lists when it is owned here and also has this element as
                // client.
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationAssetRevision>(_session, "VariationAssetRevision", "VariationAssetId", "VariationAssetRevisionPointId", "Owner", _iElementId, ContextRevisionPointId);

                IList<VariationAssetRevision> filteredRevisions = new List<VariationAssetRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<VariationAssetRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute VariationAssets from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<VariationAssetRevision> GetVariationAssets(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationAssetRevision>(_session, "VariationAssetRevision", "VariationAssetId", "VariationAssetRevisionPointId", "Owner", _iElementId, contextRevisionPointId);

            IList<VariationAssetRevision> filteredRevisions = new List<VariationAssetRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<VariationAssetRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute VariationConfigurations from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<VariationConfigurationRevision> VariationConfigurations
        {
            get
            {
                // This filters on Owner, whereas ConsumedVariations filters the same entity on
                // ClientElement.
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationConfigurationRevision>(_session, "VariationConfigurationRevision", "VariationConfigurationId", "VariationConfigurationRevisionPointId", "Owner", _iElementId, ContextRevisionPointId);

                IList<VariationConfigurationRevision> filteredRevisions = new List<VariationConfigurationRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<VariationConfigurationRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute VariationConfigurations from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<VariationConfigurationRevision> GetVariationConfigurations(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<VariationConfigurationRevision>(_session, "VariationConfigurationRevision", "VariationConfigurationId", "VariationConfigurationRevisionPointId", "Owner", _iElementId, contextRevisionPointId);

            IList<VariationConfigurationRevision> filteredRevisions = new List<VariationConfigurationRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<VariationConfigurationRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute ElementGroupItems from ElementGroupItemRevision
        /// </summary>
        public virtual ReadOnlyCollection<ElementGroupItemRevision> ElementGroupItems
        {
            get
            {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementGroupItemRevision>(_session, "ElementGroupItemRevision", "ElementGroupItemRevision", "ElementGroupItemId", "GroupItemTarget", "ElementGroupItemRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Reader for navigation attribute SettingContexts from RecentlySettingRevision
        /// </summary>
        protected internal virtual ReadOnlyCollection<RecentlySettingRevision> SettingContexts
        {
            get
            {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RecentlySettingRevision>(_session, "RecentlySettingRevision", "RecentlySettingRevision", "RecentlySettingId", "SettingContextElement", "RecentlySettingRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Reader for navigation attribute SettingContexts from RecentlySettingRevision
        /// </summary>
        public virtual ReadOnlyCollection<RecentlySettingRevision> GetSettingContexts(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RecentlySettingRevision>(_session, "RecentlySettingRevision", "RecentlySettingRevision", "RecentlySettingId", "SettingContextElement", "RecentlySettingRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Reader for navigation attribute RecentlySettings from RecentlySettingRevision
        /// </summary>
        protected internal virtual ReadOnlyCollection<RecentlySettingRevision> RecentlySettings
        {
            get
            {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RecentlySettingRevision>(_session, "RecentlySettingRevision", "RecentlySettingRevision", "RecentlySettingId", "RecentlySettingElement", "RecentlySettingRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Reader for navigation attribute RecentlySettings from RecentlySettingRevision
        /// </summary>
        public virtual ReadOnlyCollection<RecentlySettingRevision> GetRecentlySettings(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RecentlySettingRevision>(_session, "RecentlySettingRevision", "RecentlySettingRevision", "RecentlySettingId", "RecentlySettingElement", "RecentlySettingRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Reader for navigation attribute ElementSettingGroups from SettingGroupRevision
        /// </summary>
        protected internal virtual ReadOnlyCollection<SettingGroupRevision> ElementSettingGroups
        {
            get
            {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "Element", "SettingGroupRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Reader for navigation attribute ElementSettingGroups from SettingGroupRevision
        /// </summary>
        public virtual ReadOnlyCollection<SettingGroupRevision> GetElementSettingGroups(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "Element", "SettingGroupRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Reader for navigation attribute ActivityPorts from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<ActivityPortRevision> ActivityPorts
        {
            get
            {
                // This uses the ServerElement column, so it lists ports in which this element is
                // the server. That is why the attribute marks it as a subset of Clients.
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityPortRevision>(_session, "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", "ServerElement", _iElementId, ContextRevisionPointId);

                IList<ActivityPortRevision> filteredRevisions = new List<ActivityPortRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<ActivityPortRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute ActivityPorts from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<ActivityPortRevision> GetActivityPorts(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ActivityPortRevision>(_session, "ActivityPortRevision", "ActivityPortId", "ActivityPortRevisionPointId", "ServerElement", _iElementId, contextRevisionPointId);

            IList<ActivityPortRevision> filteredRevisions = new List<ActivityPortRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<ActivityPortRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute ElementGroupItems from ElementGroupItemRevision
        /// </summary>
        public virtual ReadOnlyCollection<ElementGroupItemRevision> GetElementGroupItems(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementGroupItemRevision>(_session, "ElementGroupItemRevision", "ElementGroupItemRevision", "ElementGroupItemId", "GroupItemTarget", "ElementGroupItemRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Reader for navigation attribute AssociatedCustomizedViewTypes from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<CustomizedViewTypeContextRevision> AssociatedCustomizedViewTypes
        {
            get
            {
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeContextRevision>(_session, "CustomizedViewTypeContextRevision", "CustomizedViewTypeContextId", "CustomizedViewTypeContextRevisionPointId", "ServerElement", _iElementId, ContextRevisionPointId);

                IList<CustomizedViewTypeContextRevision> filteredRevisions = new List<CustomizedViewTypeContextRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<CustomizedViewTypeContextRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute AssociatedCustomizedViewTypes from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<CustomizedViewTypeContextRevision> GetAssociatedCustomizedViewTypes(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<CustomizedViewTypeContextRevision>(_session, "CustomizedViewTypeContextRevision", "CustomizedViewTypeContextId", "CustomizedViewTypeContextRevisionPointId", "ServerElement", _iElementId, contextRevisionPointId);

            IList<CustomizedViewTypeContextRevision> filteredRevisions = new List<CustomizedViewTypeContextRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<CustomizedViewTypeContextRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute ElementRank from ElementRankRevision
        /// </summary>
        public virtual ElementRankRevision ElementRank
        {
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ElementRankRevision>(_session, "ElementRankRevision", "ElementRankRevision", "ElementRankId", "Element", "ElementRankRevisionPointId", _iElementId, ContextRevisionPointId); }
        }

        /// <summary>
        /// Reader for navigation attribute ElementRank from ElementRankRevision
        /// </summary>
        public virtual ElementRankRevision GetElementRank(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ElementRankRevision>(_session, "ElementRankRevision", "ElementRankRevision", "ElementRankId", "Element", "ElementRankRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Reader for navigation attribute Artifacts from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ArtifactRevision> Artifacts
        {
            get
            {
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ArtifactRevision>(_session, "ArtifactRevision", "ArtifactId", "ArtifactRevisionPointId", "Owner", _iElementId, ContextRevisionPointId);

                IList<ArtifactRevision> filteredRevisions = new List<ArtifactRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<ArtifactRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute Artifacts from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<ArtifactRevision> GetArtifacts(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ArtifactRevision>(_session, "ArtifactRevision", "ArtifactId", "ArtifactRevisionPointId", "Owner", _iElementId, contextRevisionPointId);

            IList<ArtifactRevision> filteredRevisions = new List<ArtifactRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<ArtifactRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute ArtifactRelationships from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ArtifactRelationshipRevision> ArtifactRelationships
        {
            get
            {
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ArtifactRelationshipRevision>(_session, "ArtifactRelationshipRevision", "ArtifactRelationshipId", "ArtifactRelationshipRevisionPointId", "Owner", _iElementId, ContextRevisionPointId);

                IList<ArtifactRelationshipRevision> filteredRevisions = new List<ArtifactRelationshipRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<ArtifactRelationshipRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute ArtifactRelationships from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<ArtifactRelationshipRevision> GetArtifactRelationships(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ArtifactRelationshipRevision>(_session, "ArtifactRelationshipRevision", "ArtifactRelationshipId", "ArtifactRelationshipRevisionPointId", "Owner", _iElementId, contextRevisionPointId);

            IList<ArtifactRelationshipRevision> filteredRevisions = new List<ArtifactRelationshipRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<ArtifactRelationshipRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute ServerArtifactRelationships from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<ArtifactRelationshipRevision> ServerArtifactRelationships
        {
            get
            {
                // This uses ClientElement, so it lists artifact relationships in which this
                // element is the client (a subset of Servers).
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ArtifactRelationshipRevision>(_session, "ArtifactRelationshipRevision", "ArtifactRelationshipId", "ArtifactRelationshipRevisionPointId", "ClientElement", _iElementId, ContextRevisionPointId);

                IList<ArtifactRelationshipRevision> filteredRevisions = new List<ArtifactRelationshipRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<ArtifactRelationshipRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute ServerArtifactRelationships from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<ArtifactRelationshipRevision> GetServerArtifactRelationships(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ArtifactRelationshipRevision>(_session, "ArtifactRelationshipRevision", "ArtifactRelationshipId", "ArtifactRelationshipRevisionPointId", "ClientElement", _iElementId, contextRevisionPointId);

            IList<ArtifactRelationshipRevision> filteredRevisions = new List<ArtifactRelationshipRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<ArtifactRelationshipRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute ClientArtifactRelationships from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<ArtifactRelationshipRevision> ClientArtifactRelationships
        {
            get
            {
                // This uses ServerElement, so it lists artifact relationships in which this
                // element is the server (a subset of Clients).
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ArtifactRelationshipRevision>(_session, "ArtifactRelationshipRevision", "ArtifactRelationshipId", "ArtifactRelationshipRevisionPointId", "ServerElement", _iElementId, ContextRevisionPointId);

                IList<ArtifactRelationshipRevision> filteredRevisions = new List<ArtifactRelationshipRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<ArtifactRelationshipRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute ClientArtifactRelationships from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<ArtifactRelationshipRevision> GetClientArtifactRelationships(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ArtifactRelationshipRevision>(_session, "ArtifactRelationshipRevision", "ArtifactRelationshipId", "ArtifactRelationshipRevisionPointId", "ServerElement", _iElementId, contextRevisionPointId);

            IList<ArtifactRelationshipRevision> filteredRevisions = new List<ArtifactRelationshipRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<ArtifactRelationshipRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute Reviews from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<ReviewRevision> Reviews
        {
            get
            {
                // This filters reviews on Owner. ElementReviews filters the same entity on
                // ElementToReview instead.
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewRevision>(_session, "ReviewRevision", "ReviewId", "ReviewRevisionPointId", "Owner", _iElementId, ContextRevisionPointId);

                IList<ReviewRevision> filteredRevisions = new List<ReviewRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<ReviewRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute Reviews from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<ReviewRevision> GetReviews(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ReviewRevision>(_session, "ReviewRevision", "ReviewId", "ReviewRevisionPointId", "Owner", _iElementId, contextRevisionPointId);

            IList<ReviewRevision> filteredRevisions = new List<ReviewRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<ReviewRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute DescribingDocument from DocumentRevision
        /// </summary>
        public virtual DocumentRevision DescribingDocument
        {
            // _describingDocument is null when no document describes the element.
            get { return RevisionQueryService.GetInverseRelationshipRevision<DocumentRevision>(_session, "IElementRevision", "DocumentRevision", "DocumentId", "DocumentRevisionPointId", _describingDocument, ContextRevisionPointId); }
        }

        /// <summary>
        /// Reader for navigation attribute DescribingDocument from DocumentRevision
        /// </summary>
        public virtual DocumentRevision GetDescribingDocument(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<DocumentRevision>(_session, "IElementRevision", "DocumentRevision", "DocumentId", "DocumentRevisionPointId", _describingDocument, contextRevisionPointId);
        }

        /// <summary>
        /// Reader for navigation attribute ElementHierarchyId from IElementRevision
        /// </summary>
        public virtual string ElementHierarchyId
        {
            // This is an alias of HierarchicalOwnerId. Both return the same cached dotted path.
            get { return HierarchicalOwnerId; }
        }

        /// <summary>
        /// Reader for navigation attribute PatternElementConfiguration from PatternElementConfigurationRevision
        /// </summary>
        public virtual PatternElementConfigurationRevision PatternElementConfiguration
        {
            get
            {
                string hql = "from PatternElementConfigurationRevision as rev " + Environment.NewLine;
                hql += "where rev.PatternElementConfigurationRevisionPointId in" + Environment.NewLine;
                hql += "    (" + Environment.NewLine;
                hql += "       select MAX(sub.PatternElementConfigurationRevisionPointId)" + Environment.NewLine;
                hql += "       from PatternElementConfigurationRevision as sub" + Environment.NewLine;
                hql += "       where sub.PatternElement = :keyAttribute and" + Environment.NewLine;
                hql += "             sub.PatternElementConfigurationRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                hql += "             sub.PatternElementConfigurationId = rev.PatternElementConfigurationId" + Environment.NewLine;
                hql += "       group by sub.PatternElementConfigurationId" + Environment.NewLine;
                hql += "    ) and" + Environment.NewLine;
                hql += "    (" + Environment.NewLine;
                hql += "       select count(*)" + Environment.NewLine;
                hql += "       from PatternElementConfigurationRevision as futureRev" + Environment.NewLine;
                hql += "       where futureRev.PatternElementConfigurationRevisionPointId > rev.PatternElementConfigurationRevisionPointId and" + Environment.NewLine;
                hql += "             futureRev.PatternElementConfigurationRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                hql += "             futureRev.PatternElementConfigurationId = rev.PatternElementConfigurationId" + Environment.NewLine;
                hql += "    ) = 0";
                // The first block picks, per PatternElementConfigurationId, the newest revision at
                // or before the context that still has this element as PatternElement. The count
                // block then drops it if any later revision of the same configuration exists up to
                // the context, whatever its PatternElement. For example, a configuration pointing
                // here at 10 and at some other element at 12, read at 15, yields nothing. Read at
                // 11, it yields the revision at 10.
                var unfilteredRevisions = _session.CreateQuery(hql).SetParameter("keyAttribute", _iElementId).SetParameter("revisionAttribute", ContextRevisionPointId).List<PatternElementConfigurationRevision>();
                // No matching revision at the context means no configuration, reported as null
                // rather than an empty value.
                if (unfilteredRevisions.Count == 0) return null;
                // When several configurations match, only the last row in the order the query
                // returns them is used. The query sets no ordering of its own.
                var revision = unfilteredRevisions.LastOrDefault();
                // A Deleted revision is the newest state of a removed configuration, so the
                // element counts as having none at this point.
                if (revision.RevisionKind == EntityRevisionKind.Delete) return null;
                // This stamps the navigation context onto the result, so that navigating from the
                // configuration reads the same point in time as this element.
                revision.ContextRevisionPointId = ContextRevisionPointId;
                return revision;
            }
        }

        /// <summary>
        /// Reader for navigation attribute PatternElementsWhereElementIsDefaultTarget from PatternElementConfigurationRevision
        /// </summary>
        protected internal virtual ReadOnlyCollection<PatternElementConfigurationRevision> PatternElementsWhereElementIsDefaultTarget
        {
            get
            {
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<PatternElementConfigurationRevision>(_session, "PatternElementConfigurationRevision", "PatternElementConfigurationRevision", "PatternElementConfigurationId", "DefaultTargetElement", "PatternElementConfigurationRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Reader for navigation attribute CalculatedPropertiesEnabled from IElementRevision
        /// </summary>
        public virtual bool CalculatedPropertiesEnabled
        {
            get { return _calculatedPropertiesEnabled; }
        }

        /// <summary>
        /// Reader for navigation attribute DocumentTemplateReferences from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<DocumentTemplateReferenceRevision> DocumentTemplateReferences
        {
            get
            {
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateReferenceRevision>(_session, "DocumentTemplateReferenceRevision", "DocumentTemplateReferenceId", "DocumentTemplateReferenceRevisionPointId", "ServerElement", _iElementId, ContextRevisionPointId);

                IList<DocumentTemplateReferenceRevision> filteredRevisions = new List<DocumentTemplateReferenceRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<DocumentTemplateReferenceRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute DocumentTemplateReferences from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<DocumentTemplateReferenceRevision> GetDocumentTemplateReferences(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateReferenceRevision>(_session, "DocumentTemplateReferenceRevision", "DocumentTemplateReferenceId", "DocumentTemplateReferenceRevisionPointId", "ServerElement", _iElementId, contextRevisionPointId);

            IList<DocumentTemplateReferenceRevision> filteredRevisions = new List<DocumentTemplateReferenceRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<DocumentTemplateReferenceRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for navigation attribute DocumentReferences from IElementRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<DocumentReferenceRevision> DocumentReferences
        {
            get
            {
                var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentReferenceRevision>(_session, "DocumentReferenceRevision", "DocumentReferenceId", "DocumentReferenceRevisionPointId", "ServerElement", _iElementId, ContextRevisionPointId);

                IList<DocumentReferenceRevision> filteredRevisions = new List<DocumentReferenceRevision>();
                foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredRevisions.Add(revision);
                }

                return new ReadOnlyCollection<DocumentReferenceRevision>(filteredRevisions);
            }
        }

        /// <summary>
        /// Reader for navigation attribute DocumentReferences from IElementRevision
        /// </summary>
        public virtual ReadOnlyCollection<DocumentReferenceRevision> GetDocumentReferences(long contextRevisionPointId)
        {
            var unfilteredRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentReferenceRevision>(_session, "DocumentReferenceRevision", "DocumentReferenceId", "DocumentReferenceRevisionPointId", "ServerElement", _iElementId, contextRevisionPointId);

            IList<DocumentReferenceRevision> filteredRevisions = new List<DocumentReferenceRevision>();
            foreach (var revision in unfilteredRevisions.Where(q => (q.RevisionKind != EntityRevisionKind.Delete)))
            {
                revision.ContextRevisionPointId = contextRevisionPointId;
                filteredRevisions.Add(revision);
            }

            return new ReadOnlyCollection<DocumentReferenceRevision>(filteredRevisions);
        }

        /// <summary>
        /// Reader for foreign attribute StereoType
        /// </summary>
        public virtual long? GetStereoTypeId()
        {
            // This is widened to long? only to match the other foreign-key readers. The stored
            // value is never null.
            return _stereoType;
        }

        /// <summary>
        /// Reader for foreign attribute ReferencedElement
        /// </summary>
        public virtual long? GetReferencedElementId()
        {
            return _referencedElement;
        }

        /// <summary>
        /// Reader for foreign attribute CurrentState
        /// </summary>
        public virtual long? GetCurrentStateId()
        {
            return _currentState;
        }

        /// <summary>
        /// Reader for foreign attribute DescribingDocument
        /// </summary>
        public virtual long? GetDescribingDocumentId()
        {
            return _describingDocument;
        }

        /// <summary>
        /// Reader for foreign attribute Owner
        /// </summary>
        public virtual long? GetOwnerId()
        {
            return _owner;
        }

        /// <summary>
        /// Returns all the IDependsRelationship entities that have the original element as server..
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDependsRelationshipRevision> GetServers(IEntityRevisionCache entityRevisionCache)
        {
            // Unlike GetServers(long), the cache overloads always use this instance's current
            // ContextRevisionPointId. Assign it before calling to read another point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDependsRelationshipRevision>(_session, "IElementRevision", "IDependsRelationshipRevision", "IDependsRelationshipId", "ClientElement", "IDependsRelationshipRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the IDependsRelationship entities that have the original element as client.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDependsRelationshipRevision> GetClients(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDependsRelationshipRevision>(_session, "IElementRevision", "IDependsRelationshipRevision", "IDependsRelationshipId", "ServerElement", "IDependsRelationshipRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the IProperty entities that reference the original element through the ValueAsReference field.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IPropertyRevision> GetReferencingProperties(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "ValueAsReference", "IPropertyRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the IDiagramElement entities that have the original element as SemanticElement.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IDiagramElementRevision> GetDiagramElements(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IDiagramElementRevision>(_session, "IElementRevision", "IDiagramElementRevision", "IDiagramElementId", "SemanticElement", "IDiagramElementRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the FileItem entities that have the original element as Element.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<FileItemRevision> GetFileItems(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FileItemRevision>(_session, "FileItemRevision", "FileItemRevision", "FileItemId", "Element", "FileItemRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the ElementPropertyReference entities that have the original element as ReferencedElement.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<ElementPropertyReferenceRevision> GetElementPropertyReferences(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementPropertyReferenceRevision>(_session, "ElementPropertyReferenceRevision", "ElementPropertyReferenceRevision", "ElementPropertyReferenceId", "ReferencedElement", "ElementPropertyReferenceRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the ElementGroupItem entities that have the original element as GroupItemTarget.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<ElementGroupItemRevision> GetElementGroupItems(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ElementGroupItemRevision>(_session, "ElementGroupItemRevision", "ElementGroupItemRevision", "ElementGroupItemId", "GroupItemTarget", "ElementGroupItemRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the RecentlySetting entities that have the original element as SettingContextElement.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<RecentlySettingRevision> GetSettingContexts(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RecentlySettingRevision>(_session, "RecentlySettingRevision", "RecentlySettingRevision", "RecentlySettingId", "SettingContextElement", "RecentlySettingRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the RecentlySetting entities that have the original element as RecentlySettingElement.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<RecentlySettingRevision> GetRecentlySettings(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RecentlySettingRevision>(_session, "RecentlySettingRevision", "RecentlySettingRevision", "RecentlySettingId", "RecentlySettingElement", "RecentlySettingRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the SettingGroup entities that have the original element as Element.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<SettingGroupRevision> GetElementSettingGroups(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "Element", "SettingGroupRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets the referenced IStereoType entity.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IStereoTypeRevision GetStereoType(IEntityRevisionCache entityRevisionCache)
        {
            // This uses the instance context, just like the StereoType property, but lookups may
            // be served from the scoped cache passed in.
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets the referenced IElement entity.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IElementRevision GetReferencedElement(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _referencedElement, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns the current IElementState attached if any.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IStateRevision GetCurrentState(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IStateRevision>(_session, "IElementRevision", "IStateRevision", "IStateId", "IStateRevisionPointId", _currentState, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns the referenced Document entity.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual DocumentRevision GetDescribingDocument(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<DocumentRevision>(_session, "IElementRevision", "DocumentRevision", "DocumentId", "DocumentRevisionPointId", _describingDocument, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the IElement entities that have the original element as Owner.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IElementRevision> GetOwnedElements(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "Owner", "IElementRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the ElementReview (an IComment entity) that have the original element as Element.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<ReviewRevision> ElementReviews
        {
            get
            {
                // This matches ElementToReview. Reviews merely owned by the element are in
                // Reviews.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ReviewRevision>(_session, "IElementRevision", "ReviewRevision", "ReviewId", "ElementToReview", "ReviewRevisionPointId", _iElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns all the ElementReview (an IComment entity) that have the original element as Element.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<ReviewRevision> GetElementReviews(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ReviewRevision>(_session, "IElementRevision", "ReviewRevision", "ReviewId", "ElementToReview", "ReviewRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns all the IProperty entities that have the original element as Parent.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<IPropertyRevision> GetAllProperties(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "Parent", "IPropertyRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the ElementReview (an IComment entity) that have the original element as Element.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<ReviewRevision> GetElementReviews(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ReviewRevision>(_session, "IElementRevision", "ReviewRevision", "ReviewId", "ElementToReview", "ReviewRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns the ICode entity that has the original element as owner.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ICodeRevision GetCode(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ICodeRevision>(_session, "ICodeRevision", "ICodeRevision", "ICodeId", "Element", "ICodeRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Identifier of the AI assistant that generated this element.
        /// </summary>
        public virtual string GeneratedAiAssistantId
        {
            get { return _generatedAiAssistantId; }
        }

        /// <summary>
        /// Returns the ElementPosition entity that has the original element as Element.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ElementPositionRevision GetElementPosition(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ElementPositionRevision>(_session, "ElementPositionRevision", "ElementPositionRevision", "ElementPositionId", "Element", "ElementPositionRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns the ElementRank entity that has the original element as Element.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ElementRankRevision GetElementRank(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<ElementRankRevision>(_session, "ElementRankRevision", "ElementRankRevision", "ElementRankId", "Element", "ElementRankRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the PatternElementConfiguration entities that have the original element as DefaultTargetElement.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<PatternElementConfigurationRevision> GetPatternElementsWhereElementIsDefaultTarget(long contextRevisionPointId)
        {
            // This uses the argument as the context. The protected property of the same name uses
            // the instance context.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<PatternElementConfigurationRevision>(_session, "PatternElementConfigurationRevision", "PatternElementConfigurationRevision", "PatternElementConfigurationId", "DefaultTargetElement", "PatternElementConfigurationRevisionPointId", _iElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Gets the referenced element.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual IElementRevision GetOwner(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _owner, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns all the PatternElementConfiguration entities that have the original element as DefaultTargetElement.
        /// This method accepts an extra entityRevisionCache parameter, which has a scoped lifetime.
        ///
        /// Retrieval of entity revisions is context sensitive. 
        /// It's possible to specify the historic revision to which the context apply by specifying the revision number in the ContextRevisionPointId property.
        /// The entity revisions are then retrieved as their depicted stated on or before the object's ContextRevisionPointId.
        /// If no ContextRevisionPointId has been explicitly specified, the ContextRevisionPointId property is copied from the UID of the object containing the property in question. 
        /// </summary>
        public virtual ReadOnlyCollection<PatternElementConfigurationRevision> GetPatternElementsWhereElementIsDefaultTarget(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<PatternElementConfigurationRevision>(_session, "PatternElementConfigurationRevision", "PatternElementConfigurationRevision", "PatternElementConfigurationId", "DefaultTargetElement", "PatternElementConfigurationRevisionPointId", _iElementId, ContextRevisionPointId, entityRevisionCache);
        }
    }
}
