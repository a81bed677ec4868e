/*
 * Models one revision of a property type as a read-only snapshot, and uses NHibernate lifecycle
 * hooks to gate saving, updating and deleting on the session's RiaSession mode flags. OnLoad
 * captures the session and sets `ContextRevisionPointId` to this revision's own point. Every
 * relationship property after that resolves at that point unless a caller assigns another point.
 * Related revisions come from two routes. Child collections are built with inline HQL that picks
 * the newest revision per child id at or before a point. Single links are delegated to
 * RevisionQueryService, either by a key stored here or by this type's own id. Equality and hashing
 * depend only on Id.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections.ObjectModel;
    using NHibernate.Classic;
    using NHibernate;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

    /// <summary>
    /// The RevisionedEntityType attribute pairs this revision class with IPropertyType. ILifecycle
    /// lets the session call OnLoad, OnSave, OnUpdate and OnDelete on instances.
    /// </summary>
    [RevisionedEntityType(typeof(IPropertyType))]
    public class IPropertyTypeRevision : ILifecycle, IRevision
    {
        private long _id;
        private long _version;
        /// <summary>
        /// `_entityVersion` is held separately from `_version`. Both are only exposed through
        /// getters.
        /// </summary>
        private long _entityVersion;
        private EntityRevisionKind _revisionKind;
        private bool _deletedRevisionStub;
        private long _iPropertyTypeId;
        private Guid _cuid;
        private Guid _uuid;
        private string _entityTypeName;
        private string _name;
        private long _iPropertyTypeRevisionPointId;
        private Guid _ouid;
        private bool _stub;
        private PropertyTypeType _type;
        private bool _isHidden;
        private bool _isBuildIn;
        private PropertyTypeCardinality _cardinality;
        private ByteArrayFormat _byteArrayFormat;
        private LargeTextFormat _largeTextFormat;
        /// <summary>
        /// `_parent` is a plain long rather than a nullable one. As a result, GetParentId never
        /// returns null, and Parent always has a key to pass to its lookup.
        /// </summary>
        protected long _parent;
        /// <summary>
        /// OnLoad sets the session that every query and lookup below depends on. Reading a
        /// relationship before OnLoad has set `_session` passes an unset session along.
        /// </summary>
        protected ISession _session;
        protected long? _acceptedStereoType;
        /// <summary>
        /// This and the other nullable keys below (`_acceptedStereoType`, `_contextProject`,
        /// `_contextOrganization`) are stored references to other entities. Each has a matching
        /// relationship property, a `Get*(long)` method, a cache overload and a `Get*Id` accessor.
        /// </summary>
        protected long? _propertyType;
        protected long? _contextProject;
        protected long? _contextOrganization;
        private string _formulaConfiguration;
        private string _description;

        public virtual long Id
        {
            get
            {
                return _id;
            }
        }

        public virtual long Version
        {
            get
            {
                return _version;
            }
        }

        public virtual long EntityVersion
        {
            get
            {
                return _entityVersion;
            }
        }

        public virtual EntityRevisionKind RevisionKind
        {
            get
            {
                return _revisionKind;
            }
        }

        /// <summary>
        /// This is the only writable state besides DeletedRevisionStub. OnLoad initialises it, and
        /// any caller may move it to read relationships as of another point. ProfilePropertyType,
        /// DefaultValue, Parent and the other link properties read it; Properties does not.
        /// </summary>
        public virtual long ContextRevisionPointId
        {
            get;
            set;
        }

        /// <summary>
        /// Both OriginalId and RevisionPointId (below) forward to the type-specific fields, so
        /// callers that only see IRevision can reach the entity id and the revision point.
        /// </summary>
        public virtual long OriginalId
        {
            get
            {
                return IPropertyTypeId;
            }
        }

        /// <summary>
        /// This is the only mutable flag with a public setter. Nothing shown in this class reads
        /// it.
        /// </summary>
        public virtual bool DeletedRevisionStub
        {
            get
            {
                return _deletedRevisionStub;
            }
            set
            {
                _deletedRevisionStub = value;
            }
        }

        public virtual long IPropertyTypeId
        {
            get
            {
                return _iPropertyTypeId;
            }
        }

        public virtual Guid Cuid
        {
            get
            {
                return _cuid;
            }
        }

        public virtual string EntityTypeName
        {
            get
            {
                return _entityTypeName;
            }
        }

        public virtual Guid Uuid
        {
            get
            {
                return _uuid;
            }
        }

        public virtual Guid Ouid
        {
            get
            {
                return _ouid;
            }
        }

        public virtual bool Stub
        {
            get
            {
                return _stub;
            }
        }

        public virtual long IPropertyTypeRevisionPointId
        {
            get
            {
                return _iPropertyTypeRevisionPointId;
            }
        }

        public virtual string Name
        {
            get
            {
                return _name;
            }
        }

        public virtual PropertyTypeType Type
        {
            get
            {
                return _type;
            }
        }

        public virtual bool IsHidden
        {
            get
            {
                return _isHidden;
            }
        }

        public virtual long RevisionPointId
        {
            get
            {
                return IPropertyTypeRevisionPointId;
            }
        }

        public virtual bool IsBuildIn
        {
            get
            {
                return _isBuildIn;
            }
        }

        public virtual PropertyTypeCardinality Cardinality
        {
            get
            {
                return _cardinality;
            }
        }

        public virtual ByteArrayFormat ByteArrayFormat
        {
            get
            {
                return _byteArrayFormat;
            }
        }

        public virtual LargeTextFormat LargeTextFormat
        {
            get
            {
                return _largeTextFormat;
            }
        }

        protected internal virtual ReadOnlyCollection<IPropertyRevision> Properties
        {
            get
            {
                // The query keeps, for each IPropertyId, the revision with the highest point at or
                // below this revision's own point among those whose PropertyType equals this key.
                // For example, suppose property 7 has matching revisions at 10 and 20 and one at
                // 35, and this revision's point is 30. Then the revision at 20 is returned. The
                // string is only built up with line breaks for readability.
                string queryString = @"from IPropertyRevision as rev " + Environment.NewLine;
                queryString = queryString + @"where rev.IPropertyRevisionPointId in (" + Environment.NewLine;
                queryString = queryString + @"   select MAX(sub.IPropertyRevisionPointId)" + Environment.NewLine;
                queryString = queryString + @"   from IPropertyRevision as sub" + Environment.NewLine;
                queryString = queryString + @"   where sub.PropertyType = :keyAttribute and" + Environment.NewLine;
                queryString = queryString + @"         sub.IPropertyRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                queryString = queryString + @"         sub.IPropertyId = rev.IPropertyId" + Environment.NewLine;
                queryString = queryString + @"   group by sub.IPropertyId)";

                // Deleted stubs are filtered out, as in ProfilePropertyType.
                return new ReadOnlyCollection<IPropertyRevision>(_session.CreateQuery(queryString).SetParameter("keyAttribute", _iPropertyTypeId).SetParameter("revisionAttribute", _iPropertyTypeRevisionPointId).List<IPropertyRevision>().Where(q => q.RevisionKind != EntityRevisionKind.Delete).ToList());
            }
        }

        public virtual IPropertyRevision DefaultValue
        {
            get
            {
                // This is an owner-side lookup. It passes this type's own `_iPropertyTypeId` and
                // the property name "PropertyTypeWhereIAmDefault" on the property revision, rather
                // than a key stored on this object.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "PropertyTypeWhereIAmDefault", "IPropertyRevisionPointId", _iPropertyTypeId, ContextRevisionPointId);
            }
        }

        public virtual IStereoTypeRevision Parent
        {
            get
            {
                // This is an inverse lookup. It uses the stored `_parent` key at the current
                // context point.
                return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _parent, ContextRevisionPointId);
            }
        }

        #region System.Object Equals and GetHashCode
        /// <summary>
        /// Overrides for object
        /// </summary>
        /// <param name="obj">obj to compare</param>
        /// <returns>Whether or not the equality objects are the same</returns>
        public override bool Equals(object obj)
        {
            // Because `as` is used, an object of any other type, or null, compares unequal. Only
            // Id is compared, so two instances with the same Id are equal even when their other
            // fields differ.
            var compareTo = obj as IPropertyTypeRevision;

            if (ReferenceEquals(compareTo, null))
            {
                return false;
            }
            return Id == compareTo.Id;
        }

        public static bool operator ==(IPropertyTypeRevision item1, IPropertyTypeRevision item2)
        {
            // A null left operand cannot call Equals, so it is handled here: two nulls are equal,
            // and null against an instance is not. The non-null case defers to Equals, which
            // returns false for a null right operand.
            if (ReferenceEquals(item1, null))
            {
                return ReferenceEquals(item2, null);
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(IPropertyTypeRevision item1, IPropertyTypeRevision item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            // The hash is built from a constant prefix and Id, so equal Ids give equal hash codes,
            // as Equals requires. Changing Equals to compare anything beyond Id would require
            // changing this too.
            return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.IPropertyTypeRevision|" + Id.ToString()).GetHashCode();
        }
        #endregion

        #region ILifecycle
        /// <summary>
        /// Called when loaded by <see cref="ISession"/>.
        /// </summary>
        /// <param name="s">The session</param>
        void ILifecycle.OnLoad(ISession s, object id)
        {
            // The session is stored here and used by every query in this class.
            if (_session != s)
            {
                _session = s;
            }

            // Starting the context at the revision's own point makes relationships read straight
            // after loading resolve as of when this revision was written. For example, a revision
            // at point 42 reads its Parent, DefaultValue and similar links as of 42.
            ContextRevisionPointId = _iPropertyTypeRevisionPointId;
        }

        /// <remarks>
        /// NHibernate's validation code checks to see if an object can be saved before it is actually saved,
        /// so if an exception is thrown here the object will be stored in the session, and will not be stored
        /// when the session is flushed.
        /// </remarks>
        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            // The save is allowed only when the session yields a RiaSession and its Mode has the
            // AllowRevisionAdd bit set. The bitwise AND keeps other mode bits from mattering. If
            // no RiaSession is found, the save is vetoed.
            if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
                return LifecycleVeto.NoVeto;
            else
                return LifecycleVeto.Veto;
        }

        /// <remarks>
        /// NHibernate's validation code checks to see if an object can be updated before it is actually saved,
        /// so if an exception is thrown here the object will be stored in the session, and will not be updated
        /// by a call to Flush.
        /// </remarks>
        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            // Same gate as OnSave, but on the AllowRevisionUpdate bit. A mode that allows adding
            // but not updating still vetoes here.
            if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
                return LifecycleVeto.NoVeto;
            else
                return LifecycleVeto.Veto;
        }

        /// <remarks>
        /// NHibernate's validation code checks to see if an object can be deleted before it is actually saved,
        /// so if an exception is thrown here the object will be stored in the session, and will not be deleted
        /// by a call to Flush.
        /// </remarks>
        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            // Same gate, on the AllowRevisionDelete bit. A session without a RiaSession vetoes
            // every save, update and delete.
            if (s.TryGetRiaSession(out riaSession) && (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
                return LifecycleVeto.NoVeto;
            else
                return LifecycleVeto.Veto;
        }
        #endregion

        protected internal virtual ReadOnlyCollection<ProfilePropertyTypeRevision> ProfilePropertyType
        {
            get
            {
                // The first part matches Properties: the newest revision per ProfilePropertyTypeId
                // at or before the point among those pointing at this type. The second part then
                // requires that no later revision of that id exists up to the point, whatever
                // PropertyType it has.
                string queryString = @"from ProfilePropertyTypeRevision as rev " + Environment.NewLine;
                queryString = queryString + @"where rev.ProfilePropertyTypeRevisionPointId in" + Environment.NewLine;
                queryString = queryString + @"    (" + Environment.NewLine;
                queryString = queryString + @"       select MAX(sub.ProfilePropertyTypeRevisionPointId)" + Environment.NewLine;
                queryString = queryString + @"       from ProfilePropertyTypeRevision as sub" + Environment.NewLine;
                queryString = queryString + @"       where sub.PropertyType = :keyAttribute and" + Environment.NewLine;
                queryString = queryString + @"             sub.ProfilePropertyTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                queryString = queryString + @"             sub.ProfilePropertyTypeId = rev.ProfilePropertyTypeId" + Environment.NewLine;
                queryString = queryString + @"       group by sub.ProfilePropertyTypeId" + Environment.NewLine;
                queryString = queryString + @"    ) and" + Environment.NewLine;
                // This count drops entries that have since moved to another type. For example,
                // suppose id 5 has a revision at 10 pointing here and one at 20 pointing
                // elsewhere, with a point of 30. The max matching revision is 10, but the count
                // finds the revision at 20, so id 5 is excluded. The Properties query has no such
                // check and would return the revision at 10.
                queryString = queryString + @"    (" + Environment.NewLine;
                queryString = queryString + @"       select count(*)" + Environment.NewLine;
                queryString = queryString + @"       from ProfilePropertyTypeRevision as futureRev" + Environment.NewLine;
                queryString = queryString + @"       where futureRev.ProfilePropertyTypeRevisionPointId > rev.ProfilePropertyTypeRevisionPointId and" + Environment.NewLine;
                queryString = queryString + @"             futureRev.ProfilePropertyTypeRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                queryString = queryString + @"             futureRev.ProfilePropertyTypeId = rev.ProfilePropertyTypeId" + Environment.NewLine;
                queryString = queryString + @"    ) = 0";

                // Unlike Properties, the point is bound from `ContextRevisionPointId`, so
                // reassigning it changes the result. Both values are bound as named parameters
                // rather than concatenated into the HQL.
                IQuery query = _session.CreateQuery(queryString).SetParameter("keyAttribute", _iPropertyTypeId).SetParameter("revisionAttribute", this.ContextRevisionPointId);

                IList<ProfilePropertyTypeRevision> revisions = query.List<ProfilePropertyTypeRevision>();

                IList<ProfilePropertyTypeRevision> result = new List<ProfilePropertyTypeRevision>();
                // Delete revisions are removed, and each survivor is stamped with this revision's
                // context point so it carries the same point as its parent.
                foreach (ProfilePropertyTypeRevision revision in revisions.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    result.Add(revision);
                }
                return new ReadOnlyCollection<ProfilePropertyTypeRevision>(result);
            }
        }

        #region Explicit methods
        /// <summary>
        /// Gets the DefaultValue from the database for a given entity revision point
        /// </summary>
        /// <param name="contextRevisionPointId"></param>
        /// <returns></returns>
        public virtual IPropertyRevision GetDefaultValue(long contextRevisionPointId)
        {
            // This matches DefaultValue, but resolves at the caller's point and leaves
            // `ContextRevisionPointId` unchanged.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "PropertyTypeWhereIAmDefault", "IPropertyRevisionPointId", _iPropertyTypeId, contextRevisionPointId);
        }

        /// <summary>
        /// Gets the Parent from the database for a given entity revision point
        /// </summary>
        /// <param name="contextRevisionPointId"></param>
        /// <returns></returns>
        public virtual IStereoTypeRevision GetParent(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _parent, contextRevisionPointId);
        }
        #endregion Explicit methods

        public virtual IPropertyTypeRevision InversePropertyType
        {
            get
            {
                // This is an owner-side lookup: it searches property type revisions whose
                // "PropertyType" refers to this type's own id. The PropertyType property below
                // goes the other way, following the stored `_propertyType` key.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IPropertyTypeRevision>(_session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId", "PropertyType", "IPropertyTypeRevisionPointId", _iPropertyTypeId, ContextRevisionPointId);
            }
        }

        #region Explicit methods
        public virtual IPropertyTypeRevision GetInversePropertyType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IPropertyTypeRevision>(_session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId", "PropertyType", "IPropertyTypeRevisionPointId", _iPropertyTypeId, contextRevisionPointId);
        }
        #endregion Explicit methods
        public virtual IStereoTypeRevision AcceptedStereoType
        {
            get
            {
                // The stored `_acceptedStereoType` key may be null. How a null key is resolved is
                // left to RevisionQueryService.
                return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _acceptedStereoType, ContextRevisionPointId);
            }
        }

        #region Explicit methods
        public virtual IStereoTypeRevision GetAcceptedStereoType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _acceptedStereoType, contextRevisionPointId);
        }
        #endregion Explicit methods
        public virtual IPropertyTypeRevision PropertyType
        {
            get
            {
                // This follows this revision's own `_propertyType` key to another property type
                // revision at the current context point.
                return RevisionQueryService.GetInverseRelationshipRevision<IPropertyTypeRevision>(_session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", _propertyType, ContextRevisionPointId);
            }
        }

        #region Explicit methods
        public virtual IPropertyTypeRevision GetPropertyType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IPropertyTypeRevision>(_session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", _propertyType, contextRevisionPointId);
        }
        #endregion Explicit methods
        public virtual ProjectRevision ContextProject
        {
            get
            {
                // The first argument here is "IElementRevision", and the same pattern appears in
                // ContextOrganization below.
                return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _contextProject, ContextRevisionPointId);
            }
        }

        #region Explicit methods
        public virtual ProjectRevision GetContextProject(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _contextProject, contextRevisionPointId);
        }
        #endregion Explicit methods
        public virtual OrganizationRevision ContextOrganization
        {
            get
            {
                return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _contextOrganization, ContextRevisionPointId);
            }
        }

        #region Explicit methods
        public virtual OrganizationRevision GetContextOrganization(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _contextOrganization, contextRevisionPointId);
        }
        #endregion Explicit methods

        /// <summary>
        /// The attribute marks FormulaConfiguration as XML large text, and Description below as
        /// Undefined large text.
        /// </summary>
        [LargeTextFormatAttribute("XML")]
        public virtual string FormulaConfiguration
        {
            get
            {
                return _formulaConfiguration;
            }
        }

        [LargeTextFormatAttribute("Undefined")]
        public virtual string Description
        {
            get
            {
                return _description;
            }
        }

        /// <summary>
        /// Gets the AcceptedStereoType key from the database for a given entity revision point
        /// </summary>
        /// <returns></returns>
        public virtual long? GetAcceptedStereoTypeId()
        {
            // The `Get*Id` methods return stored keys without querying, so they are a cheap way to
            // test whether a link exists before paying for the lookup.
            return _acceptedStereoType;
        }

        /// <summary>
        /// Gets the PropertyType key from the database for a given entity revision point
        /// </summary>
        /// <returns></returns>
        public virtual long? GetPropertyTypeId()
        {
            return _propertyType;
        }

        /// <summary>
        /// Gets the ContextProject key from the database for a given entity revision point
        /// </summary>
        /// <returns></returns>
        public virtual long? GetContextProjectId()
        {
            return _contextProject;
        }

        /// <summary>
        /// Gets the ContextOrganization key from the database for a given entity revision point
        /// </summary>
        /// <returns></returns>
        public virtual long? GetContextOrganizationId()
        {
            return _contextOrganization;
        }

        /// <summary>
        /// Gets the Parent key from the database for a given entity revision point
        /// </summary>
        /// <returns></returns>
        public virtual long? GetParentId()
        {
            // The non-nullable `_parent` is converted to long? implicitly, so this value is never
            // null.
            return _parent;
        }

        #region Implicit methods with Cache
        /// <summary>
        /// Gets the InversePropertyType from the database for a given entity revision point
        /// </summary>
        /// <param name="entityRevisionCache"></param>
        /// <returns></returns>
        public virtual IPropertyTypeRevision GetInversePropertyType(IEntityRevisionCache entityRevisionCache)
        {
            // Each cache overload keeps `ContextRevisionPointId` as the point and adds the cache
            // argument. They differ from the plain properties only in passing that cache through.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IPropertyTypeRevision>(_session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId", "PropertyType", "IPropertyTypeRevisionPointId", _iPropertyTypeId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets the AcceptedStereoType from the database for a given entity revision point
        /// </summary>
        /// <param name="entityRevisionCache"></param>
        /// <returns></returns>
        public virtual IStereoTypeRevision GetAcceptedStereoType(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _acceptedStereoType, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets the PropertyType from the database for a given entity revision point
        /// </summary>
        /// <param name="entityRevisionCache"></param>
        /// <returns></returns>
        public virtual IPropertyTypeRevision GetPropertyType(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IPropertyTypeRevision>(_session, "IPropertyTypeRevision", "IPropertyTypeRevision", "IPropertyTypeId", "IPropertyTypeRevisionPointId", _propertyType, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets the ContextProject from the database for a given entity revision point
        /// </summary>
        /// <param name="entityRevisionCache"></param>
        /// <returns></returns>
        public virtual ProjectRevision GetContextProject(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _contextProject, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets the ContextOrganization from the database for a given entity revision point
        /// </summary>
        /// <param name="entityRevisionCache"></param>
        /// <returns></returns>
        public virtual OrganizationRevision GetContextOrganization(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _contextOrganization, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets the DefaultValue from the database for a given entity revision point
        /// </summary>
        /// <param name="entityRevisionCache"></param>
        /// <returns></returns>
        public virtual IPropertyRevision GetDefaultValue(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IPropertyRevision>(_session, "IPropertyRevision", "IPropertyRevision", "IPropertyId", "PropertyTypeWhereIAmDefault", "IPropertyRevisionPointId", _iPropertyTypeId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Gets the Parent from the database for a given entity revision point
        /// </summary>
        /// <param name="entityRevisionCache"></param>
        /// <returns></returns>
        public virtual IStereoTypeRevision GetParent(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _parent, ContextRevisionPointId, entityRevisionCache);
        }
        #endregion Implicit methods with Cache
    }
}
