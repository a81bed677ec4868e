using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// A full mail with its headers, body and attachments. Recipient fields are single strings, so
    /// several addresses share one field.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MailDescriptionViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public string Body { get; set; }
        [DataMember]
        public string To { get; set; }
        [DataMember]
        public string CC { get; set; }
        [DataMember]
        public string Bcc { get; set; }
        [DataMember]
        public string From { get; set; }
        [DataMember]
        public MailPriority MailPriority { get; set; }
        /// <summary>
        /// Nullable, so a mail may have no receive time.
        /// </summary>
        [DataMember]
        public DateTime? ReceiveDateTime { get; set; }
        [DataMember]
        public String ThreadTopic { get; set; }

        /// <summary>
        /// The attachments referenced by the viewData properties need to be accessible without the need to edit the mail.
        /// As they are not part of the loaded artifacts by default, the referencing MailAttachmentFileProduct, which
        /// contains the referenced attachments with additional information, is added to the referencing MailDescription.
        /// (RequestedMailDescription -> MailAttachmentFileProduct -> FileProduct)
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<MailDescriptionAttachmentViewData>  MailAttachmentRships { get; set; }

        /// <summary>
        /// Attribute containing the information of the seen state of which the email has been viewed or not
        /// </summary>
        [DataMember]
        public bool Seen { get; set; }

        /// <summary>
        /// Extension point: types that declare a view data extension targeting AdditionalChildren
        /// are added here, so its members are not of one fixed type.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }

        #endregion Properties
    }
}
