/*
 * A WebClient that applies TimeoutMillis to every request it creates, which lets each query choose
 * its own timeout.
 */
using System;
using System.Net;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.Communication
{
    class ExtendedWebClient : WebClient
    {
        public int TimeoutMillis { get; set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // The timeout is set only when the base class returned a request.
            if (request != null)
            {
                request.Timeout = this.TimeoutMillis > 0 ? this.TimeoutMillis : -1; // No/negative timeout -> Infinite 
            }

            return request;
        }
    }
}
