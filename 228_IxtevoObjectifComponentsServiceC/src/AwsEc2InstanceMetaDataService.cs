using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Web.Script.Serialization;

namespace Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions
{
    public static class AwsEc2InstanceMetaDataService
    {
        /// <summary>
        /// The metadata host, "http://instance-data/" on an instance; the app setting
        /// AwsEc2InstanceMetaDataAddress names another one (a stand-in on this machine).
        /// </summary>
        private static readonly string _metaDataAddress = ConfigurationManager.AppSettings["AwsEc2InstanceMetaDataAddress"] ?? "http://instance-data/";

        /// <summary>
        /// Stays null while the static constructor is still probing, so that probe call is not
        /// blocked by the false check in the metadata methods. After construction it holds the
        /// probe result for the rest of the process.
        /// </summary>
        private static readonly bool? _machineIsAwsEc2Instance;

        static AwsEc2InstanceMetaDataService()
        {
            string instanceId;

            // This is the only place the flag is set. The detection runs once per process, on
            // first use of the class, and costs one HTTP attempt against the metadata host.
            _machineIsAwsEc2Instance = TryGetInstanceId(out instanceId);
        }

        /// <summary>
        /// Gets the value indicating if the server agent is running on a Aws EC2 instance server.
        /// </summary>
        public static bool MachineIsAwsEc2Instance
        {
            get
            {
                // Read before the probe has finished, the value is null and this returns false.
                return _machineIsAwsEc2Instance.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Tries to get the instance id of the machine the server agent is running on.
        /// </summary>
        /// <param name="instanceId">The value is set with the instance id if function returns true.</param>
        /// <returns>True means the machine the server agent is running on is an AWS EC2 instance and the instance id
        /// could be retrieved.</returns>
        public static bool TryGetInstanceId(out string instanceId)
        {
            return TryGetMetaData("instance-id", out instanceId);
        }

        /// <summary>
        /// Tries to get the public ip address of the machine the server agent is running on.
        /// </summary>
        /// <returns>True means the machine the server agent is running on is an AWS EC2 instance and the public ip address
        /// could be retrieved.</returns>
        public static bool TryGetPublicIp(out string publicIp)
        {
            return TryGetMetaData("public-ipv4", out publicIp);
        }

        /// <summary>
        /// Tries to get the private ip address of the machine the server agent is running on.
        /// </summary>
        /// <returns>True means the machine the server agent is running on is an AWS EC2 instance and the private ip address
        /// could be retrieved.</returns>
        public static bool TryGetPrivateIp(out string privateIp)
        {
            return TryGetMetaData("local-ipv4", out privateIp);
        }

        /// <summary>
        /// Tries to get the availability zone of the machine the server agent is running on.
        /// </summary>
        /// <param name="availabilityZone">The availability zone of the machine the server agent is running on if the return value
        /// is True.</param>
        /// <returns>True means the machine the server agent is running on is an AWS EC2 instance and the availability zone
        /// could be retrieved.</returns>
        public static bool TryGetAvailabilityZone(out string availabilityZone)
        {
            return TryGetMetaData("placement/availability-zone", out availabilityZone);
        }

        /// <summary>
        /// Tries to get the account id of the aws account owning the machine the server agent is running on.
        /// </summary>
        /// <param name="accountId">The account id of the AWS account owning the machine the server agent is running on if the return value
        /// is True.</param>
        /// <returns>True means the machine the server agent is running on is an AWS EC2 instance and the account
        /// id could be retrieved.</returns>
        public static bool TryGetAwsAccountId(out string accountId)
        {
            // Set before any early return so callers always get a non-null string. On failure it
            // is empty, never null.
            accountId = string.Empty;

            Dictionary<string, object> properties;

            if (!TryGetInstanceIdentityDocument(out properties))
                return false;

            object accountIdAsObj;

            if (!properties.TryGetValue("accountId", out accountIdAsObj))
                return false;

            if (accountIdAsObj != null)
                accountId = accountIdAsObj.ToString();
            
            // A present but null or empty accountId counts as failure, so true always comes with a
            // non-empty id.
            return !string.IsNullOrEmpty(accountId);
        }

        /// <summary>
        /// Gets a meta data value of the instance the server agent is running on.
        /// </summary>
        /// <param name="name">The name of the meta data.</param>
        /// <param name="result">The meta data value.</param>
        /// <returns>True means success.</returns>
        public static bool TryGetMetaData(string name, out string result)
        {
            // The host name must resolve inside the instance. Elsewhere the request fails and the
            // catch turns it into false.
            string METADATA_BASE_URI = _metaDataAddress + "latest/meta-data/";

            result = null;

            // Short-circuits every later call on a machine that failed the probe, so no request is
            // sent. The null state still lets the constructor's own call through.
            if (_machineIsAwsEc2Instance == false)
                return false;

            var success = false;

            try
            {
                // No timeout is set here, so on a network where the host hangs instead of failing
                // fast, the first use of this class blocks for WebClient's default timeout.
                var client = new WebClient();
                
                result = client.DownloadString(METADATA_BASE_URI + name);
                
                success = true;
            }
            catch
            {
                // Any failure, whether DNS, HTTP status or network, is reported only as false. The
                // result stays null unless DownloadString had already returned.
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Gets the document containing the instance identity of the instance the server agent is running on.
        /// </summary>
        /// <param name="instanceIdentityProperties">The properties of the document.</param>
        /// <returns>True means success.</returns>
        public static bool TryGetInstanceIdentityDocument(out Dictionary<string, object> instanceIdentityProperties)
        {
            string METADATA_BASE_URI = _metaDataAddress + "latest/dynamic/instance-identity/document";

            // Starts as an empty dictionary so callers can index it even on failure. A failed
            // deserialization leaves this empty instance in place.
            instanceIdentityProperties = new Dictionary<string, object>();

            // Unlike TryGetMetaData, this is never called from the static constructor. It only
            // reaches the flag once the probe has set it.
            if (_machineIsAwsEc2Instance == false)
                return false;

            var success = false;

            try
            {
                var client = new WebClient();

                var result = client.DownloadString(METADATA_BASE_URI);

                var serializer = new JavaScriptSerializer();

                // The document is JSON, so each value is whatever JavaScriptSerializer produced
                // (string, number, nested dictionary). Callers convert it with ToString.
                instanceIdentityProperties = serializer.Deserialize<Dictionary<string, object>>(result);

                success = true;
            }
            catch
            {
                success = false;
            }

            return success;
        }
    }
}
