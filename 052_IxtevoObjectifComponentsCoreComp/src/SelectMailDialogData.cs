/*
 * Top-level data for the mail selection dialog. It holds only the root mailbox view, which the
 * nested mailboxes and their mails hang from.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectMailDialogData : ViewData
    {
        #region Properties

        [DataMember, ViewDataChildView]
        public SelectMailDialogMailboxViewData Mailbox { get; set; }

        #endregion
    }
}
