using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Root data of the time-scaled activity cost table. ActivityCostRowView is the top row; its
    /// AdditionalChildRows hold further rows. ScaledCostSettings carries the interval and the time
    /// scale the columns are built from. DefinedColumnCount is a long count of columns, kept apart
    /// from GridColumns. ProjectStartDate and ProjectEndDate are non-nullable, so an unset value
    /// travels as DateTime.MinValue.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityWithCostViewData : ViewData
    {
        /// <summary>
        /// Root view for the ActivityCostRow which is stored in AdditionalChildRows.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ActivityCostRowViewData ActivityCostRowView { get; set; }

        /// <summary>
        /// Gets the settings used to create the viewdata
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public TreeQueryComponent.TreeQueryViewDatas.CustomizedViewTypeSettingsViewData Settings { get; set; }

        /// <summary>
        /// Additional values for the serverside calculation / agenda API
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        /// <value>
        /// The Name
        /// </value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets GridColumns
        /// </summary>
        /// <value>
        /// The GridColumns
        /// </value>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<TreeQueryComponent.TreeQueryViewDatas.GridColumnViewData> GridColumns { get; set; }

        /// <summary>
        /// Current settings for scaled cost table
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public ScaledCostSettingsViewData ScaledCostSettings { get; set; }

        /// <summary>
        /// DefinedColumnCount
        /// </summary>
        /// <value>
        /// The DefinedColumnCount
        /// </value>
        [DataMember]
        public long DefinedColumnCount { get; set; }

        /// <summary>
        /// Gets or sets the project end date
        /// </summary>
        [DataMember]
        public DateTime ProjectEndDate { get; set; }

        /// <summary>
        /// Gets or sets the project start date
        /// </summary>
        [DataMember]
        public DateTime ProjectStartDate { get; set; }

        /// <summary>
        /// Gets or sets the part of the stereotypehierarchy of the activity view data
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
