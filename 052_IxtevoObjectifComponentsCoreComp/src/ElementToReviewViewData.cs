namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents a Element to Review.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ElementToReviewViewData : ViewData
    {
        /// <summary>
        ///    Gets or sets the Name of this element
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        ///    Gets or sets the Name of the Stereotype of this element
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        ///    Gets or sets the id of the StereoType of this element
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Data contract member with no summary; it travels alongside Name and StereoTypeId. It is
        /// kept separate from Name, so clients must not assume the two hold the same text.
        /// </summary>
        [DataMember]
        public string Identifier { get; set; }

    }
}
