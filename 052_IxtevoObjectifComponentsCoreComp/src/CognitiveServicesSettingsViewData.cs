namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents the view data of the Setting Dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class CognitiveServicesSettingsViewData : ViewData
    {
        /// <summary>
        /// Determines whether the Windows Open the QualityAssessment Output after Processing.
        /// </summary>
        [DataMember]
        public bool AutomaticallyOpenQualityAssessmentOutput { get; set; }
    }
}
