/*
 * One node in the mail selection dialog's mailbox tree, holding its name, its own mails and its
 * child mailboxes.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectMailDialogMailboxViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string MailboxName { get; set; }
        /// <summary>
        /// The children are of this same type, so the tree can nest to any depth. They use a lazy
        /// collection type, while Mails uses the plain collection.
        /// </summary>
        [DataMember, LazyViewDataChildViewCollection]
        public LazyViewDataCollection<SelectMailDialogMailboxViewData> Mailboxes { get; set; }
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<SelectMailDialogMailViewData> Mails { get; set; }

        #endregion
    }
}
