namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents the database user password reset request view data
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class DatabaseUserPasswordResetRequestViewData : ViewData
    {
        /// <summary>
        /// Gets or sets the new password
        /// </summary>
        [DataMember]
        public string NewPassword { get; set; }
    }
}
