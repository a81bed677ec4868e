#region Using

using System.Runtime.Serialization;

#endregion

namespace Ixtevo.RiaFramework.RiaViewData
{
    /// <summary>
    /// Contains useful information about a connected client.
    /// </summary>
    [DataContract(Namespace = "http://ixteVo.de/RiaFramework/RiaViewData")]
    public class ConnectedApplicationClientInfo
    {
        /// <summary>
        /// Ip address for machine.
        /// </summary>
        [DataMember]
        public string IpAddress { get; set; }

        /// <summary>
        /// Name of the machine.
        /// </summary>
        [DataMember]
        public string MachineName { get; set; }

        /// <summary>
        /// Client type.
        /// </summary>
        [DataMember]
        public ConnectedApplicationClientType ConnectedApplicationClientType { get; set; }
    }

    /// <summary>
    /// Undefined is the default, so a client info that was never set reads as Undefined.
    /// </summary>
    public enum ConnectedApplicationClientType
    {
        Undefined,
        DesktopClient,
        WebClient,
        MobileClient,
        ApplicationService
    }
}
