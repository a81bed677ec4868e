#region [Using directives]

using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The viewdata for the value of an attribute of a conflict entity.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ConflictEntityAttributeValueViewData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the the String value if the type of the attribute equals the String.
        /// </summary>        
        [DataMember]
        public string ValueAsString { get; set; }

        /// <summary>
        /// Gets or sets the the DateTime value if the type of the attribute equals the DateTime.
        /// </summary>        
        [DataMember]
        public DateTime ValueAsDateTime { get; set; }

        /// <summary>
        /// Gets or sets the the Boolean value if the type of the attribute equals the Boolean.
        /// </summary>        
        [DataMember]
        public bool ValueAsBool { get; set; }

        /// <summary>
        /// Gets or sets the the ByteArray value if the type of the attribute equals the ByteArray.
        /// </summary>        
        [DataMember]
        public byte[] ValueAsByteArray { get; set; }

        /// <summary>
        /// Gets or sets the propertyTypeKind.
        /// </summary>
        [DataMember]
        public PropertyTypeKind PropertyTypeKind { get; set; }
        #endregion
    }
}
