/*
 * Describes one artefact property for display and mapping: its name, display texts, unit, default
 * value, mapped flag, parent stereotype and a set of values keyed by long.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class ArtefactPropertyViewData : ViewData
    {
        [DataMember]
        public string ArtefactPropertyName { get; set; }

        [DataMember]
        public string ArtefactDisplayName { get; set; }

        [DataMember]
        public string DefaultValue { get; set; }

        [DataMember]
        public bool IsMapped { get; set; }

        /// <summary>
        /// Keys are long and values are strings. The dictionary is null until it is assigned, so
        /// readers check it before enumerating.
        /// </summary>
        [DataMember]
        public Dictionary<long, string> PropertyValues { get; set; }

        [DataMember]
        public string ArtefactPropertyUnit { get; set; }

        [DataMember]
        public string ArtefactDisplayKey { get; set; }

        [DataMember]
        public EntityId ParentStereotypeId { get; set; }
    }
}
