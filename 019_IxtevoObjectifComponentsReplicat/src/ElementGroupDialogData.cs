#region [Using directives]

using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
    /// <summary>
    /// The element group dialog viewdata.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas")]
    public class ElementGroupDialogData : ViewData
    {
        #region [Public properties]
        /// <summary>
        /// Gets or sets the Content of the viewdata.
        /// </summary>
        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// Gets or sets the Name of the viewdata.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Element of the viewdata.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        /// <summary>
        /// Gets or sets the items of the viewdata.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementGroupItemViewData> GroupItems { get; set; }

        /// <summary>
        /// Gets or sets the TabPositionSettings of the viewdata.
        /// </summary>
        [DataMember]
        public string TabPositionSettings { get; set; }

        /// <summary>
        /// Gets or sets the Constraint of the viewdata.
        /// </summary>
        [DataMember]
        public string Constraint { get; set; }

        /// <summary>
        /// Gets or sets the ElementGroupCriteria of the viewdata.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ElementGroupCriterionViewData> ElementGroupCriteria { get; set; }

        /// <summary>
        /// Gets or sets the AdditionalChildren of the viewdata.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }
        #endregion
    }
}
