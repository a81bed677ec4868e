/*
 * Dialog data for viewing or editing one database user. It holds identity and contact fields,
 * login and licence state, a photo, export/import rights, password rules and the granted employee
 * data authorizations. Because it implements IPasswordSettingsViewWithPasswordHistoryViewData, the
 * password-policy and history members must keep the names and types that interface requires. The
 * element state, password histories and authorizations are nested views marked with the
 * framework's child-view attributes.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class DatabaseUserDialogData : ViewData, IPasswordSettingsViewWithPasswordHistoryViewData
    {
        [DataMember]
        public string Login { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public bool IsDisabled { get; set; }

        [DataMember]
        public bool IsAdministrator { get; set; }

        [DataMember]
        public bool IsWindowsAuthenticationMode { get; set; }
        
        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public bool IsCurrentUserEdit { get; set; }

        /// <summary>
        /// Photo is a raw byte array. DataContractSerializer writes it as base64 text, so a
        /// 30,000-byte image becomes 40,000 characters in the message.
        /// </summary>
        [DataMember]
        public byte[] Photo { get; set; }

        [DataMember]
        public bool CanLogin { get; set; }
        
        [DataMember]
        public string EMail { get; set; }
        
        [DataMember]
        public string Initials { get; set; }
        
        [DataMember]
        public string Phone { get; set; }
        
        [DataMember]
        public string Mobile { get; set; }

        [DataMember]
        public bool IsNamedUserLicenseAssigned { get; set; }

        /// <summary>
        /// The same long count appears on DatabaseUsersViewData, so both the list and the dialog
        /// can show it.
        /// </summary>
        [DataMember]
        public long CountOfLocalNamedUserLicensesOnServer { get; set; }

        [DataMember]
        [ViewDataChildView]
        public ElementStateViewData Element { get; set; }

        [DataMember]
        public ExportImportRights ExportImportRights { get; set; }

        //IPasswordSettingsViewData
        [DataMember]
        public long PasswordMinimalLength { get; set; }

        /// <summary>
        /// These three boolean rules and PasswordMinimalLength form the password policy sent to the
        /// dialog. They are plain data, and nothing in this class checks a Password value against
        /// them.
        /// </summary>
        [DataMember]
        public bool PasswordHasToContainANumber { get; set; }

        [DataMember]
        public bool PasswordHasToContainASpecialCharacter { get; set; }

        [DataMember]
        public bool PasswordHasToContainASmallAndACapitalLetter { get; set; }

        //IPasswordSettingsViewWithPasswordHistoryViewData
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PasswordHistoryViewData> PasswordHistories { get; set; }

        /// <summary>
        /// The flag and the day count complete the password-history part of the interface alongside
        /// PasswordHistories. The period is a whole number of days held as a long.
        /// </summary>
        [DataMember]
        public bool PasswordHasToBeDifferentToPasswordHistory { get; set; }

        [DataMember]
        public long ValidationPeriodOfStoredPasswordHistoryInDays { get; set; }

        /// <summary>
        /// A second child-view collection alongside PasswordHistories; an unset collection stays
        /// null.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<EmployeeDataAuthorizationViewData> GrantedEmployeeDataAuthorizations { get; set; }
    }
}
