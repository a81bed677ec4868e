using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    /// <summary>
    /// Result of testing a mailbox configuration against its server.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ProjectMailboxConfigurationTestResultData : ViewData
    {
        #region Properties
        /// <summary>
        /// Flag that determines if the tested connection is successful and is considered a valid configuration.
        /// </summary>
        [DataMember]
        public bool IsConfigurationValid { get; set; }
        /// <summary>
        /// A message that describes the error that led to the IsConfigurationValid == false.
        /// </summary>
        [DataMember]
        public string ConnectionError { get; set; }
        #endregion
    }
}
