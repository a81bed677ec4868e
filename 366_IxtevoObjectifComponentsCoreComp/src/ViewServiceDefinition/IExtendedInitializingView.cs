using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition
{
    /// <summary>
    /// View that rebuilds its view model from extra XML saved with the layout;
    /// GetAdditionalSerializationInfo produces the XML that InitializeViewModel is given back.
    /// </summary>
    public interface IExtendedInitializingView
    {
        /// <summary>
        /// Initialize the view model for this view.
        /// </summary>
        ViewModel InitializeViewModel(XElement additionalSerializationInfo);

        /// <summary>
        /// Returns view model specific information for serialization
        /// </summary>
        /// <returns>view-model specific information</returns>
        XElement GetAdditionalSerializationInfo();
    }
}
