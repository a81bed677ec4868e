/*
 * Client-side implementation of the credential service interface that forwards each call to a
 * remote WCF service. Every call builds its own BasicHttpBinding channel to the constructor's base
 * address plus "/UserCredentialService". It then invokes the operation and closes the channel. On
 * any exception it aborts the channel if one was created and swallows the error, so callers never
 * see communication failures.
 */
using System;
using Ixtevo.RiaFramework.RiaViewData;
using System.ServiceModel;

namespace Ixtevo.RiaFramework.RiaWebServiceClient
{
    #region using

    using RiaServiceInterface;

    #endregion

    /// <summary>
    /// RiaUserCredentialService
    /// </summary>
    public class RiaUserCredentialService : IRiaUserCredentialService
    {
        /// <summary>
        /// Base address only; the service path is appended on each call.
        /// </summary>
        private string _endpointAdress;

        /// <summary>
        /// Initializes a new instance of the <see cref="RiaUserCredentialService"/> class.
        /// </summary>
        /// <param name="endpointAdress">The endpoint adress.</param>
        /// <exception cref="System.ArgumentNullException">endpointAdress</exception>
        public RiaUserCredentialService(string endpointAdress)
        {
            if (endpointAdress == null) throw new ArgumentNullException(nameof(endpointAdress));
            _endpointAdress = endpointAdress;
        }

        public bool RequestPasswordReset(string login)
        {
            IRiaUserCredentialService client = null;
            try
            {
                // For a base address "X" this yields "X/UserCredentialService"; a base ending in a
                // slash gives a double slash.
                var riaServiceEndpointAddress =
                    new EndpointAddress(string.Format("{0}/UserCredentialService", _endpointAdress));
                var binding = new BasicHttpBinding();
                var channelFactory =
                    new ChannelFactory<IRiaUserCredentialService>(
                        binding,
                        riaServiceEndpointAddress);
                // The proxy from CreateChannel also implements ICommunicationObject, which is why
                // the casts for Close and Abort work.
                client = channelFactory.CreateChannel();
                var result = client.RequestPasswordReset(login);
                ((ICommunicationObject)client).Close();
                return result;
            }
            catch (Exception)
            {
                // client is still null if the failure came before CreateChannel returned. Abort is
                // used rather than Close because Close on a faulted channel can itself throw.
                if (client != null)
                {
                    ((ICommunicationObject)client).Abort();
                }

                // A false here cannot be told apart from a false answer sent by the service.
                return false;
            }
        }

        public void LogFailedLoginAttempt(string login, ConnectedApplicationClientInfo connectedApplicationClientInfo, long loginAttemptId)
        {
            IRiaUserCredentialService client = null;
            try
            {
                var riaServiceEndpointAddress = new EndpointAddress(string.Format("{0}/UserCredentialService", _endpointAdress));
                var binding = new BasicHttpBinding();
                var channelFactory = new ChannelFactory<IRiaUserCredentialService>(binding, riaServiceEndpointAddress);
                client = channelFactory.CreateChannel();
                // Nothing is returned and failures are dropped, so a failed log call is silent to
                // the caller.
                client.LogFailedLoginAttempt(login, connectedApplicationClientInfo, loginAttemptId);
                ((ICommunicationObject)client).Close();
            }
            catch (Exception)
            {
                if (client != null)
                {
                    ((ICommunicationObject)client).Abort();
                }
            }
        }
    }
}
