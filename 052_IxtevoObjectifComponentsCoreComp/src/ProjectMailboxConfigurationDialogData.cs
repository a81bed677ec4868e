using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Data for editing the server settings of a project mailbox inbox. The configuration string is
    /// sent as one opaque value.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ProjectMailboxConfigurationDialogData : ViewData
    {
        #region Properties
        /// <summary>
        /// The configuration of the selected mailbox providing the server information for it. May contain sensitive data like passwords.
        /// </summary>
        [DataMember]
        public string MailboxConfiguration { get; set; }
        /// <summary>
        /// The name of the mail attachment inbox specified by an EntityId which displays the information if the mailbox configuration for the inbox is set.
        /// </summary>
        [DataMember]
        public string MailAttachmentInboxName { get; set; }
        /// <summary>
        /// An EntityId for the mail attachment inbox specified by an EntityId which displays the information if the mailbox configuration for the inbox is set.
        /// </summary>
        [DataMember]
        public EntityId MailAttachmentInboxId { get; set; }
        #endregion
    }
}
