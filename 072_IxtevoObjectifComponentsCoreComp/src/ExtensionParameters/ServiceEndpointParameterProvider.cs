/*
 * Supplies the built-in "serviceEndpoint" extension parameter, described as a string, whose value
 * is CurrentEndpoint.BaseAddress read at the time of the call; neither the session nor the context
 * element is consulted.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters
{
	public class ServiceEndpointParameterProvider : IExtensionParameterProvider
	{
		public AvailableExtensionParameterInfo GetParameter()
		{
			return new AvailableExtensionParameterInfo
			{
					Name = "serviceEndpoint" ,
					SemanticNameLocalizationKey = "BuiltInExtensionParameter_ServiceEndpoint",
					Type = ExtensionParameterType.String ,
					Description = "HTTP endpoint of the application service that is running this extension function"
			};
		}

		public object GetParameterValue(RiaSession session, object contextElement)
		{
			return CurrentEndpoint.BaseAddress;
		}
	}
}
