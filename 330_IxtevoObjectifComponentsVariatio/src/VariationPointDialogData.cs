/*
 * Carries the same element, name and tab position string as VariationDialogData, but as a distinct
 * contract type, so the two are not interchangeable when serialized.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas {
    [DataContract(Namespace ="http://Ixtevo.example/Objectif/Components/VariationComponent/VariationViewDatas")]
    public class VariationPointDialogData : ViewData
    {
        /// <summary>
        /// These auto-properties do no checks, and any member missing from the serialized data
        /// stays at its default.
        /// </summary>
        [DataMember]
        public ElementViewData Element {
            get;
            set;
        }

        [DataMember]
        public string Name {
            get;
            set;
        }

        [DataMember]
        public string TabPositionSettings {
            get;
            set;
        }
   }
}
