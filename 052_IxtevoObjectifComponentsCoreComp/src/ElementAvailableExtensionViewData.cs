namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents a available Extension to an element.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementAvailableExtensionViewData : ViewData
    {
        /// <summary>
        ///    Gets or sets the Name of the Extension
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///    Gets or sets the Name of the ContextStereoType
        /// </summary>
        [DataMember]
        public string ContextStereoTypeName { get; set; }

        /// <summary>
        ///    Gets or sets the id of the ContextStereoType
        /// </summary>
        [DataMember]
        public EntityId ContextStereoTypeId { get; set; }
    }
}
