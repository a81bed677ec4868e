/*
 * Extends FormulaConfigurationContentViewData with count-elements settings: collections of
 * stereotype, state and property type entries and a CountRecursive flag. Because it derives from
 * the content base class, it fits the FormulaConfigurationContent slot of
 * ConfigureFormulaPropertyTypeDialogData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class CountElementsFormulaPropertyTypeConfigurationViewData : FormulaConfigurationContentViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CountElementsConfigurationStereoTypeViewData> StereoTypes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CountElementsConfigurationStateViewData> States { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CountElementsConfigurationPropertyTypeViewData> PropertyTypes { get; set; }

        /// <summary>
        /// Defaults to false when it is not set.
        /// </summary>
        [DataMember] public bool CountRecursive { get; set; }
    }
}
