using System.Collections.Generic;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices
{
    /// <summary>
    /// A query the add-in can bind a bookmark to, with the columns it returns.
    /// </summary>
    [DataContract(Namespace = "http://ixteVo.de/Objectif/Components/OfficeCoreComponent/OfficeServices")]
    public class QueryInfo
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public List<string> Columns { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }
    }
}
