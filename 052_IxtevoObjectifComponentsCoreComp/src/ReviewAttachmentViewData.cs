/*
 * Describes one file attached to a review: the file product's name, id and extension, the
 * stereotype name and id, the current state's name, id and icon, and the name and id of the user
 * who has it checked out.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Neither DataContract nor DataMember sets a Name, so the class and property names become the
    /// serialized names. Renaming either one breaks the exchange unless both sides change together.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ReviewAttachmentViewData : ViewData    
    {
        #region Properties
        
        [DataMember]
        public string FileProductName { get; set; } 
        [DataMember]
        public EntityId FileProductId { get; set; } 
        [DataMember]
        public string FileProductFileExtension { get; set; }
        [DataMember]
        public string CheckOutUserFullName { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        /// <summary>
        /// The icon is carried as raw bytes; nothing here reads or checks them.
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }
        [DataMember]
        public string CurrentStateName { get; set; }
        [DataMember]
        public EntityId CheckOutUserId { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public EntityId CurrentStateId { get; set; }
        #endregion Properties     
    }
}
