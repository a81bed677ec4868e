/*
 * Describes calculated functional scopes as a serializable tree. A collection object holds scope
 * configs, and each config has a name, a list of stereotype configurations and a list of further
 * configs of its own type, so nesting can go to any depth.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CalculatedFunctionalScopesCollectionViewData : ViewData
    {
        #region Properties
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<CalculatedFunctionalScopeConfigViewData> CalculatedFunctionalScopes { get; set; }
        #endregion Properties
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CalculatedFunctionalScopeConfigViewData : ViewData
    {
        #region Properties

        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData> CalculatedStereotypeConfigurations { get; set; }
        #endregion Properties

        #region Properties

        /// <summary>
        /// The element type is this same class, so each included config may itself include configs,
        /// and only the data limits how deep the tree goes.
        /// </summary>
        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<CalculatedFunctionalScopeConfigViewData> IncludedCalculatedFunctionalScopeConfigs { get; set; }
        #endregion Properties
    }
}
