#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Implements the revision type ElementPositionRevision.
    /// </summary>
    [RevisionedEntityType(typeof(ElementPosition))]
    public class ElementPositionRevision : global::NHibernate.Classic.ILifecycle, IRevision
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance. 
        /// <remarks>Required by NHibernate.</remarks>
        /// </summary>
        public ElementPositionRevision()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the value of attribute 'id'.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        public virtual long Id
        {
            // Only NHibernate fills _id; equality and hashing rely on it, so unsaved instances all
            // compare equal.
            get { return _id; }
        }
        /// <summary>
        /// Returns the value of attribute 'version'.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods")]
        public virtual long Version
        {
            get { return _version; }
        }
        /// <summary>
        /// Returns the value of attribute 'entityVersion'.
        /// </summary>
        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }
        /// <summary>
        /// Returns the value of attribute 'revisionKind'.
        /// </summary>
        public virtual Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }
        /// <summary>
        /// Returns the value of attribute 'elementPositionId'.
        /// </summary>
        public virtual long ElementPositionId
        {
            get { return _elementPositionId; }
        }

        /// <summary>
        /// Returns or sets the value of attribute 'contextRevisionPointId'.
        /// </summary>
        public virtual long ContextRevisionPointId
        {
            // OnLoad sets this to the revision's own point, and callers may move it to look at
            // related revisions at another point in history.
            get;
            set;
        }

        /// <summary>
        /// Returns the original id
        /// of the referenced entity.
        /// </summary>
        public virtual long OriginalId
        {
            // Every revision of one element position shares this id, while Id is unique to each
            // row.
            get { return ElementPositionId; }
        }
        /// <summary>
        /// Returns or sets a flag indicating whether this revision represents a deleted revision stub.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }
        /// <summary>
        /// Returns the value of attribute 'uuid'.
        /// </summary>
        public virtual System.Guid Uuid
        {
            get { return _uuid; }
        }
        /// <summary>
        /// Returns the value of attribute 'cuid'.
        /// </summary>
        public virtual System.Guid Cuid
        {
            get { return _cuid; }
        }
        /// <summary>
        /// Returns the value of attribute 'elementPositionRevisionPointId'.
        /// </summary>
        public virtual long ElementPositionRevisionPointId
        {
            get { return _elementPositionRevisionPointId; }
        }
        /// <summary>
        /// Returns the value of attribute 'ouid'.
        /// </summary>
        public virtual System.Guid Ouid
        {
            get { return _ouid; }
        }
        /// <summary>
        /// Returns the value of attribute 'position'.
        /// </summary>
        public virtual long Position
        {
            get { return _position; }
        }
        /// <summary>
        /// Returns the value of attribute 'stub'.
        /// </summary>
        public virtual bool Stub
        {
            get { return _stub; }
        }

        /// <summary>
        /// Returns the ID of the revision point for this revision.
        /// </summary>
        public virtual long RevisionPointId
        {
            // OnLoad copies this into ContextRevisionPointId so navigation starts at the point
            // where this revision was recorded.
            get { return ElementPositionRevisionPointId; }
        }
        /// <summary>
        /// Returns the value of attribute 'timeStamp'.
        /// </summary>
        public virtual System.DateTime TimeStamp
        {
            get { return _timeStamp; }
        }
        /// <summary>
        /// Returns the value of role 'element'.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "element")]
        public virtual IElementRevision Element
        {
            get
            {
                // Resolved at ContextRevisionPointId on each read, through the session kept in
                // OnLoad; there is no caching here.
                return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _element, ContextRevisionPointId);
            }
        }

        #endregion

        #region Core methods

        /// <summary>
        /// Indicates whether the specified object is equal to this instance.
        /// <seealso cref="GetHashCode">GetHashCode</seealso>
        /// </summary>
        public override bool Equals(object obj)
        {
            ElementPositionRevision other = obj as ElementPositionRevision;
            if (other == null) return false;
            // Identity is the database id only, so two loads of the same row compare equal.
            return Id == other.Id;
        }
        /// <summary>
        /// Equality operator for ElementPositionRevision.
        /// </summary>
        public static bool operator ==(ElementPositionRevision item1, ElementPositionRevision item2)
        {
            // The object casts keep the null checks from calling this operator again.
            if ((object)item1 != null) return item1.Equals(item2);
            return (object)item2 == null;
        }
        /// <summary>
        /// Inequality operator for ElementPositionRevision.
        /// </summary>
        public static bool operator !=(ElementPositionRevision item1, ElementPositionRevision item2)
        {
            return !(item1 == item2);
        }
        /// <summary>
        /// Returns a hash code for the instance. Used for bucket lookups by HashSet and NHibernate.
        /// <seealso cref="Equals">Equals</seealso>
        /// </summary>
        public override int GetHashCode()
        {
            // The type name prefix separates the hashes of different revision types that share an
            // id; the hash must stay consistent with Equals.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.ElementPositionRevision|" + Id).GetHashCode();
        }

        #endregion

        #region Lifecycle event handlers (NHibernate)

        /// <summary>
        /// Called when the persistent object is loaded.
        /// </summary>
        void global::NHibernate.Classic.ILifecycle.OnLoad(global::NHibernate.ISession s, object id)
        {
            // The session is stored so the role lookups below can query related revisions.
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // Runs once the fields are populated, so the stored point is copied.
            ContextRevisionPointId = _elementPositionRevisionPointId;
        }
        /// <summary>
        /// Called when the persistent object is about to be saved.
        /// </summary>
        global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnSave(global::NHibernate.ISession s)
        {
            RiaSession riaSession;

            // A save needs a RiaSession with EnableSave; without a RiaSession it is always vetoed.
            if (s.TryGetRiaSession(out riaSession))
            {
                if ((riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
                {
                    return global::NHibernate.Classic.LifecycleVeto.NoVeto;
                }
            }
            return global::NHibernate.Classic.LifecycleVeto.Veto;
        }
        /// <summary>
        /// Called when the persistent object is about to be updated.
        /// </summary>
        global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnUpdate(global::NHibernate.ISession s)
        {
            RiaSession riaSession;

            if (s.TryGetRiaSession(out riaSession))
            {
                // Update and delete each check their own mode flag, so enabling one does not allow
                // the others.
                if ((riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
                {
                    return global::NHibernate.Classic.LifecycleVeto.NoVeto;
                }
            }
            return global::NHibernate.Classic.LifecycleVeto.Veto;
        }
        /// <summary>
        /// Called when the persistent object is about to be deleted.
        /// </summary>
        global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnDelete(global::NHibernate.ISession s)
        {
            RiaSession riaSession;

            if (s.TryGetRiaSession(out riaSession))
            {
                if ((riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
                {
                    return global::NHibernate.Classic.LifecycleVeto.NoVeto;
                }
            }
            return global::NHibernate.Classic.LifecycleVeto.Veto;
        }
        #endregion

        #region Role methods

        /// <summary>
        /// Returns the value of role 'element'.
        /// </summary>
        public virtual IElementRevision GetElement(long contextRevisionPointId)
        {
            // The caller picks the point in history, and ContextRevisionPointId is left untouched.
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _element, contextRevisionPointId);
        }
        /// <summary>
        /// Returns the reference to entity 'Element'.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "element")]
        public virtual long? GetElementId()
        {
            // Never null, because the backing field is a non-nullable long.
            return _element;
        }
        /// <summary>
        /// Returns the value of role 'element'.
        /// </summary>
        public virtual IElementRevision GetElement(IEntityRevisionCache entityRevisionCache)
        {
            // Uses ContextRevisionPointId, passing the cache through to the query service.
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _element, ContextRevisionPointId, entityRevisionCache);
        }
        #endregion

        #region Non-Navigable Properties

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Protected fields are visible to auto-generated clients.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Protected visibility is required by design.")]
        
        protected long _element;

        #endregion
        #region Fields

        /// <summary>
        /// ID of this revision in the database system.
        /// </summary>
        private long _id;
        /// <summary>
        /// Version of this revision in the database system.
        /// </summary>
        private long _version;
        /// <summary>
        /// Version of the entity represented by this revision.
        /// </summary>
        private long _entityVersion;
        
        /// <summary>
        /// Revision kind of this revision in the database system.
        /// </summary>
        private EntityRevisionKind _revisionKind;

        /// <summary>
        /// Attribute 'elementPositionId'
        /// </summary>
        private long _elementPositionId;
        
        /// <summary>
        /// Attribute 'cuid'
        /// </summary>
        private System.Guid _cuid;

        /// <summary>
        /// Attribute 'uuid'
        /// </summary>
        private System.Guid _uuid;

        /// <summary>
        /// Flag indicating whether this revision represents a deleted revision stub.
        /// </summary>
        private bool _deletedRevisionStub;

        /// <summary>
        /// Attribute 'position'
        /// </summary>
        private long _position;

        /// <summary>
        /// Attribute 'ouid'
        /// </summary>
        private System.Guid _ouid;

        /// <summary>
        /// Attribute 'elementPositionRevisionPointId'
        /// </summary>
        private long _elementPositionRevisionPointId;

        /// <summary>
        /// Attribute 'stub'
        /// </summary>
        private bool _stub;

        /// <summary>
        /// Attribute 'timeStamp'
        /// </summary>
        private System.DateTime _timeStamp;
        #endregion

        #region ISession

        /// <summary>
        /// NHibernate session.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Protected fields are visible to auto-generated clients.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Protected visibility is required by design.")]
        
        protected global::NHibernate.ISession _session;

        #endregion
    }
}
