namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Runs an operation of a model service. A model service is found by its id, the full name of
    /// its class (a public <see cref="IModelService"/> with a parameterless constructor).
    /// </summary>
    public static class ModelServiceFactory
    {
        private static readonly Lazy<Dictionary<string, Type>> _serviceTypes = new Lazy<Dictionary<string, Type>>(
            () => KnownTypes.GetImplementations(typeof(IModelService))
                            .Where(t => t.GetConstructor(Type.EmptyTypes) != null)
                            .GroupBy(t => t.FullName)
                            .ToDictionary(g => g.Key, g => g.First()));

        public static bool TryGetModelService(RiaSession session, string serviceId, out IModelService modelService)
        {
            Type serviceType;
            modelService = serviceId != null && _serviceTypes.Value.TryGetValue(serviceId, out serviceType)
                ? (IModelService)Activator.CreateInstance(serviceType)
                : null;
            return modelService != null;
        }

        public static ViewData ExecuteCommand(RiaSession session, string serviceId, string operationId, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter = null)
        {
            IModelService modelService;
            if (!TryGetModelService(session, serviceId, out modelService))
            {
                throw new ArgumentException(string.Format("Unknown model service '{0}'.", serviceId), "serviceId");
            }
            return modelService.ExecuteCommand(operationId, session, contextEntity, inputViewDatas ?? new List<ViewData>(), filter ?? new List<Filter>());
        }
    }
}
