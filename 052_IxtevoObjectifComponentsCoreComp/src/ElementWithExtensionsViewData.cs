namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents a element with children that can be extended by a extension, specific to the context-element.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementWithExtensionsViewData : ViewData
    {
        /// <summary>
        ///    Gets or sets AvailableExtensions
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementAvailableExtensionViewData> AvailableExtensions { get; set; }
    }
}
