using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Links a mail to the file product that holds one of its attachments. Every member may be
    /// null.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MailDescriptionAttachmentViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// name to be displayed of the product to which the attachment is persisted to<br/>
        /// maybe null
        /// </summary>
        [DataMember]
        public string FileProductName { get; set; }
        /// <summary>
        /// id of the product to which the attachment is persisted to<br/>
        /// maybe null
        /// </summary>
        [DataMember]
        public EntityId FileProductId { get; set; }
        /// <summary>
        /// stereotype name which is directly assigned to the product (to be displayed)<br/>
        /// maybe null
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }
        /// <summary>
        /// id of the stereotype which is directly assigned to the product<br/>
        /// maybe null
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        /// <summary>
        /// hierarchy of the stereotype which is directly assigned to the product (to be displayed)<br/>
        /// maybe null
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        #endregion Properties
    }
}
