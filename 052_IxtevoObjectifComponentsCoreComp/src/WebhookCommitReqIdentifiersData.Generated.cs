namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// Requirement identifier that were extracted from a git commit message
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class WebhookCommitReqIdentifiersData : ViewData
    {
        #region Properties

        /// <summary>
        /// The extracted requirement identifier.
        /// </summary>
        [DataMember]
        public string Identifier { get; set; }
        #endregion
    }
}
