/*
 * Carries one RTFValue string for a grid cell, located by row and column entity ids. It also
 * records the id of the entity the value comes from.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class HierarchicalQueryRTFCellValueViewData : ViewData
    {
        [DataMember]
        public EntityId RowEntityId { get; set; }
        [DataMember]
        public EntityId ColumnEntityId { get; set; }
        [DataMember]
        public EntityId SourceEntityId { get; set; }
        [DataMember]
        public string RTFValue { get; set; }
    }
}
