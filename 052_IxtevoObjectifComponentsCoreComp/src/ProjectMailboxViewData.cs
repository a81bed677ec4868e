/*
 * Describes one project mailbox with its name, a flag for whether a mailbox configuration exists,
 * and the nested mailbox view.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ProjectMailboxViewData : ViewData
    {
        #region Properties
        /// <summary>
        /// This is a data member of reference type, so the mailbox and its mail list are serialized
        /// as part of this object.
        /// </summary>
        [DataMember, ViewDataChildView]
        public MailboxViewData Mailbox { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public bool HasMailboxConfiguration { get; set; }
        #endregion
    }
}
