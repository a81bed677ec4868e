/*
 * Finds every exported non-abstract class that implements IComponentInitializer in the searched
 * assembly locations. It creates each one through its public parameterless constructor and runs
 * the Initialize methods at the same time with Parallel.Invoke. Types without such a constructor,
 * or whose instance does not cast to the interface, are skipped. Any exception, including one from
 * an initializer, is logged as a warning and swallowed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using log4net;

using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.RiaFramework.RiaViewModel
{
    internal static class ComponentInitializer
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ComponentInitializer));

        /// <summary>
        /// Find and initializes all the IComponentInitializer classes.
        /// </summary>
        internal static void InitializeComponents()
        {
            _logger.Info("Initializing ComponentInitializer ...");
            try
            {
                var components = AssemblyReader.GetExportedNonAbstractClasses(
                    new[] { typeof(IComponentInitializer) },
                    new[] { default(AssemblySearchOption), AssemblySearchOption.ApplicationDirectory, AssemblySearchOption.ComponentsDirectories });

                // The constructors run here, one after another, before any Initialize starts; only
                // the Initialize calls run in parallel.
                var actions = (from component in components
                               let constructorInfo = component.Type.GetConstructor(Type.EmptyTypes)
                               where constructorInfo != null
                               let componentInitializer = constructorInfo.Invoke(null) as IComponentInitializer
                               where componentInitializer != null
                               select (Action)componentInitializer.Initialize)
                    .ToList();

                // Blocks until every action has finished, in no fixed order, so initializers
                // cannot rely on one another's results. Failures from actions come out as a single
                // AggregateException, which the catch below logs. An empty array does nothing.
                Parallel.Invoke(actions.ToArray());

                _logger.Info("Initializing ComponentInitializer done.");
            }
            catch (Exception e)
            {
                // The log text is only the outer exception's message; the exception object passed
                // alongside carries the inner failures.
                _logger.Warn(e.Message, e);
            }
        }
    }
}
