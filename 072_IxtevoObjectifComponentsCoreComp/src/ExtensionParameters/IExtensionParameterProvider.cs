/*
 * Contract that describes one extension parameter and resolves its value from a session and a
 * context element.
 */
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters
{
    public interface IExtensionParameterProvider
    {
        AvailableExtensionParameterInfo GetParameter();
        object GetParameterValue(RiaSession session, object contextElement);
    }
}
