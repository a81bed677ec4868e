namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Represents the view data of the ReAuthentication Dialog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ReAuthenticationDialogData : ViewData
    {
        /// <summary>
        /// Gets or sets the login.
        /// </summary>
        [DataMember]
        public string Login { get; set; }

        /// <summary>
        /// Gets or sets the predefined password.
        /// </summary>
        [DataMember]
        public string Password { get; set; }
    }
}
