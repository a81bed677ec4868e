#region Using

using System;
using System.Runtime.Serialization;

#endregion

namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// Contains the identification for a specific view data type.
    /// </summary>
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaViewData")]
    public class ViewDataId
    {
        /// <summary>
        /// Id for view data type.
        /// </summary>
        [DataMember]
        public string ViewDataTypeId { get; private set; }

        /// <summary>
        /// Contains the entity id if any.
        /// </summary>
        [DataMember]
        public EntityId EntityId { get; private set; }


        /// <summary>
        /// Null when the instance has no entity.
        /// </summary>
        public string Id => EntityId?.Id;

        public EntityIdKind? EntityIdKind => EntityId?.EntityIdKind;

        /// <summary>
        /// Determines if both the view data type id and the entity id is valid.
        /// </summary>
        public bool IsValid
        {
            // Only an entity is checked here; the type id cannot be empty because every
            // constructor rejects that.
            get { return EntityId != null; }
        }

        /// <summary>
        /// Creates an instance for a view data without an entity.
        /// </summary>
        /// <param name="viewDataTypeId">Id for view data type.</param>
        public ViewDataId(string viewDataTypeId)
        {
            // Empty input raises ArgumentNullException as well, not ArgumentException.
            if (string.IsNullOrEmpty(viewDataTypeId))
            {
                throw new ArgumentNullException("viewDataTypeId");
            }

            ViewDataTypeId = viewDataTypeId;
            EntityId = null;
        }

        /// <summary>
        /// Creates an instance for a view data with an entity.
        /// </summary>
        /// <param name="viewDataTypeId">Id for view data type.</param>
        /// <param name="entityId">Id for entity.</param>
        public ViewDataId(string viewDataTypeId, EntityId entityId)
        {
            if (string.IsNullOrEmpty(viewDataTypeId))
            {
                throw new ArgumentNullException("viewDataTypeId");
            }

            if (entityId == null)
            {
                throw new ArgumentNullException("entityId");
            }

            ViewDataTypeId = viewDataTypeId;
            EntityId = entityId;
        }

        /// <summary>
        /// Creates an instance for a view data without an entity.
        /// </summary>
        /// <param name="viewDataType">Type of view data.</param>
        public ViewDataId(Type viewDataType)
        {
            if (viewDataType == null)
            {
                throw new ArgumentNullException("viewDataType");
            }

            // Only ViewData types and their subclasses are accepted, so the type id always names a
            // view data type.
            if (!typeof(ViewData).IsAssignableFrom(viewDataType))
            {
                throw new ArgumentException("The viewDataType is not an instance of ViewData.", "viewDataType");
            }
            
            // The full type name is the type id, so it must equal the string that the string-based
            // constructors receive for the same view.
            ViewDataTypeId = viewDataType.FullName;
            EntityId = null;
        }

        /// <summary>
        /// Creates an instance for a view data with an entity.
        /// </summary>
        /// <param name="viewDataType">Id for view data type.</param>
        /// <param name="entityId">Id for entity.</param>
        public ViewDataId(Type viewDataType, EntityId entityId)
        {
            if (viewDataType == null)
            {
                throw new ArgumentNullException("viewDataType");
            }

            if (!typeof(ViewData).IsAssignableFrom(viewDataType))
            {
                throw new ArgumentException("The viewDataType is not an instance of ViewData.", "viewDataType");
            }

            if (entityId == null)
            {
                throw new ArgumentNullException("entityId");
            }

            ViewDataTypeId = viewDataType.FullName;
            EntityId = entityId;
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // The entity part is hashed without its version, to match Equals. Without an entity
            // only the type id is hashed, so entity-less ids with the same type id match as
            // dictionary keys.
            return EntityId != null ? ViewDataTypeId.GetHashCode() ^ EntityId.GetHashCodeIgnoreVersion() : ViewDataTypeId.GetHashCode();
        }

        /// <summary>Determines whether the specified Object is equal to the current Object.</summary>
        /// <returns>If the Object passed as parameter is considered equal to the current Object, true; otherwise, false.</returns>
        /// <param name="obj">The Object to compare with the current Object. </param>
        public override bool Equals(object obj)
        {
            var otherViewDataId = obj as ViewDataId;

            // Entity ids are compared ignoring version, so two ids that differ only in version are
            // equal.
            return otherViewDataId != null &&
                   otherViewDataId.ViewDataTypeId == ViewDataTypeId &&
                   ((otherViewDataId.EntityId != null && otherViewDataId.EntityId.EqualsIgnoreVersion(EntityId)) ||
                    (otherViewDataId.EntityId == null && EntityId == null));
        }

        /// <summary>
        /// Goes through object.Equals, which handles null on either side before calling the
        /// override.
        /// </summary>
        public static bool operator ==(ViewDataId first, ViewDataId second)
        {
            return Equals(first, second);
        }
        
        public static bool operator !=(ViewDataId first, ViewDataId second)
        {
            return !Equals(first, second);
        }
        
        public override string ToString()
        {
            return $"ViewDataId ({ViewDataTypeId},{(EntityId == null ? "" : EntityId.ToString())})";
        }
    }
}
