#region Using

using System;
using System.Runtime.Serialization;

#endregion

namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// Contains the identification for an instance of a view data type.
    /// </summary>
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaViewData")]
    public class ViewDataInstanceId
    {
        /// <summary>
        /// Contains the identification for the view data.
        /// </summary>
        [DataMember]
        public ViewDataId ViewDataId { get; private set; }

        /// <summary>
        /// Contains an id that is unique for a specific view data.
        /// If 0 then not valid id.
        /// If less then 0 then new if instanceId greater 0 then it is an existing.
        /// </summary>
        [DataMember]
        public long InstanceId { get; private set; }

        /// <summary>
        /// Determines if both the view data id and the instance id is valid.
        /// </summary>
        public bool IsValid
        {
            // Positive ids are existing instances and negative ids are new ones; only zero is
            // not valid.
            get { return ViewDataId.IsValid && InstanceId != 0; }
        }

        /// <summary>
        /// Creator.
        /// </summary>
        /// <param name="viewDataId">Contains the identification for the view data.</param>
        /// <param name="instanceId">Contains an id that is unique for a specific view data. If 0 then not valid. If less then 0 then new if instanceId greater 0 then it is an existing.</param>
        public ViewDataInstanceId(ViewDataId viewDataId, long instanceId)
        {
            if (viewDataId == null)
            {
                throw new ArgumentNullException("viewDataId");
            }

            // Zero is the only rejected value; negative ids stand for new instances.
            if (instanceId == 0)
            {
                throw new ArgumentException("instanceId");
            }

            ViewDataId = viewDataId;
            InstanceId = instanceId;
        }

        /// <summary>Returns the hash code for this instance.</summary>
        /// <returns>A 32-bit signed integer hash code.</returns>
        public override int GetHashCode()
        {
            // Combines the view data hash, which ignores the entity version, with the instance id.
            return ViewDataId.GetHashCode() ^ InstanceId.GetHashCode();
        }

        /// <summary>Determines whether the specified Object is equal to the current Object.</summary>
        /// <returns>If the Object passed as parameter is considered equal to the current Object, true; otherwise, false.</returns>
        /// <param name="obj">The Object to compare with the current Object. </param>
        public override bool Equals(object obj)
        {
            var otherViewDataInstanceId = obj as ViewDataInstanceId;

            // Uses the ViewDataId operator, so the entity version is ignored here as well.
            return otherViewDataInstanceId != null && 
                   otherViewDataInstanceId.ViewDataId == ViewDataId &&
                   otherViewDataInstanceId.InstanceId == InstanceId;
        }

        public static bool operator ==(ViewDataInstanceId first, ViewDataInstanceId second)
        {
            return Equals(first, second);
        }
        
        public static bool operator !=(ViewDataInstanceId first, ViewDataInstanceId second)
        {
            return !Equals(first, second);
        }
        
        public override string ToString()
        {
            return $"ViewDataInstanceId ({ViewDataId},{InstanceId})";
        }
    }
}
