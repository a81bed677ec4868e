using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// ViewDaten Schlüssel
    /// </summary>
    [DataContract(Namespace = "http://framework.example/RiaFramework/RiaViewData")]
    [KnownType(typeof(RevisionEntityId))]
    public class EntityId
    {
        #region ctor

        public EntityId(string entityTypeId, string id) :
            this(entityTypeId, id, 0)
        {
        }

        public EntityId(string entityTypeId, string id, long version) :
            this(entityTypeId, entityTypeId, id, version, null)
        {
        }

        public EntityId(string entityTypeId, string id, long version, string stereoTypeId) :
            this(entityTypeId, entityTypeId, id, version, stereoTypeId)
        {
        }

        public EntityId(string entityTypeId, string entitySuperTypeId, string id) :
            this(entityTypeId, entitySuperTypeId, id, 0)
        {
        }

        public EntityId(string entityTypeId, string entitySuperTypeId, string id, long version) :
            this(entityTypeId, entitySuperTypeId, id, version, null)
        {
        }

        public EntityId(string entityTypeId, string entitySuperTypeId, string id, long version, string stereoTypeId, string currentStateId) :
            this(entityTypeId, entitySuperTypeId, id, version, stereoTypeId, currentStateId, 0)
        {
        }

        public EntityId(string entityTypeId, string entitySuperTypeId, string id, long version, string stereoTypeId) :
            this(entityTypeId, entitySuperTypeId, id, version, stereoTypeId, String.Empty, 0)
        {
        }

        /// <summary>
        /// Type, super type and id must be non-empty, while stereotype and state may be null or
        /// empty; version and context id are taken as given.
        /// </summary>
        public EntityId(string entityTypeId, string entitySuperTypeId, string id, long version, string stereoTypeId, string currentStateId, long contextId)
        {
            if (String.IsNullOrEmpty(entityTypeId))
            {
                throw new ArgumentNullException("entityTypeId");
            }
            if (String.IsNullOrEmpty(entitySuperTypeId))
            {
                throw new ArgumentNullException("entitySuperTypeId");
            }
            if (String.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id");
            }

            EntityTypeId = entityTypeId;
            EntitySuperTypeId = entitySuperTypeId;
            Id = id;
            Version = version;
            StereoTypeId = stereoTypeId;
            CurrentStateId = currentStateId;
            ContextId = contextId;
        }

        /// <summary>
        /// An id for looking an entity up by type and id alone; the version is not known (0).
        /// </summary>
        public EntityId(Type entityType, string id) :
            this(entityType, id, 0)
        {
        }

        public EntityId(Type entityType, string id, long version) :
            this(entityType, id, version, null)
        {
        }

        /// <summary>
        /// The super type is the topmost base class below object, so a type deriving straight from
        /// object is its own super type. The stereotype stays as passed, while state and context
        /// stay null and 0.
        /// </summary>
        public EntityId(Type entityType, string id, long version, string stereoTypeId)
        {
            if (entityType == null)
            {
                throw new ArgumentNullException("entityType");
            }
            if (String.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id");
            }

            EntityTypeId = entityType.FullName;
            Type baseType = entityType;
            // Walking up stops before object, so for C : B : A : object the super type id is A's
            // full name.
            while (baseType.BaseType != null && baseType.BaseType != typeof(object))
            {
                baseType = baseType.BaseType;
            }
            EntitySuperTypeId = baseType.FullName;
            Id = id;
            Version = version;
            StereoTypeId = stereoTypeId;
        }

        #endregion

        #region properties

        /// <summary>
        /// Fully qualified TypeName der konkreten Entity des ViewData.TypeName enthält auch im Falle generischer Entities die vollqualifizierten TypeParameter-Namen.
        /// </summary>
        [DataMember]
        public string EntityTypeId { get; private set; }

        /// <summary>
        /// Fully qualified TypeName des Vaterelement der konkreten Entity des ViewData.TypeName enthält KEINE TypParametr-Namen.
        /// </summary>
        [DataMember]
        public string EntitySuperTypeId { get; private set; }
 
        /// <summary>
        /// Id der Instanz,  vergeben aus der Datenbank über SequenceGenerator.
        /// </summary>
        [DataMember]
        public string Id { get; private set; }

        /// <summary>
        /// EntityId eines ViewDatas für das nur eine StereoType-Form unterstützt wird.
        /// </summary>
        [DataMember]
        public string StereoTypeId { get; private set; }

        /// <summary>
        /// EntityId des Zustandsautomaten(processId). für ViewDatas deren Kind-Element einen CurrentStateId 
        /// verwaltet unterstützen.
        /// </summary>
        [DataMember]
        public string CurrentStateId { get; private set; }

        /// <summary>
        /// Gets or sets the context identifier to which the referenced entity belongs.
        /// </summary>
        /// <value>
        /// Identifies the context in which the referenced entity is valid.
        /// </value>
        [DataMember]
        public long ContextId { get; set; }

        /// <summary>
        /// Gets or sets the kind of context to which the referenced entity belongs.
        /// </summary>
        /// <value>
        /// The kind of context in which the referenced entity is valid.
        /// </value>
        [DataMember]
        public ContextKind ContextKind { get; set; }

        /// <summary>
        /// Subclasses override this to tell revisions from plain entities; equality and hashing
        /// include it, so a revision never equals a plain id with the same values.
        /// </summary>
        public virtual EntityIdKind EntityIdKind
        {
            get { return EntityIdKind.Entity; }
        }

        /// <summary>
        /// Version der Dateninstanz
        /// </summary>
        [DataMember]
        public long Version { get; private set; }

        /// <summary>
        /// Status "wurde bereits gelöscht" der Dateninstanz
        /// </summary>
        [DataMember]
        public bool DeletedState { get; set; }

        /// <summary>
        /// Zugriffsrecht, das für die identifizierte Entität zu diesem Zeitpunkt verfügbar ist.
        /// </summary>
        /// <value>
        /// Information zur Berechtigung.
        /// Falls die EntityId für einen erzeugten Child-ViewData verwendet wird, gibt der zugriffsberechtigte ElternDataProvider
        /// in diese Eigenschaft die Information zu jeder Enitity in der prepareViewDatas-Methode.
        /// </value>
        [DataMember]
        public AccessKind ElementAccessKind { get; set; }

        /// <summary> The version-independent entity comparer. </summary>
        public static readonly IEqualityComparer<EntityId> VersionIndependentComparer = new EntityVersionIndependentComparer();

        #endregion

        #region inner types

        /// <summary> A comparer that determines whether two entities are the same declared from the same superType. </summary>
        public class EntityVersionIndependentComparer : IEqualityComparer<EntityId>
        {
            /// <summary>	Determines whether the specified object instances are considered equal. </summary>
            ///
            /// <param name="x">	The first object of type EntityId to compare. </param>
            /// <param name="y">	The second object of type EntityId to compare. </param>
            ///
            /// <returns>	true if the specified objects are equal; otherwise, false. </returns>
            public bool Equals(EntityId x, EntityId y)
            {
                // Two nulls count as equal; one null against a non-null never does.
                if (object.ReferenceEquals(x, y))
                {
                    return true;
                }
                if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
                {
                    return false;
                }
                return x.EqualsIgnoreVersion(y);
            }

            /// <summary>	Returns a hash code for the specified object. </summary>
            ///
            /// <param name="obj">	The <see cref="T:System.Object"></see> for which a hash code is to be returned. </param>
            ///
            /// <returns>	A hash code for the specified object. </returns>
            public int GetHashCode(EntityId obj)
            {
                return obj.GetHashCodeIgnoreVersion();
            }
        }

        #endregion

        #region public api

        /// <summary>Determines whether the specified object is equal to the current object.</summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="obj">The object to compare with the current object. </param>
        public override bool Equals(object obj)
        {
            // Equality ignores the concrete type id, stereotype, state, context and access, so ids
            // of different subtypes sharing one super type and id are equal.
            EntityId entityId = obj as EntityId;
            return entityId != null &&
                   entityId.Version == Version &&
                   entityId.Id == Id &&
                   entityId.EntitySuperTypeId == EntitySuperTypeId &&
                   entityId.EntityIdKind == EntityIdKind;
        }

        /// <summary>Compares the identifying, access, stereotype, state and context properties of the current object and the given object<paramref name="obj"/>.</summary>
        /// <param name="obj">The object to compare with the current object. </param>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        public bool CompletelyEquals(object obj)
        {
            EntityId entityId = obj as EntityId;
            return entityId != null &&
                   entityId.Version == Version &&
                   entityId.Id == Id &&
                   entityId.EntitySuperTypeId == EntitySuperTypeId &&
                   entityId.EntityIdKind == EntityIdKind &&
                   entityId.ElementAccessKind == ElementAccessKind &&
                   entityId.StereoTypeId == StereoTypeId &&
                   entityId.CurrentStateId == CurrentStateId &&
                   entityId.ContextId == ContextId;
        }

        /// <summary>Compares the Id of the current object and the given object<paramref name="other"/>, but not the EntityTypeId and the Version.</summary>
        /// <param name="other">The object to compare with the current object. </param>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        public bool EqualsIgnoreVersion(EntityId other)
        {
            return other != null &&
                   other.Id == Id &&
                   other.EntitySuperTypeId == EntitySuperTypeId &&
                   other.EntityIdKind == EntityIdKind;
        }

        /// <summary>Determines whether the specified object is equal to the current object.<br/>
        /// In addition to  <see cref="M:System.Object.Equals(System.Object)">  also the entityTypeId aspect is checked</see>
        /// </summary>
        /// <returns>true if the specified object  is equal to the current object; otherwise, false.</returns>
        /// <param name="other">The object to compare with the current object. </param>
        public bool EqualsIncludingSubtype(EntityId other)
        {
            // Adds the concrete type check on top of Equals, which already rejects null.
            return Equals(other) && other.EntityTypeId == EntityTypeId;
        }

        /// <summary>Serves as a hash function for a particular type. </summary>
        /// <returns>A hash code for the current object.</returns>
        public override int GetHashCode()
        {
            // Must stay consistent with Equals: hash only the fields Equals compares, or
            // dictionary lookups break.
            return EntitySuperTypeId.GetHashCode() ^ Id.GetHashCode() ^ Version.GetHashCode() ^ EntityIdKind.GetHashCode();
        }

        /// <summary>Serves as a hash function for a particular type. In addition to  <see cref="M:GetHashCode()">  the Version property is ignored for property</see>.</summary>
        /// <returns>A hash code for the current object.</returns>
        public virtual int GetHashCodeIgnoreVersion()
        {
            // Leaves out Version so it agrees with EqualsIgnoreVersion; the version-independent
            // comparer depends on this.
            return EntitySuperTypeId.GetHashCode() ^ Id.GetHashCode() ^ EntityIdKind.GetHashCode();
        }

        /// <summary>
        /// Object.Equals handles nulls first, so two null operands are equal and one null never
        /// calls the override.
        /// </summary>
        public static bool operator ==(EntityId first, EntityId second)
        {
            return Object.Equals(first, second);
        }

        public static bool operator !=(EntityId first, EntityId second)
        {
            return !Object.Equals(first, second);
        }

        public override string ToString()
        {
            return String.Format("{{{0},SuperType={1},Id={2},Version={3},Kind={4}, StereotypeId={5}, CurrentStateId={6}, ContextId={7}}}",
                                 EntityTypeId, EntitySuperTypeId, Id, Version, EntityIdKind, StereoTypeId, CurrentStateId, ContextId);
        }

        /// <summary>
        /// Converts an EntityId to its XML representation:
        /// &lt;EntityId
        ///    EntityTypeId="namespace.entity.entity"
        ///    EntitySuperTypeId="namespace.entity"
        ///    Id="entityid"
        ///    EntityIdKind="entityidkind"
        ///    Version="version"
        ///    StereoTypeId="stereotypeid"
        ///    CurrentStateId="currentstateid"
        ///    ContextId="contextid"
        ///    ContextKind="contextkind"
        /// /&gt;
        /// </summary>
        /// <returns>The XML representation for the EntityId.</returns>
        public XElement ToXmlElement()
        {
            return ToXmlElement("EntityId");
        }

        /// <summary>
        /// Converts an EntityId to its XML representation:
        /// &lt;EntityId
        ///    EntityTypeId="namespace.entity.entity"
        ///    EntitySuperTypeId="namespace.entity"
        ///    Id="entityid"
        ///    EntityIdKind="entityidkind"
        ///    Version="version"
        ///    StereoTypeId="stereotypeid"
        ///    CurrentStateId="currentstateid"
        ///    ContextId="contextid"
        ///    ContextKind="contextkind"
        /// /&gt;
        /// </summary>
        /// <param name="name">The name of the XML element to create.</param>
        /// <returns>The XML representation for the EntityId.</returns>
        public virtual XElement ToXmlElement(string name)
        {
            // An empty name is rejected because XElement cannot be created with it.
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            var entityIdElement = new XElement(name);
            entityIdElement.SetAttributeValue("EntityTypeId", EntityTypeId);
            entityIdElement.SetAttributeValue("EntitySuperTypeId", EntitySuperTypeId);
            entityIdElement.SetAttributeValue("Id", Id);
            // Enums are written by name, which is what Enum.TryParse in FromXElement reads back.
            entityIdElement.SetAttributeValue("EntityIdKind", EntityIdKind);
            entityIdElement.SetAttributeValue("Version", Version);
            entityIdElement.SetAttributeValue("StereoTypeId", StereoTypeId);
            entityIdElement.SetAttributeValue("CurrentStateId", CurrentStateId);
            entityIdElement.SetAttributeValue("ContextId", ContextId);
            entityIdElement.SetAttributeValue("ContextKind", ContextKind);
            return entityIdElement;
        }

        /// <summary>
        /// Copies only identity and version; access, stereotype, state and context are dropped. A
        /// revision keeps its revision point, original id and stub flag.
        /// </summary>
        public static EntityId FromEntityId(EntityId entityId)
        {
            var rev = entityId as RevisionEntityId;
            if (rev != null)
            {
               return new RevisionEntityId(rev.EntityTypeId, rev.EntitySuperTypeId, rev.Id, rev.Version, rev.RevisionPointId, rev.OriginalId, rev.IsDeletedRevisionStub);
            }
            return new EntityId(entityId.EntityTypeId, entityId.EntitySuperTypeId, entityId.Id, entityId.Version);
        }

        public static EntityId FromXmlString(string entityIdAsString)
        {
            XElement entityIdAsXElement = XElement.Parse(entityIdAsString);
            return FromXElement(entityIdAsXElement);
        }

        public static EntityId FromXElement(XElement entityIdAsXElement)
        {
            if (entityIdAsXElement == null)
            {
                throw new ArgumentNullException("entityIdAsXElement");
            }

            var entityTypeIdAttribute = entityIdAsXElement.Attribute("EntityTypeId");
            if ((entityTypeIdAttribute == null) ||  string.IsNullOrEmpty(entityTypeIdAttribute.Value))
            {
                throw new Exception(string.Format("XmlElement {0} does not contains an non empty Attribut EntityTypeId.", entityIdAsXElement));
            }
            string entityTypeId = entityTypeIdAttribute.Value;

            var entitySuperTypeIdAttribute = entityIdAsXElement.Attribute("EntitySuperTypeId");
            if ((entitySuperTypeIdAttribute == null) || string.IsNullOrEmpty(entitySuperTypeIdAttribute.Value))
            {
                throw new Exception(string.Format("XmlElement {0} does not contains an non empty Attribut EntitySuperTypeId.", entityIdAsXElement));
            }
            string entitySuperTypeId = entitySuperTypeIdAttribute.Value;

            var idAttribute = entityIdAsXElement.Attribute("Id");
            if ((idAttribute == null) || string.IsNullOrEmpty(idAttribute.Value))
            {
                throw new Exception(string.Format("XmlElement {0} does not contains an non empty Attribut Id.", entityIdAsXElement));
            }
            string id = idAttribute.Value;

            var entityIdKindAttribute = entityIdAsXElement.Attribute("EntityIdKind");
            EntityIdKind entityIdKindStreamed;
            // EntityIdKind is required because it selects which type is built below.
            if ((entityIdKindAttribute == null) || !Enum.TryParse<EntityIdKind>(entityIdKindAttribute.Value, out entityIdKindStreamed))
            {
                throw new Exception(string.Format("XmlElement {0} does not contains an non empty Attribut EntityIdKind.", entityIdAsXElement));
            }

            var versionAttribute = entityIdAsXElement.Attribute("Version");
            long version;
            if ((versionAttribute == null) || !long.TryParse(versionAttribute.Value, out version))
            {
                throw new Exception(string.Format("XmlElement {0} does not contains an Attribut Name with value EntityId.", entityIdAsXElement));
            }

            string stereoTypeId = string.Empty;
            var stereoTypeIdAttribute = entityIdAsXElement.Attribute("StereoTypeId");
            if ((stereoTypeIdAttribute != null) && !String.IsNullOrEmpty(stereoTypeIdAttribute.Value))
            {
                stereoTypeId = stereoTypeIdAttribute.Value;
            }

            string currentStateId = string.Empty;
            var currentStateIdAttribute = entityIdAsXElement.Attribute("CurrentStateId");
            if ((currentStateIdAttribute != null) && !String.IsNullOrEmpty(currentStateIdAttribute.Value))
            {
                currentStateId = currentStateIdAttribute.Value;
            }

            long contextId = 0;
            var contextIdAttribute = entityIdAsXElement.Attribute("ContextId");
            if (contextIdAttribute != null && !string.IsNullOrEmpty(contextIdAttribute.Value))
            {
                    // An unparsable ContextId leaves contextId at 0 instead of failing, unlike
                    // Version above.
                    long.TryParse(contextIdAttribute.Value, out contextId);
            }
            
            var contextKindAttribute = entityIdAsXElement.Attribute("ContextKind");
            ContextKind contextKind;
            // A missing or unknown ContextKind falls back to Undefined rather than throwing.
            if ((contextKindAttribute == null) || !Enum.TryParse(contextKindAttribute.Value, out contextKind))
            {
                contextKind = ContextKind.Undefined;
            }

            switch (entityIdKindStreamed)
            {
                case EntityIdKind.Entity:
                {
                    EntityId entityId = new EntityId(entityTypeId,
                                                     entitySuperTypeId,
                                                     id,
                                                     version,
                                                     stereoTypeId,
                                                     currentStateId,
                                                     contextId)
                                            {
                                                ContextKind = contextKind
                                            };
                    return entityId;
                }

                case EntityIdKind.EntityRevision:
                {
                    var revisionPointIdAttribute = entityIdAsXElement.Attribute("RevisionPointId");
                    long revisionPointId;
                    if ((revisionPointIdAttribute == null) || !long.TryParse(revisionPointIdAttribute.Value, out revisionPointId))
                    {
                        throw new Exception(string.Format("XmlElement {0} does not contains an Attribute RevisionPointId.", entityIdAsXElement));
                    }

                    var originalIdAttribute = entityIdAsXElement.Attribute("OriginalId");
                    if ((originalIdAttribute == null) || string.IsNullOrWhiteSpace(originalIdAttribute.Value))
                    {
                        throw new Exception(string.Format("XmlElement {0} does not contains an Attribute OriginalId.", entityIdAsXElement));
                    }

                    var isDeletedRevisionStubAttribute = entityIdAsXElement.Attribute("IsDeletedRevisionStub");
                    bool isDeletedRevisionStub;
                    // For revisions, IsDeletedRevisionStub is required; XmlConvert accepts only
                    // true, false, 1 or 0 and throws on anything else.
                    if (isDeletedRevisionStubAttribute != null && !string.IsNullOrWhiteSpace(isDeletedRevisionStubAttribute.Value))
                    {
                        isDeletedRevisionStub = XmlConvert.ToBoolean(isDeletedRevisionStubAttribute.Value);
                    }
                    else
                    {
                        throw new Exception(string.Format("XmlElement {0} does not contains an Attribute {1}.", entityIdAsXElement, "IsDeletedRevisionStub"));
                    }

                    string originalEntityId = originalIdAttribute.Value;
                    var revEntityId = new RevisionEntityId(entityTypeId, entitySuperTypeId, id, version, revisionPointId, originalEntityId, isDeletedRevisionStub)
                                            {
                                                ContextKind = contextKind
                                            };
                    return revEntityId;
                }
            }
            // Reached only for a kind this method has no branch for.
            throw new Exception(string.Format("EntityIdKind {0} is not supported.", entityIdKindStreamed));
        }

        /// <summary>
        /// Checks if EntityIds both are null or both are not null are equal.
        /// </summary>
        /// <param name="entityId">The first entity id.</param>
        /// <param name="otherEntityId">The second entity id.</param>
        /// <returns>Result of the check.</returns>
        public static bool AreEqualIgnoreVersion(EntityId entityId, EntityId otherEntityId)
        {
            // Both null is equal; a non-null against null gives false through EqualsIgnoreVersion.
            if (entityId == null)
            {
                return otherEntityId == null;
            }
            return entityId.EqualsIgnoreVersion(otherEntityId);
        }

        #endregion

        #region AccessKind Querry

        /// <summary>
        /// AccessKind.None means no restriction was set, so every check passes. Otherwise a flags
        /// test: by default any shared bit is enough, and with checkEquals all required bits must
        /// be present. Example: Read|Write against Read|Delete gives true by default and false with
        /// checkEquals.
        /// </summary>
        public bool HasAccessKind(AccessKind requiredAccessKind, bool checkEquals = false)
        {
            if (ElementAccessKind == AccessKind.None)
            {
                return true;
            }
            if (checkEquals)
            {
                return (ElementAccessKind & requiredAccessKind) == requiredAccessKind;
            }
            return (ElementAccessKind & requiredAccessKind) > 0;
        }

        /// <summary>
        /// Returns the information if List Access for identified Entity is available.
        /// </summary>
        /// <returns>List Access is available or not.</returns>
        public bool HasListAccessKind()
        {
            return HasAccessKind(AccessKind.List);
        }

        /// <summary>
        /// Returns the information if Read Access for identified Entity is available.
        /// </summary>
        /// <returns>Read Access is available or not.</returns>
        public bool HasReadAccessKind()
        {
            return HasAccessKind(AccessKind.Read);
        }

        /// <summary>
        /// Returns the information if Write Access for identified Entity is available.
        /// </summary>
        /// <returns>Write Access is available or not.</returns>
        public bool HasWriteAccessKind()
        {
            return HasAccessKind(AccessKind.Write);
        }

        /// <summary>
        /// Returns the information if Create Access for identified Entity is available.
        /// </summary>
        /// <returns>Create Access is available or not.</returns>
        public bool HasCreateAccessKind()
        {
            return HasAccessKind(AccessKind.Create);
        }

        /// <summary>
        /// Returns the information if Delete Access for identified Entity is available.
        /// </summary>
        /// <returns>Delete Access is available or not.</returns>
        public bool HasDeleteAccessKind()
        {
            return HasAccessKind(AccessKind.Delete);
        }

        /// <summary>
        /// Returns the information if Change State Access for identified Entity is available.
        /// </summary>
        /// <returns>Change State Access is available or not.</returns>
        public bool HasChangeStateAccessKind()
        {
            return HasAccessKind(AccessKind.ChangeState);
        }

        #endregion
    }
}
