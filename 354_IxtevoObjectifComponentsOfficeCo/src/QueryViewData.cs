/*
 * Describes a query as a serializable data contract, with a string id, a name, a type string, its
 * list of column names, and its stereotype as an EntityId and a name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas
{
    [DataContract(Namespace = "http://objectif.example/Objectif/Components/OfficeCoreComponent/OfficeCoreViewDatas")]
    public class QueryViewData : ViewData
    {
        /// <summary>
        /// Id is a plain string here, unlike the EntityId members used for the stereotype.
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<string> Columns { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }
    }
}
