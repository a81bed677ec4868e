namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// ViewData that represents the top level multi review ViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class MultiReviewViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Represents the name of the multi review that is being reviewed
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Represents the stereoType of the multi review that is being reviewed.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Represents the StereoType of the multi review being reviewed.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Represents the element and its state on which multi review is being conducted.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        /// <summary>
        /// Represents the full hierarchy separated with slashes.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Represents whether current user is mentioned as reviwer
        /// </summary>
        [DataMember]
        public bool CurrentUserIsReviewer { get; set; }
        #endregion
    }
}
