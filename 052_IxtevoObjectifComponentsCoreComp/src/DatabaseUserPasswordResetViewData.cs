namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents a database user password reset view data
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class DatabaseUserPasswordResetViewData : ViewData, IPasswordSettingsViewWithPasswordHistoryViewData, IPasswordSettingsViewData
    {
        /// <summary>
        /// Gets or sets the password histories.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PasswordHistoryViewData> PasswordHistories { get; set; }

        /// <summary>
        /// Password minimal length
        /// </summary>
        [DataMember]
        public long PasswordMinimalLength { get; set; }

        /// <summary>
        /// Flag determining if an password has to contain a number.
        /// </summary>
        [DataMember]
        public bool PasswordHasToContainANumber { get; set; }

        /// <summary>
        /// Flag determining if an password has to contain a special character.
        /// </summary>
        [DataMember]
        public bool PasswordHasToContainASpecialCharacter { get; set; }

        /// <summary>
        /// Flag determining if an password has to contain a small and a capital letter.
        /// </summary>
        [DataMember]
        public bool PasswordHasToContainASmallAndACapitalLetter { get; set; }

        /// <summary>
        /// Flag determining if an password has to be different to previous password histories.
        /// </summary>
        [DataMember]
        public bool PasswordHasToBeDifferentToPasswordHistory { get; set; }

        /// <summary>
        /// Gets or sets the new password.
        /// </summary>
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// Validation period of stored password histories in days
        /// </summary>
        [DataMember]
        public long ValidationPeriodOfStoredPasswordHistoryInDays { get; set; }
    }
}
