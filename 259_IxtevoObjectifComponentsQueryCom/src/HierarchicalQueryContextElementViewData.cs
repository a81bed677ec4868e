/*
 * Identifies one context element by name and id, plus a context name.
 * HierarchicalQueryConfigurationViewData keeps a collection of these as ContextElements.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class HierarchicalQueryContextElementViewData : ViewData
    {
        [DataMember]
        public string ContextElementName { get; set; }

        [DataMember]
        public EntityId ContextElementId { get; set; }

        [DataMember]
        public string ContextName { get; set; }
    }
}
