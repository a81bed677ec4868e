/*
 * Organization settings as exchanged with its dialog: names, note, currency unit, font defaults,
 * grid paging, tab positions, deletion protection and region id. It also carries the list of all
 * geographical regions and an ElementViewData for the element itself.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class OrganizationDialogData : ViewData
    {
        [DataMember]
        public string CurrencyUnit { get; set; }

        [DataMember]
        public string DefaultFontName { get; set; }

        /// <summary>
        /// Nullable, so an unset font size travels as null rather than 0.
        /// </summary>
        [DataMember]
        public double? DefaultFontSize { get; set; }

        [DataMember]
        public bool DeleteProtectionDisabled { get; set; }

        /// <summary>
        /// An EntityId sent alongside AllAvailableGeographicalRegions, which lists backstage region
        /// view data in the same payload.
        /// </summary>
        [DataMember]
        public EntityId GeographicalRegionId { get; set; }

        /// <summary>
        /// Both paging settings are nullable, so null stays distinct from a size of 0 or a flag of
        /// false.
        /// </summary>
        [DataMember]
        public long? GridPagingDefaultSize { get; set; }

        [DataMember]
        public bool? GridPagingIsEnabled { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public string SourceTemplateName { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }

        [DataMember]
        public ViewDataCollection<GeographicalRegionViewData> AllAvailableGeographicalRegions { get; set; }

        [DataMember]
        public ElementViewData Element { get; set; }
    }
}
