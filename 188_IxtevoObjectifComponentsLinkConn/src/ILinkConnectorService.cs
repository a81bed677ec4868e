/*
 * Declares a WCF service contract for a link connector: checking whether a client is connected to
 * an endpoint address, opening a ProductlineLink, activating the client window, checking whether
 * the service is available and reading instance information. Every operation declares the same
 * four fault contracts, so callers can receive GeneralFault, MultiUserFault, SystemChangedFault or
 * AggregateFault as typed faults.
 */
using Ixtevo.RiaFramework.RiaServiceFaults;
using System.ServiceModel;

namespace Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorBase
{
	[ServiceContract]
	public interface ILinkConnectorService
	{
		[OperationContract]
		[FaultContract(typeof(GeneralFault))]
		[FaultContract(typeof(MultiUserFault))]
		[FaultContract(typeof(SystemChangedFault))]
		[FaultContract(typeof(AggregateFault))]
		bool IsClientConnectedToEndpointAddress(string endpointAdress);

		[OperationContract]
		[FaultContract(typeof(GeneralFault))]
		[FaultContract(typeof(MultiUserFault))]
		[FaultContract(typeof(SystemChangedFault))]
		[FaultContract(typeof(AggregateFault))]
		void OpenProductlineLink(ProductlineLink productlineLink);

		[OperationContract]
		[FaultContract(typeof(GeneralFault))]
		[FaultContract(typeof(MultiUserFault))]
		[FaultContract(typeof(SystemChangedFault))]
		[FaultContract(typeof(AggregateFault))]
		bool TryActivateClientWindow();

		[OperationContract]
		[FaultContract(typeof(GeneralFault))]
		[FaultContract(typeof(MultiUserFault))]
		[FaultContract(typeof(SystemChangedFault))]
		[FaultContract(typeof(AggregateFault))]
		bool IsLinkConnectorServiceAvailable();

		/// <summary>
		/// The three strings come back as out parameters, which WCF returns in the reply alongside
		/// the bool result.
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(GeneralFault))]
		[FaultContract(typeof(MultiUserFault))]
		[FaultContract(typeof(SystemChangedFault))]
		[FaultContract(typeof(AggregateFault))]
		bool TryGetInstanceInfo(out string endpointBaseAdress, out string contextName, out string productName);

	}
}
