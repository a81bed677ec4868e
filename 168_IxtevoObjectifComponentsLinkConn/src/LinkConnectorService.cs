/*
 * Exposes the link connector contract over WCF and forwards each call to the static
 * LinkConnectorReaderService methods, so another process can open a link in this instance or query
 * it. With PerCall instancing a new object serves each call, so only static state persists between
 * calls.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase;
using System;
using System.ServiceModel;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class LinkConnectorService : ILinkConnectorService
    {
        public static ProductlineLink ProductlineLinkToOpen;

        public bool IsClientConnectedToEndpointAddress(string endpointAdress)
        {
            // Matches only when the given string is exactly equal, case-sensitively, to the
            // connected base address and the view-model service also reports itself available.
            return endpointAdress == CoreComponent.CoreViewServices.ApplicationService.ConnectedEndpointBaseAddress && RiaFramework.RiaViewModel.ViewModelService.IsServiceAvailable();
        }

        public void OpenProductlineLink(ProductlineLink productlineLink)
        {
            LinkConnectorReaderService.OpenProductlineLink(productlineLink.Context, productlineLink.ReferencedElement);
        }

        public bool TryActivateClientWindow()
        {
            return LinkConnectorReaderService.TryActivateClientWindow();
        }

        public bool IsLinkConnectorServiceAvailable()
        {
            return true;
        }

        public bool TryGetInstanceInfo(out string endpointBaseAdress, out string contextName, out string productName)
        {
            try
            {
                LinkConnectorReaderService.TryGetInstanceInfo(out endpointBaseAdress, out contextName, out productName);
                return true;
            }
            catch (Exception)
            {
                // Any exception from the reader service clears all three outputs and reports
                // failure instead of reaching the caller.
                contextName = null;
                productName = null;
                endpointBaseAdress = null;

                return false;
            }
        }
    }
}
