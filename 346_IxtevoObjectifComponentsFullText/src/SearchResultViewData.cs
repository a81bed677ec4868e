/*
 * Defines two serializable data contracts for full-text search results: a result wrapper whose
 * FoundItems collection holds one item record per hit, each with its name, rank, stereotype,
 * current state and context.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewDatas
{
    /// <summary>
    /// Both contracts share this namespace, so changing it or a member name changes the serialized
    /// form that peers expect.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/FullTextSearchComponent/FullTextSearchViewDatas")]
    public class SearchResultViewData: ViewData 
    {
        /// <summary>
        /// No default is set, so FoundItems stays null unless a sender supplies it.
        /// </summary>
        [DataMember]
        public ViewDataCollection<SearchItemViewData> FoundItems { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/FullTextSearchComponent/FullTextSearchViewDatas")]
    public class SearchItemViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public long Rank { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// The icon travels as raw bytes inside each item, so it enlarges every item that sets it.
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        [DataMember]
        public EntityId CurrentStateId { get; set; }

        [DataMember]
        public string CurrentStateName { get; set; }

        [DataMember]
        public string ContextName { get; set; }

        [DataMember]
        public bool IsExternalSearchResult { get; set; }

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string QualifiedTechnicalName { get; set; }
    }
}
