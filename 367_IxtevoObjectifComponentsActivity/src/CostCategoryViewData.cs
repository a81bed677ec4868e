using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    /// <summary>
    /// Cost category with only a name and a description; its identity comes from the ViewData base.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class CostCategoryViewData : ViewData
    {
        #region DataMember properties

        /// <summary>
        /// Gets or sets the Name
        /// </summary>
        /// <value>The Name</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        /// <value>The Description</value>
        [DataMember]
        public string Description { get; set; }

        #endregion
    }
}
