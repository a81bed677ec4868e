namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// ViewData that contains labels for all elements that comprise the multi review.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class MultiReviewElementViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Represents the name of the element.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Represents the stereotype name of the element.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Represents the current state icon.
        /// </summary>
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// Represents the current state name.
        /// </summary>
        [DataMember]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// Represents the stereotype id.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Represents the current state id.
        /// </summary>
        [DataMember]
        public EntityId CurrentStateId { get; set; }

        /// <summary>
        /// Represents the hierachy of the entity separated by slashes.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Represents the entity id.
        /// </summary>
        [DataMember]
        public EntityId ElementId { get; set; }

        /// <summary>
        /// Indicates whether a <see cref="MultiReview"/>-<see cref="Element"/> was added anew after the <see cref="MultiReview"/> already existed or not.
        /// </summary>
        [DataMember]
        public bool WasAddedNew { get; set; }

        /// <summary>
        /// An <see cref="Element"/>-<see cref="MultiReview"/> was removed.
        /// </summary>
        [DataMember]
        public bool WasRemoved { get; set; }
        #endregion
    }
}
