/*
 * Describes one cell value together with the key of its column, the entity id it came from and a
 * DoUpdate flag.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class CellValueViewData : ViewData
    {
        /// <summary>
        /// Typed as object, so any concrete value type placed here must be known to the data
        /// contract serializer.
        /// </summary>
        [DataMember]
        public object CellValue { get; set; }
        [DataMember]
        public string ColumnKey { get; set; }
        [DataMember]
        public EntityId SourceEntityId { get; set; }
        [DataMember]
        public bool DoUpdate { get; set; }
    }
}
