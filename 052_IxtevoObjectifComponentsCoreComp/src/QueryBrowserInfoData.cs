/*
 * Holds settings for a query browser: an entity id to preload, a setting key for that entity,
 * whether to load its children, and a nullable flag telling whether the context is the source.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System;
    using System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class QueryBrowserInfoData : ViewData
    {
        [DataMember]
        public EntityId PreLoadedEntityId { get; set; }

        [DataMember]
        public string EntityToPreloadSettingKey { get; set; }

        [DataMember]
        public Boolean LoadPreloadedEntityChildren { get; set; }

        [DataMember]
        public Boolean? ContextIsSource { get; set; }
    }
}
