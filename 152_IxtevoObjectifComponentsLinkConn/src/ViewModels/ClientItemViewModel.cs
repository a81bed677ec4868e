/*
 * Immutable list entry for the client selection dialog. It holds a name, a product name, an
 * endpoint base address and an optional service channel. The dialog treats a null channel as a
 * request to start a new client, and a non-null channel as an already open client to reuse.
 */
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnector.ViewModels
{
    public class ClientItemViewModel
    {
        private string _name;
        private string _productName;
        private string _endpointBaseAdress;
        private ILinkConnectorService _linkConnectorChannel;

        public string Name => _name;

        public string ProductName => _productName;

        public string EndpointBaseAdress => _endpointBaseAdress;

        public ILinkConnectorService LinkConnectorChannel => _linkConnectorChannel;

        public ClientItemViewModel(string endpointBaseAdress, string name, string productName, ILinkConnectorService linkConnectorChannel)
        {
            _endpointBaseAdress = endpointBaseAdress;
            _name = name;
            _productName = productName;
            _linkConnectorChannel = linkConnectorChannel;
        }
    }
}
