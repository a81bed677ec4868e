/*
 * Describes the context a document is built against, as a serializable data contract. It holds
 * common predicates, queries and dashboards as child view collections, lists of word property
 * info, and string-to-string maps from bookmarks to template guids, query instance ids and
 * dashboard item ids, plus a diagram flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class DocumentContextViewData : ViewData
    {
        /// <summary>
        /// Only the three ViewDataCollection members carry ViewDataChildViewCollection; the
        /// dictionaries and lists are plain data members.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<PredicateViewData> CommonPredicates { get; set; }

        [DataMember]
        public Dictionary<string, string> ChildCompositions { get; set; }

        [DataMember]
        public List<WordPropertyInfo> PublicCollections { get; set; }

        [DataMember]
        public List<WordPropertyInfo> PublicGetters { get; set; }

        [DataMember]
        public Dictionary<string, string> BookmarkToTemplateGuidMapping { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<QueryViewData> Queries { get; set; }

        [DataMember]
        public bool EntityOrStereotypeIsDiagram { get; set; }

        [DataMember]
        public Dictionary<string, string> BookmarkToQueryInstanceIdMapping { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<DashBoardViewData> DashBoards { get; set; }

        [DataMember]
        public Dictionary<string,string> BookmarkToDashBoardItemIdMapping { get; set; }
    }
}
