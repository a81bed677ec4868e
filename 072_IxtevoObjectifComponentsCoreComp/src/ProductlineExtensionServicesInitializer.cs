/*
 * Prepares the product-line extension services at component start by forcing initialization of
 * four services: extension parameters, virtual extension schema properties, post-deserialization
 * revisors and post-deserialization validation.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices
{
    using System.Threading.Tasks;
    using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters;
    using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionSchemaProperties;
    using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationRevisors;
    using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PostDeserializationValidation;
    using Ixtevo.RiaFramework.RiaServices;

    public class ProductlineExtensionServicesInitializer : IComponentInitializer
    {
        /// <summary>
        /// Parallel.Invoke runs the four ForceInitialize calls concurrently, with no order among
        /// them, and returns only after all of them finish; any exceptions they throw surface
        /// together as an AggregateException.
        /// </summary>
        public void Initialize()
        {
            Parallel.Invoke(
                ExtensionParameterService.ForceInitialize,
                VirtualExtensionSchemaPropertyService.ForceInitialize,
                PostDeserializationRevisorService.ForceInitialize,
                PostDeserializationValidationService.ForceInitialize);
        }
    }
}
