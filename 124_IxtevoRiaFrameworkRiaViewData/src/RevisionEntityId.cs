#region Using

using System;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;

#endregion

namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// Entity id for a revision; the base id fields are combined with the revision point, the
    /// original entity id and a deleted-stub flag.
    /// </summary>
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaViewData")]
    public class RevisionEntityId : EntityId
    {
        /// <summary>
        /// Id of the revision point that created this revision.
        /// </summary>
        [DataMember]
        public long RevisionPointId { get; private set; }

        /// <summary>
        /// Id of the orignal entity that this entity is a revision of.
        /// </summary>
        [DataMember]
        public string OriginalId { get; private set; }
        
        
        /// <summary>
        /// Is true when the revision is created as a deleted stub during the revision generation.
        /// </summary>
        [DataMember]
        public bool IsDeletedRevisionStub { get; private set; }

        /// <summary>
        /// Fixed, so a revision id always reports the revision kind regardless of constructor.
        /// </summary>
        public override EntityIdKind EntityIdKind
        {
            get { return EntityIdKind.EntityRevision; }
        }

        /// <summary>
        /// Creator.
        /// </summary>
        /// <param name="entityTypeId">Type id of revision type.</param>
        /// <param name="id">Id of the original entity that this entity is a revision of.</param>
        /// <param name="version">Optimistic lock version.</param>
        /// <param name="revisionPointId">Id of the revision point when this revision was created.</param>
        /// <param name="originalId">Id of the original entity that this entity is a revision of.</param>
        public RevisionEntityId(string entityTypeId, string id, long version, long revisionPointId, string originalId, bool isDeletedRevisionStub = false)
            : this(entityTypeId, entityTypeId, id, version, revisionPointId, originalId, isDeletedRevisionStub)
        {
        }

        /// <summary>
        /// Creator.
        /// </summary>
        /// <param name="entityTypeId">Type id of revision type.</param>
        /// <param name="entitySuperTypeId">Type id of the super type of the revision type.</param>
        /// <param name="id">Id of the original entity that this entity is a revision of.</param>
        /// <param name="version">Optimistic lock version.</param>
        /// <param name="revisionPointId">Id of the revision point when this revision was created.</param>
        /// <param name="originalId">Id of the original entity that this entity is a revision of.</param>
        public RevisionEntityId(string entityTypeId, string entitySuperTypeId, string id, long version, long revisionPointId, string originalId, bool isDeletedRevisionStub = false)
            : base(entityTypeId, entitySuperTypeId, id, version)
        {
            // Empty input raises ArgumentNullException.
            if (string.IsNullOrEmpty(originalId))
            {
                throw new ArgumentNullException("originalId");
            }

            RevisionPointId = revisionPointId;
            OriginalId = originalId;
            IsDeletedRevisionStub = isDeletedRevisionStub;
        }

        /// <summary>
        /// Creator.
        /// </summary>
        /// <param name="entityType">Type of revision.</param>
        /// <param name="id">Id of the original entity that this entity is a revision of.</param>
        /// <param name="version">Optimistic lock version.</param>
        /// <param name="revisionPointId">Id of the revision point when this revision was created.</param>
        /// <param name="originalId">Id of the original entity that this entity is a revision of.</param>
        public RevisionEntityId(Type entityType, string id, long version, long revisionPointId, string originalId, bool isDeletedRevisionStub = false)
            : base(entityType, id, version)
        {
            // Same check as the string-based constructor; the base works out the type ids from the
            // Type.
            if (string.IsNullOrEmpty(originalId))
            {
                throw new ArgumentNullException("originalId");
            }

            RevisionPointId = revisionPointId;
            OriginalId = originalId;
            IsDeletedRevisionStub = isDeletedRevisionStub;
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Each revision field is mixed into the hash, so ids with equal base fields but
            // different revisions usually spread to different buckets.
            return base.GetHashCode() ^ RevisionPointId.GetHashCode() ^ OriginalId.GetHashCode() ^ IsDeletedRevisionStub.GetHashCode();
        }

        /// <summary>
        /// Uses the same fields as GetHashCode except the base version, so equal ids ignoring
        /// version hash alike.
        /// </summary>
        public override int GetHashCodeIgnoreVersion()
        {
            return base.GetHashCodeIgnoreVersion() ^ RevisionPointId.GetHashCode() ^ OriginalId.GetHashCode() ^ IsDeletedRevisionStub.GetHashCode();
        }

        /// <summary>Determines whether the specified Object is equal to the current Object.</summary>
        /// <returns>If the Object passed as parameter is considered equal to the current Object, true; otherwise, false.</returns>
        /// <param name="obj">The Object to compare with the current Object. </param>
        public override bool Equals(object obj)
        {
            var otherEntityId = obj as RevisionEntityId;

            // Checks both directions: the other object must be a revision id and pass the base
            // comparison.
            return otherEntityId != null &&
                base.Equals(obj) &&
                otherEntityId.RevisionPointId == RevisionPointId &&
                otherEntityId.OriginalId == OriginalId &&
                otherEntityId.IsDeletedRevisionStub == IsDeletedRevisionStub;
        }

        /// <summary>
        /// OriginalId is not compared here, although GetHashCodeIgnoreVersion includes it.
        /// </summary>
        public bool EqualsIgnoreVersion(RevisionEntityId other)
        {
            return other != null &&
                base.EqualsIgnoreVersion(other) &&
                other.RevisionPointId == RevisionPointId &&
                other.IsDeletedRevisionStub == IsDeletedRevisionStub;
        }

        public static bool operator ==(RevisionEntityId first, RevisionEntityId second)
        {
		    return Equals(first, second);
        }

        public static bool operator !=(RevisionEntityId first, RevisionEntityId second)
        {
            return !Equals(first, second);
        }
        
        public override string ToString()
        {   
            // The flag is written through XmlConvert, so it appears in lowercase as "true" or
            // "false".
            return $"{{{EntityTypeId},SuperType={EntitySuperTypeId},Id={Id},Version={Version},Kind={EntityIdKind},RevisionPointId={RevisionPointId},OriginalId={OriginalId},IsDeletedRevisionStub={XmlConvert.ToString(IsDeletedRevisionStub)}}}";
        }

        /// <summary>
        /// Adds the revision fields as attributes on top of the element that the base builds.
        /// </summary>
        public override XElement ToXmlElement(string name)
        {
            var element = base.ToXmlElement(name);

            element.SetAttributeValue("RevisionPointId", RevisionPointId);
            element.SetAttributeValue("OriginalId", OriginalId);
            element.SetAttributeValue("IsDeletedRevisionStub", IsDeletedRevisionStub);
            return element;
        }
    }
}
