/*
 * Holds the backstage content choices as serializable ViewData. It gives the content kind to show,
 * a dashboard id with its name, and a context id with its name and kind to open after login.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// The contract namespace is part of the serialized names, so sender and receiver must use the
    /// same one.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class BackstageContentSettingsViewData : ViewData
    {
        [DataMember]
        public BackstageContentKind BackstageContentKind { get; set; }

        [DataMember]
        public EntityId ContentDashBoardId { get; set; }

        [DataMember]
        public string ContentDashBoardName { get; set; }

        [DataMember]
        public EntityId OpenContextIdAfterLogin { get; set; }

        [DataMember]
        public string OpenContextIdAfterLoginName { get; set; }

        [DataMember]
        public OpenContextKind OpenContextKind { get; set; }
    }
}
