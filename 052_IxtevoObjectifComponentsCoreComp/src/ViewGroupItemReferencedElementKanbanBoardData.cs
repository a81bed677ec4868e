namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// This data is used for kanban board views.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedElementKanbanBoardData : ViewData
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
        ///    Gets or sets the StereotypeHierarchy
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
