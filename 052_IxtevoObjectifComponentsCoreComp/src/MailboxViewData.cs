using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// A mailbox and the mails it lists.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MailboxViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Mails contained in the inbox of an IMAP connection
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<MailViewData> Mails { get; set; }

        #endregion Properties
    }
}
