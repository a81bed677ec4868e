/*
 * Gathers the data the user dialog works on into one serializable object. It includes identity and
 * contact fields, rights, region and organization data, a photo, and child lists for resource
 * pools, project assignments and hourly rates. It also holds the password policy with its history.
 * Because it implements IPasswordSettingsViewWithPasswordHistoryViewData, that interface's members
 * must be met by members of this class. No property validates or derives anything; flags such as
 * OverrideExportImportRights only sit beside the values they name.
 */
using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class UserDialogData : ViewData, IPasswordSettingsViewWithPasswordHistoryViewData
    {
        /// <summary>
        /// The rights are held as a raw long that this class does not interpret.
        /// </summary>
        [DataMember]
        public long Rights
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ResourcePoolUserViewData> ResourcePoolUsers
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ProjectAssignmentData> ProjectAssignments
        {
            get;
            set;
        }

        [DataMember]
        public bool IsAdministrator
        {
            get;
            set;
        }

        [DataMember]
        public string DefaultRootPath
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserLogin
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GeographicalRegionViewData> AllAvailableGeographicalRegions
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserFullName
        {
            get;
            set;
        }

        [DataMember]
        public bool IsWindowsAuthenticationMode
        {
            get;
            set;
        }

        /// <summary>
        /// A byte array member, which DataContractSerializer writes as base64 text in XML.
        /// </summary>
        [DataMember]
        public byte[] DatabaseUserPhoto
        {
            get;
            set;
        }
        
        /// <summary>
        /// Serialized like any other string member; this class applies none of the password rules
        /// below to it.
        /// </summary>
        [DataMember]
        public string Password
        {
            get;
            set;
        }

        [DataMember]
        public EntityId DatabaseUserId
        {
            get;
            set;
        }

        [DataMember]
        public EntityId GeographicalRegionId
        {
            get;
            set;
        }

        [DataMember]
        public bool IsCurrentUserEdit
        {
            get;
            set;
        }

        [DataMember]
        public string TabPositionSettings
        {
            get;
            set;
        }

        /// <summary>
        /// The element type is the base ViewData, so any concrete types placed here must be known
        /// to the serializer or serialization fails. This collection also uses the extension
        /// collection attribute, unlike the other lists.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> HourlyRates
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserEMail
        {
            get;
            set;
        }

        /// <summary>
        /// The currency unit is kept as a string next to ParentOrganizationId, and nothing here
        /// checks that the two match.
        /// </summary>
        [DataMember]
        public string ParentOrganizationCurrencyUnit
        {
            get;
            set;
        }

        [DataMember]
        public EntityId ParentOrganizationId
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserInitials
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserPhone
        {
            get;
            set;
        }

        [DataMember]
        public string DatabaseUserMobile
        {
            get;
            set;
        }
        
        [DataMember]
        public bool DatabaseUserIsDisabled
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element
        {
            get; 
            set;
        }

        /// <summary>
        /// ExportImportRights, OverrideExportImportRights and InheritedRights are three independent
        /// members; no code here picks a rights value based on the flag.
        /// </summary>
        [DataMember]
        public ExportImportRights ExportImportRights
        {
            get;
            set;
        }

        [DataMember]
        public bool OverrideExportImportRights
        {
            get;
            set;
        }

        [DataMember]
        public ExportImportRights InheritedRights
        {
            get;
            set;
        }

        /// <summary>
        /// A long with no bound check, so zero or negative values pass unchanged.
        /// </summary>
        [DataMember]
        public long PasswordMinimalLength
        {
            get;
            set;
        }
        [DataMember]
        public bool PasswordHasToContainANumber
        {
            get;
            set;
        }
        [DataMember]
        public bool PasswordHasToContainASpecialCharacter
        {
            get;
            set;
        }
        [DataMember]
        public bool PasswordHasToContainASmallAndACapitalLetter
        {
            get;
            set;
        }
        
        /// <summary>
        /// History entries travel in full with the dialog data; the comparison they serve is not
        /// performed in this class.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PasswordHistoryViewData> PasswordHistories 
        { 
            get; 
            set; 
        }

        [DataMember]
        public bool PasswordHasToBeDifferentToPasswordHistory
        {
            get;
            set;
        }

        /// <summary>
        /// A period counted in days as a long, so a value of 90 means ninety days; there is no
        /// range check.
        /// </summary>
        [DataMember]
        public long ValidationPeriodOfStoredPasswordHistoryInDays
        {
            get;
            set;
        }
    }
}
