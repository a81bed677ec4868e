namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents an element with configurable AI assistants.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementWithConfigurableAiAssistantsViewData : ViewData
    {
        /// <summary>
        ///    Gets or sets the configurable AI assistants
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementConfigurableAiAssistantsViewData> ElementConfigurableAiAssistantsView { get; set; }
    }
}
