using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    /// <summary>
    /// Everything the project dialog needs in one round trip: settings, references, costs, budgets
    /// and calendar file options.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ProjectDialogData : ViewData
    {
        [DataMember]
        public ElementVariationConfigurationViewData ElementVariationConfiguration { get; set; }

        [DataMember]
        public ViewDataCollection<ProjectDialogResourceRequestViewData> ResourceRequests { get; set; }

        /// <summary>
        /// Fully qualified to select the backstage region type, the same one the organization
        /// dialog imports.
        /// </summary>
        [DataMember]
        public ViewDataCollection<BackstageComponent.BackstageViewDatas.GeographicalRegionViewData> AllAvailableGeographicalRegions { get; set; }

        [DataMember]
        public ElementStateViewData Element { get; set; }

        [DataMember]
        public ViewDataCollection<RemoteProjectViewData> RemoteProjectReferences { get; set; }

        [DataMember]
        public ViewDataCollection<ProjectReferenceViewData> ProjectReferences { get; set; }

        [DataMember]
        public ViewDataCollection<CostCategoryViewData> CostCategories { get; set; }

        /// <summary>
        /// Held as the base ViewData type, so derived rate types must be known to the serializer to
        /// cross the wire.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> HourlyRates { get; set; }

        [DataMember]
        public ViewDataCollection<ProjectBudgetViewData> Budgets { get; set; }

        /// <summary>
        /// Property name differs from its type, and DataMember uses the property name on the wire.
        /// </summary>
        [DataMember]
        public IcsFileSettingsViewData IcsFileSettingsView { get; set; }
    }
}
