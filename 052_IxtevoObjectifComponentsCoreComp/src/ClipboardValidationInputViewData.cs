/*
 * Input for a clipboard validation: the id of the clipboard item and a list of deviance ids, sent
 * together as serializable ViewData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ClipboardValidationInputViewData : ViewData
    {
        [DataMember]
        public EntityId ClipboardItemId { get; set; }

        [DataMember]
        public List<EntityId> DevianceIds { get; set; }
    }
}
