/*
 * Holds password and login policy settings as one serializable object. Every member is nullable,
 * so each setting can be absent on its own. Several settings come in pairs of a switch and a
 * number, such as maximal age with its day count, or account locking with its allowed failed
 * logins.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class PasswordSettingsViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Nothing here ties the pairs together, since a day count may be set while its switch is
        /// false or null, so readers must check both.
        /// </summary>
        [DataMember]
        public Nullable<bool> PasswordHasMaximalAge { get; set; }

        [DataMember]
        public Nullable<long> MaximalPasswordAgeInDays { get; set; }

        [DataMember]
        public Nullable<bool> PasswordHasMinimalAge { get; set; }

        [DataMember]
        public Nullable<long> MinimalPasswordAgeInDays { get; set; }

        [DataMember]
        public Nullable<long> PasswordMinimalLength { get; set; }

        [DataMember]
        public Nullable<bool> PasswordHasToContainANumber { get; set; }

        [DataMember]
        public Nullable<bool> PasswordHasToContainASpecialCharacter { get; set; }

        [DataMember]
        public Nullable<bool> PasswordHasToContainASmallAndACapitalLetter { get; set; }

        [DataMember]
        public Nullable<bool> LockAccountAfterSpecifiedNumberOfFailedLogins { get; set; }

        [DataMember]
        public Nullable<long> AllowedNumberOfFailedLoginsBeforeLockingAccount { get; set; }

        [DataMember]
        public Nullable<bool> PasswordHasToBeDifferentToPasswordHistory { get; set; }

        [DataMember]
        public Nullable<long> ValidationPeriodOfStoredPasswordHistoryInDays { get; set; }

        /// <summary>
        /// Also nullable, so a missing value stays distinct from false.
        /// </summary>
        [DataMember]
        public Nullable<bool> IsTwoFactorAuthenticationObligatory { get; set; }
        #endregion Properties
    }
}
