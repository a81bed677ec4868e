using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Kanban board entry with its stereotype name, id and hierarchy. The ViewDataExtension
    /// attribute names the system package view data by a type string and its AdditionalChildren
    /// member. Both are matched as plain text, so renaming that type or member elsewhere silently
    /// detaches this extension.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class KanbanBoardViewData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        /// <value>The Name</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets StereoTypeName
        /// </summary>
        /// <value>The StereoType Name</value>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets StereoTypeId
        /// </summary>
        /// <value>The StereoType Id</value>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Gets StereoTypeHierarchy
        /// </summary>
        /// <value>The StereoType Hierarchy</value>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        #endregion

    }
}
