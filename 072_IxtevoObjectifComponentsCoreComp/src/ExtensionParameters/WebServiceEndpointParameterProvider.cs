/*
 * Supplies the built-in "webServiceEndpoint" extension parameter, described as a string, whose
 * value is CurrentEndpoint.WebServiceUrl read at the time of the call. The session and context
 * element are ignored, and whatever that property holds is passed through unchanged.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters
{
	public class WebServiceEndpointParameterProvider : IExtensionParameterProvider
	{
		public AvailableExtensionParameterInfo GetParameter()
		{
			return new AvailableExtensionParameterInfo
			{
					Name = "webServiceEndpoint" ,
					SemanticNameLocalizationKey = "BuiltInExtensionParameter_WebServiceEndpoint",
					Type = ExtensionParameterType.String ,
					Description = "HTTP endpoint of the connected web service instance in case there is one"
			};
		}

		public object GetParameterValue(RiaSession session, object contextElement)
		{
			return CurrentEndpoint.WebServiceUrl;
		}
	}
}
