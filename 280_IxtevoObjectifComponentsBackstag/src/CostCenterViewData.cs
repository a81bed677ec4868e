/*
 * Defines the serializable cost center contracts: a user entry with an id and a display name, a
 * cost center, a dialog variant with identical members, and a list wrapper with an
 * administrative-mode flag. The cost center and the dialog variant both nest user entries through
 * CostCenterResources, and the list wrapper nests cost centers, so a whole list and its assigned
 * users serialize as one graph.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CostCenterUserEntryViewData : ViewData
    {
        #region properties

        [DataMember]
        public EntityId UserId { get; set; }

        [DataMember]
        public string DatabaseUserFullName { get; set; }
        #endregion properties
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CostCenterViewData : ViewData
    {
        #region properties

        [DataMember]
        public bool AssignUsersAutomatically { get; set; }

        [DataMember]
        public bool IsDisabled { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<CostCenterUserEntryViewData> CostCenterResources { get; set; }

        [DataMember]
        public string ShortName { get; set; }
        #endregion properties
    }

    /// <summary>
    /// Matches CostCenterViewData member for member but is a separate type, so code that moves
    /// values between the two must copy each property, and a member added to one is not added to
    /// the other.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CostCenterDialogData : ViewData
    {
        #region properties

        [DataMember]
        public bool AssignUsersAutomatically { get; set; }

        [DataMember]
        public bool IsDisabled { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<CostCenterUserEntryViewData> CostCenterResources { get; set; }

        [DataMember]
        public string ShortName { get; set; }
        #endregion properties
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CostCentersViewData : ViewData
    {
        #region properties

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<CostCenterViewData> CostCenters { get; set; }

        /// <summary>
        /// Sent once with the list rather than once per cost center, so a single flag covers every
        /// entry.
        /// </summary>
        [DataMember]
        public bool IsAdministrativeMode { get; set; }
        #endregion properties
    }
}
