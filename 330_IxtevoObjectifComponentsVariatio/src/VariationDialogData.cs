/*
 * Carries a dialog's element, name and tab position string through data-contract serialization,
 * with no logic or validation of its own.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas {
    /// <summary>
    /// Both ends of the exchange must use this same contract namespace for the data to deserialize.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/VariationComponent/VariationViewDatas")]
    public class VariationDialogData : ViewData {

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
