namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents configuration view data for ai assistants.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementConfigurableAiAssistantsViewData : ViewData
    {
        /// <summary>
        ///    Gets or sets the name of the context element's stereotype.
        /// </summary>
        [DataMember]
        public string ContextElementStereoTypeName { get; set; }

        /// <summary>
        ///    Gets or sets the Name of the assistant
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///    Gets or sets the id of the ContextElement  StereoType
        /// </summary>
        [DataMember]
        public EntityId ContextElementStereoTypeId { get; set; }
    }
}
