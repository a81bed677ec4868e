/*
 * Two data contracts used when choosing a derived type. DerivedEntityTypeViewData names one
 * candidate by its type full name and its stereotype id and name.
 * SelectDerivedEntityTypeDialogData holds a child-view collection of these candidates, alongside
 * the same three fields given once more outside the collection.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class DerivedEntityTypeViewData : ViewData
    {
        [DataMember]
        public string EntityOrWrapperTypeFullName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }
    }

    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class SelectDerivedEntityTypeDialogData : ViewData
    {
        /// <summary>
        /// The candidate entries. The three properties below are a separate set of the same fields
        /// and are not an entry of this collection.
        /// </summary>
        [ViewDataChildViewCollection]
        [DataMember]
        public ViewDataCollection<DerivedEntityTypeViewData> DerivedEntityTypes { get; set; }
        [DataMember]
        public string EntityOrWrapperTypeFullName { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
    }

}
