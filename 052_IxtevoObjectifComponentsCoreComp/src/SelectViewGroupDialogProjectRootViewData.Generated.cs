namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// ViewData used in the selectviewgroupdialog to have a project root element
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectViewGroupDialogProjectRootViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Name of the root element of the project hierarchy = SystemDesign name
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// StereoType of the root element of the project hierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// StereoTypeId of the root element of the project hierarchy
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// StereoTypeHierarchy of the root element of the project hierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// All root ViewGroup of the project
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> ViewGroups { get; set; }
        #endregion
    }
}
