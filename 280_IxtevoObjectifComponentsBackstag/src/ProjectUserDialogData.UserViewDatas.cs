/*
 * Holds the user data of a project user dialog. The outer user object has rights, a default root
 * path, a region id, the list of available regions and a nested database user. The database user
 * carries the login, contact details, photo, authentication mode, password and the password rules
 * that the password must meet.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectUserDialogDatabaseUserViewData : ViewData, IPasswordSettingsViewData
    {
        #region Properties
        [DataMember]
        public string Login { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public bool IsDisabled { get; set; }

        [DataMember]
        public byte[] Photo { get; set; }

        [DataMember]
        public string EMail { get; set; }

        [DataMember]
        public string Initials { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string Mobile { get; set; }

        [DataMember]
        public bool IsWindowsAuthenticationMode { get; set; }

        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// These are non-nullable counterparts of the nullable rules in PasswordSettingsViewData.
        /// Filling them from there needs an explicit choice for null, because reading Value of an
        /// empty nullable throws.
        /// </summary>
        [DataMember]
        public long PasswordMinimalLength { get; set; }

        [DataMember]
        public bool PasswordHasToContainANumber { get; set; }

        [DataMember]
        public bool PasswordHasToContainASpecialCharacter { get; set; }

        [DataMember]
        public bool PasswordHasToContainASmallAndACapitalLetter { get; set; }
        #endregion Properties
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ProjectUserDialogUserViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Rights travel as a raw long that this type does not interpret.
        /// </summary>
        [DataMember]
        public long Rights { get; set; }

        [DataMember]
        public string DefaultRootPath { get; set; }

        /// <summary>
        /// Holds one region id while AllAvailableGeographicalRegions lists the choices, and nothing
        /// here checks that the id is among them.
        /// </summary>
        [DataMember]
        public EntityId GeographicalRegionId { get; set; }

        [DataMember, ViewDataChildView]
        public ProjectUserDialogDatabaseUserViewData DatabaseUser { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<GeographicalRegionViewData> AllAvailableGeographicalRegions { get; set; }
        #endregion Properties
    }
}
