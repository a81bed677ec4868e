namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents a password history of a user
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class PasswordHistoryViewData : ViewData
    {
        /// <summary>
        /// Hashed value of password
        /// </summary>
        [DataMember]
        public byte[] PasswordHash { get; set; }

        /// <summary>
        /// Salt value of password
        /// </summary>
        [DataMember]
        public byte[] PasswordSalt { get; set; }
    }
}
