namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents the elements with children that can be extended by a extension, specific to the context-element.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementsWithExtensionsViewData : ViewData
    {
        /// <summary>
        ///    Gets or sets ElementsWithExtensions
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementWithExtensionsViewData> ElementsWithExtensions { get; set; }
    }
}
