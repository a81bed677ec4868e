using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewDatas
{
    /// <summary>
    /// Client and server must use this same contract namespace; changing it breaks deserialization
    /// between them.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/FullTextSearchComponent/FullTextSearchViewDatas")]
    public class SearchResultViewData: ViewData 
    {
        /// <summary>
        /// Without DataMember this collection would not be serialized and clients would always
        /// receive null.
        /// </summary>
        [DataMember]
        public ViewDataCollection<SearchItemViewData> FoundItems { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/FullTextSearchComponent/FullTextSearchViewDatas")]
    public class SearchItemViewData : ViewData
    {
    }
}
