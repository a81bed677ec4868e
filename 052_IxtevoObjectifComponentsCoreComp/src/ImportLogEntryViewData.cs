/*
 * One entry of an import log: the element's name and stereotype, a log text with the color to show
 * it in, and a list of detail lines.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ImportLogEntryViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string LogText { get; set; }

        /// <summary>
        /// Uses System.Drawing.Color, so both ends of the contract need that type available to
        /// serialize it.
        /// </summary>
        [DataMember]
        public System.Drawing.Color LogTextColor { get; set; }

        [DataMember]
        public List<string> Details { get; set; }
    }
}
