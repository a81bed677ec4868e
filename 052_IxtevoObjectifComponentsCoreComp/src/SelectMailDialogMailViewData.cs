/*
 * A minimal mail entry for the selection dialog, carrying only the subject, the sender and the
 * receive time; it has no seen flag and no body.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectMailDialogMailViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string Subject { get; set; }
        [DataMember]
        public string From { get; set; }
        /// <summary>
        /// This is nullable, so a mail without a receive time is sent as null.
        /// </summary>
        [DataMember]
        public DateTime? ReceiveDateTime { get; set; }

        #endregion
    }
}
