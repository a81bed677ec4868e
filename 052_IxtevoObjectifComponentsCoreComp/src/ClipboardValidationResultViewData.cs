/*
 * Answers a clipboard validation with the clipboard elements that passed, held as a child view
 * collection, plus keys for a confirmation question and its caption.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ClipboardValidationResultViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SimpleElementViewData> ValidClipboardElements { get; set; }

        [DataMember]
        public string ConfirmQuestionKey { get; set; }

        [DataMember]
        public string ConfirmCaptionKey { get; set; }
    }
}
