/*
 * Holds a named product hierarchy for an organization: view settings, tree nodes of directory
 * products, grid columns, a stereotype hierarchy string and a free-form value bag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ProductComponent/ProductViewDatas")]
    public class OrganizationProductHierarchyViewData : ViewData
    {
        [DataMember, ViewDataChildView]
        public CustomizedViewTypeSettingsViewData Settings { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<DirectoryProductTreeViewData> DirectoryProducts { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Values are typed object. Under DataContract serialization, any runtime type stored here
        /// must be serializable and known to the serializer, or serialization fails.
        /// </summary>
        [DataMember]
        public Dictionary<string, object> AdditionalValues { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }
    }
}
