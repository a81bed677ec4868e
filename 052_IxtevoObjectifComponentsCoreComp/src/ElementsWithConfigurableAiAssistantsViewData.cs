namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents the elements with configurable AI assistants.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementsWithConfigurableAiAssistantsViewData : ViewData
    {
        /// <summary>
        ///    Gets or sets the AI Assistants with configurable options
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementWithConfigurableAiAssistantsViewData> ElementWithConfigurableAiAssistantsView { get; set; }
    }
}
