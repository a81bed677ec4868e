/*
 * Data contracts for a dashboard and its items, exchanged under the shown contract namespace. Only
 * members marked DataMember are serialized. Nothing here creates the list, so DashBoardItems stays
 * null when a sender omits it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices
{
    /// <summary>
    /// A dashboard with the items the add-in can bind a bookmark to.
    /// </summary>
    [DataContract(Namespace = "http://ixteVo.de/Objectif/Components/OfficeCoreComponent/OfficeServices")]
    public class DashBoardInfo
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public List<DashBoardItemInfo> DashBoardItems { get; set; }
    }

    [DataContract(Namespace = "http://ixteVo.de/Objectif/Components/OfficeCoreComponent/OfficeServices")]
    public class DashBoardItemInfo
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Type is free text; nothing here limits its values.
        /// </summary>
        [DataMember]
        public string Type { get; set; }
    }
}
