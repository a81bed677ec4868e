namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Collections.Generic;
    using System.Data;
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

        /// <summary>
        /// The isolation level a request that runs the operation begins its transaction with: the
        /// one an <see cref="IsolationLevelAttribute"/> of the service names for the operation id,
        /// else ReadCommitted.
        /// </summary>
        public static IsolationLevel GetIsolationLevel(string serviceId, string operationId)
        {
            Type serviceType;
            var attribute = serviceId != null && _serviceTypes.Value.TryGetValue(serviceId, out serviceType)
                ? serviceType.GetCustomAttributes(typeof(IsolationLevelAttribute), true).Cast<IsolationLevelAttribute>().FirstOrDefault(a => a.OperationId == operationId)
                : null;
            return attribute == null ? IsolationLevel.ReadCommitted : attribute.Level;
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

    /// <summary>
    /// The isolation level of the transaction in which an operation of a model service runs
    /// (looked up by the operation id the service dispatches on).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class IsolationLevelAttribute : Attribute
    {
        public IsolationLevelAttribute(string operationId, IsolationLevel level)
        {
            this.OperationId = operationId;
            this.Level = level;
        }

        public string OperationId { get; private set; }

        public IsolationLevel Level { get; private set; }
    }
}
