namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// ViewData used in the SelectOrganizationViewGroupDialog to have an organisation root element
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectViewGroupDialogOrganizationRootViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Name of the root element of the organisation hierarchy = SystemDesign name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// StereoType of the root element of the organisation hierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// StereoTypeId of the root element of the organisation hierarchy
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// StereoTypeHierarchy of the root element of the organisation hierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// All ViewGroup of the project
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> ViewGroups { get; set; }
        #endregion
    }
}
