/*
 * Hooks the forms services component into component initialization; its single step calls
 * FormXmlSerializerBase.ForceInitialize whenever Initialize is invoked.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices
{
    /// <inheritdoc cref="IComponentInitializer"/>
    public class FormsServicesInitializer : IComponentInitializer
    {
        /// <inheritdoc cref="IComponentInitializer.Initialize"/>
        public void Initialize()
        {
            FormXmlSerializerBase.ForceInitialize();
        }
    }
}
