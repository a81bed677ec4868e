namespace Ixtevo.RiaFramework.RiaServices
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using log4net;

    /// <summary>
    /// The server's counterpart of the client's component initializer: runs every
    /// <see cref="IComponentInitializer"/> of the application's and the components' assemblies
    /// once a service host has read its endpoint settings.
    /// </summary>
    public static class ComponentInitializer
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ComponentInitializer));

        public static void InitializeComponents()
        {
            _logger.Info("Initializing ComponentInitializer ...");
            try
            {
                var actions = KnownTypes.GetImplementations(typeof(IComponentInitializer))
                    .Where(t => t.GetConstructor(Type.EmptyTypes) != null)
                    .Select(t => (Action)((IComponentInitializer)Activator.CreateInstance(t)).Initialize)
                    .ToArray();

                // As on the client: the initializers run concurrently, and the call returns once
                // all of them have completed.
                Parallel.Invoke(actions);

                _logger.Info("Initializing ComponentInitializer done.");
            }
            catch (Exception e)
            {
                // A failure, also one of an initializer, is logged and swallowed: the host starts.
                _logger.Warn(e.Message, e);
            }
        }
    }
}
