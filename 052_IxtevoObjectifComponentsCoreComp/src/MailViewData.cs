/*
 * Holds a short summary of one mail: subject, sender, receive time and seen flag. It leaves out
 * the body, recipients and attachments that MailDescriptionViewData carries.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MailViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public string From { get; set; }
        /// <summary>
        /// This is nullable, so a mail with no known receive time is sent as null rather than as a
        /// default date.
        /// </summary>
        [DataMember]
        public DateTime? ReceiveDateTime { get; set; }
        [DataMember]
        public bool Seen { get; set; }

        #endregion Properties
    }
}
