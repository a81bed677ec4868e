/*
 * Represents one stored revision of a CustomizedViewAttribute as a read-only object: its fields
 * carry the revision bookkeeping (ids, versions, revision kind, revision point) and the
 * attribute's own values, and getters expose them. When the session loads an instance, OnLoad
 * keeps that session and sets ContextRevisionPointId to the row's own revision point. The
 * relationship members then call RevisionQueryService with that session and point to resolve the
 * related property type, view type path and view type revisions. Saving, updating and deleting are
 * vetoed unless the session's RiaSession mode grants the matching permission flag.
 */
using System;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Ties this revision class to the CustomizedViewAttribute entity type through
    /// RevisionedEntityType.
    /// </summary>
    [RevisionedEntityType(typeof(CustomizedViewAttribute))]
    public class CustomizedViewAttributeRevision : ILifecycle, IRevision
    {
        #region Private variables

        /// <summary>
        /// _id is the revision row's own key, and Equals and GetHashCode compare only this value.
        /// </summary>
        private long _id = default(long);
        private long _version = default(long);
        private long _entityVersion = default(long);
        private EntityRevisionKind _revisionKind = default(EntityRevisionKind);
        private Guid _cuid = default(Guid);
        private bool _deletedRevisionStub = default(bool);
        /// <summary>
        /// _customizedViewAttributeId is the id of the entity this revision belongs to, and
        /// OriginalId returns it.
        /// </summary>
        private long _customizedViewAttributeId = default(long);
        private Guid _uuid = default(Guid);
        private Guid _ouid = default(Guid);
        private bool _stub = default(bool);
        /// <summary>
        /// OnLoad copies this value into ContextRevisionPointId, so navigation defaults to this
        /// revision's own point.
        /// </summary>
        private long _customizedViewAttributeRevisionPointId = default(long);
        private string _displayName = default(string);
        private Guid? _attributeUuid = default(Guid?);
        private Guid _customizedAttributeUuid = default(Guid);
        private ViewAttributeKind _attributeKind = default(ViewAttributeKind);
        /// <summary>
        /// These three hold raw foreign ids of related rows: the navigation members pass them to
        /// RevisionQueryService, and the Get...Id methods return them unchanged. Only
        /// _stereoTypePropertyType and _customizedViewTypePath are nullable.
        /// </summary>
        protected long? _stereoTypePropertyType = default(long?);
        protected long? _customizedViewTypePath = default(long?);
        protected long _customizedViewType = default(long);
        /// <summary>
        /// _session is assigned only in OnLoad, and every relationship lookup passes it to
        /// RevisionQueryService, so those lookups rely on OnLoad having run first.
        /// </summary>
        protected ISession _session;
        #endregion

        #region  Public properties

        /// <summary>
        /// Holds the value of the 'Id' provided by the data store.
        /// </summary>
        public virtual long Id
        {
            get { return _id; }
        }

        public CustomizedViewAttributeRevision() { }

        #region Methods and properties from IRevision

        public virtual long Version
        {
            get { return _version; }
        }

        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        public virtual EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        /// <summary>
        /// Holds the value of the context revision point.
        /// </summary>
        public virtual long ContextRevisionPointId { get; set; }

        /// <summary>
        /// Holds the value of the 'CustomizedViewAttributeId' from the corresponding entity.
        /// </summary>
        public virtual long OriginalId
        {
            // Returns the entity id rather than _id, so OriginalId names the entity while Id names
            // this particular revision row.
            get { return CustomizedViewAttributeId; }
        }

        /// <summary>
        /// Getter and setter for the DeletedRevisionStub.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            // Besides ContextRevisionPointId, this is the only value here with a public setter.
            set { _deletedRevisionStub = value; }
        }

        #endregion

        #region Methods and properties from IOriginalRevision

        public virtual Guid Uuid
        {
            get { return _uuid; }
        }

        public virtual long CustomizedViewAttributeId
        {
            get { return _customizedViewAttributeId; }
        }

        public virtual Guid Cuid
        {
            get { return _cuid; }
        }

        public virtual bool Stub
        {
            get { return _stub; }
        }

        public virtual Guid Ouid
        {
            get { return _ouid; }
        }

        #endregion

        #region Methods and properties from IPersistentRevisionRevision

        /// <summary>
        /// Holds the value of the 'RevisionPointId' from the corresponding entity.
        /// In most cases it also corresponds to the database ID of the CustomizedViewAttribute (if not versioned), or all its properties. 
        /// </summary>
        public virtual long CustomizedViewAttributeRevisionPointId
        {
            get { return _customizedViewAttributeRevisionPointId; }
        }

        /// <summary>
        /// Holds the value of the 'RevisionPointId' from the corresponding entity.
        /// In most cases it also corresponds to the database ID of the CustomizedViewAttribute (if not versioned), or all its properties. 
        /// </summary>
        public virtual long RevisionPointId
        {
            // Forwards to the entity-specific revision point so that IRevision callers get the
            // same value.
            get { return CustomizedViewAttributeRevisionPointId; }
        }

        #endregion

        public virtual string DisplayName
        {
            get { return _displayName; }
        }

        public virtual Guid? AttributeUuid
        {
            get { return _attributeUuid; }
        }

        public virtual Guid CustomizedAttributeUuid
        {
            get { return _customizedAttributeUuid; }
        }

        public virtual ViewAttributeKind AttributeKind
        {
            get { return _attributeKind; }
        }

        public virtual IPropertyTypeRevision StereoTypePropertyType
        {
            // Resolves the related property type revision as seen from ContextRevisionPointId. The
            // string arguments name the revision type, the entity id column and the revision point
            // column, and _stereoTypePropertyType supplies the id to look up.
            get { return RevisionQueryService.GetInverseRelationshipRevision<IPropertyTypeRevision>(_session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", _stereoTypePropertyType, ContextRevisionPointId); }
        }

        public virtual CustomizedViewTypePathRevision CustomizedViewTypePath
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypePathRevision>(_session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewTypePathRevisionPointId", _customizedViewTypePath, ContextRevisionPointId); }
        }

        public virtual CustomizedViewTypeRevision CustomizedViewType
        {
            // Unlike the other two lookups, the first type-name argument here is IElementRevision
            // rather than the concrete revision type.
            get { return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypeRevision>(_session, "IElementRevision", "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", _customizedViewType, ContextRevisionPointId); }
        }

        public override bool Equals(object obj)
        {
            // The as-cast also accepts subclasses, and null or any non-matching type yields false.
            var that = obj as CustomizedViewAttributeRevision;
            if (that == null) return false;

            // Identity is the store key alone: two instances with Id 7 are equal even if other
            // fields differ, and two unsaved instances with the default Id 0 are equal as well.
            return this.Id == that.Id;
        }

        public static bool operator ==(CustomizedViewAttributeRevision item1, CustomizedViewAttributeRevision item2)
        {
            // Casting to object avoids calling this operator recursively; when item1 is null, the
            // result is true only if item2 is also null.
            if ((object)item1 != null)
                return item1.Equals(item2);
            else
                return (object)item2 == null;
        }

        public static bool operator !=(CustomizedViewAttributeRevision item1, CustomizedViewAttributeRevision item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // Hashing a type-prefixed string of Id keeps the hash consistent with Equals; for
            // example, Id 42 hashes the text ending in '|42'.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CustomizedViewAttributeRevision|" + Id).GetHashCode();
        }

        #region Implementation of ILifecycle

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // Keeps the loading session so that later relationship lookups run against it.
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            // Resets the context to this row's own revision point on every load, overwriting any
            // value set earlier, so navigation members resolve related revisions as of this
            // revision.
            this.ContextRevisionPointId = _customizedViewAttributeRevisionPointId;
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            // TryGetRiaSession must succeed and Mode must contain the AllowRevisionAdd bit. If the
            // bitwise AND is 0, as with a mode holding only AllowRevisionUpdate, the save is
            // vetoed.
            RiaSession riaSession;
            // Only allow saving of revisions if the session has given permission by setting it to AllowRevisionSaveUpdateDelete
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
                return LifecycleVeto.Veto;
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            // Same gate as OnSave, but it tests the AllowRevisionUpdate bit.
            RiaSession riaSession;
            // Only allow updating of revisions if the session has given permission by setting it to AllowRevisionSaveUpdateDelete
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
                return LifecycleVeto.Veto;
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            // Same gate, testing the AllowRevisionDelete bit; a session without a RiaSession is
            // always vetoed.
            RiaSession riaSession;
            // Only allow deleting of revisions if the session has given permission by setting it to AllowRevisionSaveUpdateDelete
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
                return LifecycleVeto.Veto;
            return LifecycleVeto.NoVeto;
        }
        #endregion

        /// <summary>
        /// These overloads take an explicit revision point instead of ContextRevisionPointId, so
        /// callers can view the relation at another point without changing this object's context.
        /// </summary>
        public virtual IPropertyTypeRevision GetStereoTypePropertyType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IPropertyTypeRevision>(_session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", _stereoTypePropertyType, contextRevisionPointId);
        }

        public virtual CustomizedViewTypePathRevision GetCustomizedViewTypePath(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypePathRevision>(_session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewTypePathRevisionPointId", _customizedViewTypePath, contextRevisionPointId);
        }

        public virtual CustomizedViewTypeRevision GetCustomizedViewType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypeRevision>(_session, "IElementRevision", "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", _customizedViewType, contextRevisionPointId);
        }
        /// <summary>
        /// These fields hold further attribute values exposed read-only below, and nothing in this
        /// class assigns them beyond their defaults.
        /// </summary>
        private long _position = default(long);
        private long? _sortIndex = default(long?);
        private SortOrderKind _sortOrder = default(SortOrderKind);
        private DateTimeFormat _dateTimeFormat = default(DateTimeFormat);
        private string _calculatedPropertyFullTypeName = default(string);

        #endregion
        public virtual long Position
        {
            get { return _position; }
        }

        public virtual long? SortIndex
        {
            get { return _sortIndex; }
        }

        public virtual SortOrderKind SortOrder
        {
            get { return _sortOrder; }
        }

        public virtual DateTimeFormat DateTimeFormat
        {
            get { return _dateTimeFormat; }
        }

        public virtual string CalculatedPropertyFullTypeName
        {
            get { return _calculatedPropertyFullTypeName; }
        }

        /// <summary>
        /// These return the stored foreign ids directly, without a query or a session, so they work
        /// even before OnLoad has set _session.
        /// </summary>
        public virtual long? GetStereoTypePropertyTypeId()
        {
            return _stereoTypePropertyType;
        }

        public virtual long? GetCustomizedViewTypePathId()
        {
            return _customizedViewTypePath;
        }

        public virtual long? GetCustomizedViewTypeId()
        {
            // _customizedViewType is a non-nullable long here, so this result is never null.
            return _customizedViewType;
        }

        /// <summary>
        /// These overloads keep ContextRevisionPointId but also pass the caller's
        /// IEntityRevisionCache through to RevisionQueryService.
        /// </summary>
        public virtual IPropertyTypeRevision GetStereoTypePropertyType(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IPropertyTypeRevision>(_session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", _stereoTypePropertyType, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual CustomizedViewTypePathRevision GetCustomizedViewTypePath(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypePathRevision>(_session, "CustomizedViewTypePathRevision", "CustomizedViewTypePathRevision", "CustomizedViewTypePathId", "CustomizedViewTypePathRevisionPointId", _customizedViewTypePath, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual CustomizedViewTypeRevision GetCustomizedViewType(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<CustomizedViewTypeRevision>(_session, "IElementRevision", "CustomizedViewTypeRevision", "CustomizedViewTypeId", "CustomizedViewTypeRevisionPointId", _customizedViewType, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// _isHidden is only read through IsHidden; nothing in this class sets it.
        /// </summary>
        private bool _isHidden = default(bool);

        public virtual bool IsHidden
        {
            get { return _isHidden; }
        }
    }
}
