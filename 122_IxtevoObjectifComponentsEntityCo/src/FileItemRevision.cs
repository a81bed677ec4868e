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
    /// Implements the revision type FileItemRevision.
    /// </summary>
    [RevisionedEntityType(typeof(FileItem))]
    public class FileItemRevision : global::NHibernate.Classic.ILifecycle, IRevision
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance. 
        /// <remarks>Required by NHibernate.</remarks>
        /// </summary>
        public FileItemRevision()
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
            // Only NHibernate fills _id, so this stays at its default until the revision has been
            // loaded or saved, and equality and hashing depend on it.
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
            // EntityVersion is the version of the entity this row records, distinct from Version,
            // which belongs to the revision row itself.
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
        /// Returns the value of attribute 'fileItemId'.
        /// </summary>
        public virtual long FileItemId
        {
            get { return _fileItemId; }
        }

        /// <summary>
        /// Returns or sets the value of attribute 'contextRevisionPointId'.
        /// </summary>
        public virtual long ContextRevisionPointId
        {
            // Set in OnLoad to this revision's own point, and overwritten by callers that want
            // related revisions resolved at another point in history; the no-argument role
            // properties read it.
            get;
            set;
        }

        /// <summary>
        /// Returns the original id
        /// of the referenced entity.
        /// </summary>
        public virtual long OriginalId
        {
            // FileItemId is the id of the live file item this revision records, so every revision
            // of one item shares it while Id differs per row.
            get { return FileItemId; }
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
        /// Returns or sets a flag indicating whether this revision represents a deleted revision stub.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }
        /// <summary>
        /// Returns the value of attribute 'fileItemRevisionPointId'.
        /// </summary>
        public virtual long FileItemRevisionPointId
        {
            get { return _fileItemRevisionPointId; }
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
            // Revision lookups are keyed on this point; OnLoad copies it into
            // ContextRevisionPointId so navigation starts at the moment this revision was
            // recorded.
            get { return FileItemRevisionPointId; }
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
                // The element is resolved as it stood at ContextRevisionPointId, not at this
                // revision's own point, so the result shifts whenever a caller changes that
                // property.
                return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _element, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns the value of role 'sourceFile'.
        /// </summary>
        public virtual SourceFileRevision SourceFile
        {
            get
            {
                // Each read runs a fresh query through _session; a revision built without being
                // loaded by NHibernate has no session to query with.
                return RevisionQueryService.GetInverseRelationshipRevision<SourceFileRevision>(_session, "IElementRevision", "SourceFileRevision", "SourceFileId", "SourceFileRevisionPointId", _sourceFile, ContextRevisionPointId);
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
            FileItemRevision other = obj as FileItemRevision;
            if (other == null) return false;
            // Two instances are equal when their database ids match; unsaved revisions all hold
            // the default id and so compare equal to each other.
            return Id == other.Id;
        }
        /// <summary>
        /// Equality operator for FileItemRevision.
        /// </summary>
        public static bool operator ==(FileItemRevision item1, FileItemRevision item2)
        {
            // The casts to object make the null tests compare references instead of calling this
            // operator again, which would recurse without end.
            if ((object)item1 != null) return item1.Equals(item2);
            return (object)item2 == null;
        }
        /// <summary>
        /// Inequality operator for FileItemRevision.
        /// </summary>
        public static bool operator !=(FileItemRevision item1, FileItemRevision item2)
        {
            return !(item1 == item2);
        }
        /// <summary>
        /// Returns a hash code for the instance. Used for bucket lookups by HashSet and NHibernate.
        /// <seealso cref="Equals">Equals</seealso>
        /// </summary>
        public override int GetHashCode()
        {
            // The type name prefix keeps hashes of different revision types with the same id
            // apart; the hash must follow Id, just as Equals does.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.FileItemRevision|" + Id).GetHashCode();
        }

        #endregion

        #region Lifecycle event handlers (NHibernate)

        /// <summary>
        /// Called when the persistent object is loaded.
        /// </summary>
        void global::NHibernate.Classic.ILifecycle.OnLoad(global::NHibernate.ISession s, object id)
        {
            // The session is kept only so the role properties can query related revisions later;
            // it is replaced when the object is loaded through a different session.
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // This runs after NHibernate has filled the fields, so the point copied here is the
            // stored one.
            ContextRevisionPointId = _fileItemRevisionPointId;
        }
        /// <summary>
        /// Called when the persistent object is about to be saved.
        /// </summary>
        global::NHibernate.Classic.LifecycleVeto global::NHibernate.Classic.ILifecycle.OnSave(global::NHibernate.ISession s)
        {
            RiaSession riaSession;

            // Saving is allowed only inside a RiaSession whose mode carries EnableSave; a plain
            // NHibernate session with no RiaSession is always vetoed.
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
                // Each operation is checked against its own flag, so a mode that enables saving
                // still vetoes updates unless EnableUpdate is also set.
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
                // Deletion follows the same rule, using the EnableDelete flag.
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
            // Same lookup as the Element property, but at a point chosen by the caller, leaving
            // ContextRevisionPointId unchanged.
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _element, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the value of role 'sourceFile'.
        /// </summary>
        public virtual SourceFileRevision GetSourceFile(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<SourceFileRevision>(_session, "IElementRevision", "SourceFileRevision", "SourceFileId", "SourceFileRevisionPointId", _sourceFile, contextRevisionPointId);
        }
        /// <summary>
        /// Returns the reference to entity 'Element'.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "element")]
        public virtual long? GetElementId()
        {
            // _element is a non-nullable long, so this never returns null, despite the nullable
            // return type.
            return _element;
        }

        /// <summary>
        /// Returns the reference to entity 'SourceFile'.
        /// </summary>
        public virtual long? GetSourceFileId()
        {
            return _sourceFile;
        }
        /// <summary>
        /// Returns the value of role 'element'.
        /// </summary>
        public virtual IElementRevision GetElement(IEntityRevisionCache entityRevisionCache)
        {
            // The cache is passed through to the query service; the point used is still
            // ContextRevisionPointId.
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _element, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns the value of role 'sourceFile'.
        /// </summary>
        public virtual SourceFileRevision GetSourceFile(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<SourceFileRevision>(_session, "IElementRevision", "SourceFileRevision", "SourceFileId", "SourceFileRevisionPointId", _sourceFile, ContextRevisionPointId, entityRevisionCache);
        }
        #endregion

        #region Non-Navigable Properties

        /// <summary>
        /// These suppressions document why the reference field below is protected rather than
        /// private.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Protected fields are visible to auto-generated clients.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Protected visibility is required by design.")]
        
        protected long _element;

        #endregion

        #region  Navigable Properties

        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Protected fields are visible to auto-generated clients.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Protected visibility is required by design.")]
        
        protected long _sourceFile;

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
        /// Attribute 'fileItemId'
        /// </summary>
        private long _fileItemId;

        /// <summary>
        /// Flag indicating whether this revision represents a deleted revision stub.
        /// </summary>
        private bool _deletedRevisionStub;
        
        /// <summary>
        /// Attribute 'cuid'
        /// </summary>
        private System.Guid _cuid;

        /// <summary>
        /// Attribute 'uuid'
        /// </summary>
        private System.Guid _uuid;

        /// <summary>
        /// Attribute 'position'
        /// </summary>
        private long _position;

        /// <summary>
        /// Attribute 'ouid'
        /// </summary>
        private System.Guid _ouid;

        /// <summary>
        /// Attribute 'stub'
        /// </summary>
        private bool _stub;

        /// <summary>
        /// Attribute 'fileItemRevisionPointId'
        /// </summary>
        private long _fileItemRevisionPointId;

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
