/*
 * A component startup hook whose only work is calling FormXmlSerializerBase.ForceInitialize, so
 * the form XML serializer is set up when the component initializes.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.XmlSerialization.Versions;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    public class FormsViewModelsInitializer : IComponentInitializer
    {
        public void Initialize()
        {
            FormXmlSerializerBase.ForceInitialize();
        }
    }
}
