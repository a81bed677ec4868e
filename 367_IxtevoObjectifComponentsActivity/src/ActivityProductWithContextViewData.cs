/*
 * Carries an activity together with what a grid needs to show it: a display name, grid column
 * definitions, customized view settings, a stereotype hierarchy string and a free-form value bag.
 * Only members marked DataMember belong to the data contract, and all six are marked here.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ActivityProductWithContextViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ActivityTreeViewData Activity { get; set; }

        /// <summary>
        /// Values are typed as Object, so DataContractSerializer can only write types it already
        /// knows or that are registered as known types.
        /// </summary>
        [DataMember]
        public Dictionary<String, Object> AdditionalValues { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CustomizedViewTypeSettingsViewData Settings { get; set; }

        [DataMember]
        public String StereoTypeHierarchy { get; set; }
    }
}
