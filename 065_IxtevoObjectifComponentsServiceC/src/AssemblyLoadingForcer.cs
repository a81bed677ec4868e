/*
 * Forces eager initialization of the RIA service, the RIA diagram service and the language
 * component on the calling thread, unless the LoadAssembliesOnDemand app setting is "true". It
 * then starts the diagram render service on a separate STA thread. The three initializations run
 * concurrently through Parallel.Invoke, and each logs its own failure as a warning. Anything that
 * still escapes is logged and rethrown, which also skips the render thread. The render thread
 * starts whatever the setting says, and nothing waits for it.
 */
using System;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Commands;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.RiaFramework.RiaDiagramServices;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer
{
    public class AssemblyLoadingForcer
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof (AssemblyLoadingForcer));

        private const string LOAD_ASSEMBLIES_ON_DEMAND = "LoadAssembliesOnDemand";

        /// <summary>
        /// Synchronous: the caller blocks until the three parallel initializations finish, but does
        /// not wait for the render service.
        /// </summary>
        public void StartForceInitialize()
        {
            ForceInitialize();
        }

        private static void ForceInitialize()
        {
            try
            {
                // A missing key or a read error leaves "false"; only the exact lowercase "true"
                // skips the parallel initialization.
                var loadAssembliesOnDemand = "false";
                var appSettingsReader = new AppSettingsReader();
                try
                {
                    loadAssembliesOnDemand =
                        (string) appSettingsReader.GetValue(LOAD_ASSEMBLIES_ON_DEMAND, typeof (string));
                }
                catch (Exception)
                {
                }

                if (loadAssembliesOnDemand != "true")
                {
                    // Parallel.Invoke returns after all three delegates finish. Each delegate
                    // catches its own exceptions, so one failing component does not stop the
                    // others.
                    Parallel.Invoke(
                        InitRiaService,
                        InitRiaDiagramService,
                        InitLanguageComponent);

                    Console.WriteLine("Initialization done.");
                }
            }
            catch (AggregateException aggregateException)
            {
                Console.WriteLine("Error");
                foreach (var innerException in aggregateException.InnerExceptions)
                {
                    _logger.Warn(innerException);
                    Console.WriteLine(innerException);
                }
                throw;
            }
            catch (Exception exception)
            {
                _logger.Warn(exception);
                Console.WriteLine("Error");
                Console.WriteLine(exception);
                throw;
            }

            // Runs even when loading on demand is configured, because it sits outside the setting
            // check. Failures to start the thread are logged but not rethrown.
            try
            {
                //Forcing init seems to cause problems in STA->Exception due to Windows Forms running outside of STA apartment
                var renderServiceInitThread = new Thread(ForceInitializeRenderDiagramService) {IsBackground = true};
                renderServiceInitThread.SetApartmentState(ApartmentState.STA);
                renderServiceInitThread.Start();
            }
            catch (Exception exception)
            {
                _logger.Warn(exception);
                Console.WriteLine("Error");
                Console.WriteLine(exception);
            }
        }

        private static void InitRiaService()
        {
            try
            {
                RiaService.ForceInitialize();
                _logger.Info("Initializing RiaService done.");
            }
            catch (Exception exception)
            {
                _logger.Warn(exception);
            }
        }

        private static void InitRiaDiagramService()
        {
            try
            {
                RiaDiagramService.ForceInitialize();
                _logger.Info("Initializing RiaDiagramService done.");
            }
            catch (Exception exception)
            {
                _logger.Warn(exception);
            }
        }

        private static void InitLanguageComponent()
        {
            try
            {
                LC.ForceInitialize();
                _logger.Info("Initializing LanguageComponent done.");
            }
            catch (Exception exception)
            {
                _logger.Warn(exception);
            }
        }

        /// <summary>
        /// Runs on the STA thread. A thread abort is swallowed and other failures are only logged,
        /// because nothing waits on this thread.
        /// </summary>
        private static void ForceInitializeRenderDiagramService()
        {
            try
            {
                DiagramRenderService.ForceInitialize();
            }
            catch (ThreadAbortException)
            {
                // If service is shutting down, thread is aborted.
            }
            catch (Exception exception)
            {
                _logger.Warn(exception);
            }
        }
    }
}
