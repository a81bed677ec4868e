/*
 * Discovers every exported non-abstract IServiceExtension class in the application, its
 * subdirectories and the component directories, once, from the static constructor. It creates each
 * with its parameterless constructor, routes its output event to the log, initializes it and keeps
 * it for the lifetime of the process. The Invoke methods dispatch lifecycle hooks in descending
 * Priority order. InvokeOnServerStartUp waits for each hook in turn, while most other methods hand
 * each hook to its own thread or task and return at once, so Priority decides only start order
 * there. The typeName overloads target one extension and await it, reporting success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using log4net;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAssemblyService;
using TypeInfo = Ixtevo.RiaFramework.RiaAssemblyService.TypeInfo;

namespace Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension
{
    internal static class ServiceExtensionManager
    {
        /// <summary>
        /// Filled only inside the static constructor and then only read. Each Invoke method
        /// enumerates it without locking.
        /// </summary>
        private static readonly IList<IServiceExtension> _loadedServiceExtensions;
        private static readonly ILog _logger;

        /// <summary>
        ///     Constructor
        /// </summary>
        static ServiceExtensionManager() 
        {
            // Both fields must be assigned before LoadServiceExtensions runs, because it logs and
            // adds to the list.
            _loadedServiceExtensions = new List<IServiceExtension>();
            _logger = LogManager.GetLogger(typeof(ServiceExtensionManager));
            LoadServiceExtensions();
        }

         /// <summary>
        ///     This function is empty on purpose, it's the reflection way of loading a static constructor. Otherwise the class would not get loaded - and thus the assemblies not be loaded!
        ///     You can't check, if the class is already loaded
        /// </summary>
        internal static void Init()
        {
        }

        /// <summary>
        ///     Loads all available service extensions and initializes them
        /// </summary>
        private static void LoadServiceExtensions()
        {
            try
            {
                var availableServiceExtensions = AssemblyReader.GetExportedNonAbstractClasses(
                    new[] { typeof(IServiceExtension) },
                    new[] { AssemblySearchOption.ApplicationDirectory, AssemblySearchOption.ApplicationSubDirectories, AssemblySearchOption.ComponentsDirectories });

                // The extension count and the list of type names are written before any instance
                // is created, so the log shows types that later fail to load too.
                _logger.InfoFormat("{0} service extensions found: {1}",
                    availableServiceExtensions.Count(),
                    string.Join(",",availableServiceExtensions.Select(ti => ti.Type.FullName)));
                
                foreach (var serviceExtensionType in availableServiceExtensions)
                {
                    try
                    {
                        _logger.InfoFormat("Trying to load service extension implementation {0}", serviceExtensionType.Type.FullName);

                        // Requires a public parameterless constructor. A type without one throws,
                        // the inner catch logs it, and loading moves on to the next type.
                        var serviceExtension = Activator.CreateInstance(serviceExtensionType.Type) as IServiceExtension;

                        if (serviceExtension == null)
                            continue;

                        // Subscribing before Initialize means output raised during Initialize is
                        // already logged.
                        serviceExtension.ExtensionOutputEvent += ServiceExtension_OnOutputGenerated;
                        serviceExtension.Initialize();
                        // Added only after Initialize returns. If Initialize throws, the extension
                        // receives no later hook, although its output handler stays attached.
                        _loadedServiceExtensions.Add(serviceExtension);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
            }
        }

        internal static void InvokeOnServerStartUp()
        {
            try
            {
                // Runs synchronously, so each hook finishes before the next starts. For example,
                // priorities 100, 10 and 0 run in that order. OrderByDescending is stable, so
                // equal priorities keep discovery order.
                foreach (var serviceExtension in _loadedServiceExtensions.OrderByDescending(extension => extension.Priority))
                {
                    try
                    {
                        serviceExtension.OnServerStartUp();
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception);
                    }
                }
            }
            catch
            {
            }
        }

        internal static void InvokeOnServerStarted()
        {
            try
            {
                foreach (var serviceExtension in _loadedServiceExtensions.OrderByDescending(extension => extension.Priority))
                {
                    try
                    {
                        // Each hook runs on its own background thread named
                        // "<Name>_OnServerStarted", so a long-running hook does not block the
                        // caller, and the thread does not keep the process alive. This catch sees
                        // only failures to create or start the thread, not exceptions thrown
                        // inside OnServerStarted.
                        new Thread(serviceExtension.OnServerStarted) { IsBackground = true, Name = string.Format("{0}_OnServerStarted", serviceExtension.Name) }.Start();
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception);
                    }
                }
            }
            catch
            {
            }
        }

        internal static void InvokeOnServerStop()
        {
            try
            {
                foreach (var serviceExtension in _loadedServiceExtensions.OrderByDescending(extension => extension.Priority))
                {
                    try
                    {
                        // The method returns once the tasks are queued, so stop hooks may still be
                        // running after it returns. Exceptions thrown inside a task stay in that
                        // task and never reach this catch.
                        System.Threading.Tasks.Task.Factory.StartNew(serviceExtension.OnServerStop);
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception);
                    }
                }
            }
            catch
            {
            }
        }

        internal static void InvokeOnServiceStartUp(EndpointInformation endpointInformation)
        {
            try
            {
                foreach (var serviceExtension in _loadedServiceExtensions.OrderByDescending(extension => extension.Priority))
                {
                    try
                    {
                        // Every task receives the same endpointInformation instance, and the tasks
                        // may run concurrently.
                        System.Threading.Tasks.Task.Factory.StartNew(() => serviceExtension.OnServiceStartUp(endpointInformation));
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception);
                    }
                }
            }
            catch
            {
            }
        }

        internal static async System.Threading.Tasks.Task<bool> InvokeOnServiceStartUp(EndpointInformation endpointInformation, string typeName)
        {
            try
            {
                // Matches on the short type name without a namespace, using case-sensitive ordinal
                // comparison. If two extensions share a name, the one with the higher Priority
                // wins.
                var serviceExtension = _loadedServiceExtensions.OrderByDescending(extension => extension.Priority).FirstOrDefault(e => e.GetType().Name.Equals(typeName));

                if (serviceExtension == null)
                {
                    return false;
                }

                // Written inside the task and read only after the await, so the result seen here
                // is the task's final value.
                var wasSuccessful = true;

                await System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        serviceExtension.OnServiceStartUp(endpointInformation);
                    }
                    catch 
                    {
                        // An exception from the hook is swallowed here and reported only as false;
                        // nothing is logged.
                        wasSuccessful = false;
                    }
                });

                return wasSuccessful;
            }
            catch
            {
                // Reached, for example, when typeName is null and Equals throws; the caller
                // receives false.
                return false;
            }
        }

        internal static void InvokeOnServiceStarted(EndpointInformation endpointInformation)
        {
            try
            {
                foreach (var serviceExtension in _loadedServiceExtensions.OrderByDescending(extension => extension.Priority))
                {
                    try
                    {
                        // Same thread-per-extension pattern as InvokeOnServerStarted, with the
                        // thread named "<Name>_OnServiceStarted".
                        new Thread(() => serviceExtension.OnServiceStarted(endpointInformation)) { IsBackground = true, Name = string.Format("{0}_OnServiceStarted", serviceExtension.Name) }.Start();
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception);
                    }
                }
            }
            catch
            {
            }
        }

        internal static void InvokeOnServiceStop(EndpointInformation endpointInformation)
        {
            try
            {
                foreach (var serviceExtension in _loadedServiceExtensions.OrderByDescending(extension => extension.Priority))
                {
                    try
                    {
                        System.Threading.Tasks.Task.Factory.StartNew(() => serviceExtension.OnServiceStop(endpointInformation));
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception);
                    }
                }
            }
            catch
            {
            }
        }


        internal static async System.Threading.Tasks.Task<bool> InvokeOnServiceStop(EndpointInformation endpointInformation, string typeName)
        {
            try
            {
                // The lookup works the same way as in the typeName overload of
                // InvokeOnServiceStartUp. A missing extension and a failing hook both produce
                // false, so the caller cannot tell them apart.
                var serviceExtension = _loadedServiceExtensions.OrderByDescending(extension => extension.Priority).FirstOrDefault(e => e.GetType().Name.Equals(typeName));

                if (serviceExtension == null)
                {
                    return false;
                }

                var wasSuccessful = true;

                await System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    try
                    {
                        serviceExtension.OnServiceStop(endpointInformation);
                    }
                    catch 
                    {
                        wasSuccessful = false;
                    }
                });

                return wasSuccessful;
            }
            catch
            {
                return false;
            }
        }

        internal static void InvokeOnServiceStopped(EndpointInformation endpointInformation)
        {
            try
            {
                foreach (var serviceExtension in _loadedServiceExtensions.OrderByDescending(extension => extension.Priority))
                {
                    try
                    {
                        // Like InvokeOnServiceStop, this queues the hooks and returns without
                        // waiting for them.
                        System.Threading.Tasks.Task.Factory.StartNew(() => serviceExtension.OnServiceStopped(endpointInformation));
                    }
                    catch (Exception exception)
                    {
                        _logger.Error(exception);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        ///     This function gets called by each extension if an output is generated. It will log the newly generated output
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="outputString"></param>
        private static void ServiceExtension_OnOutputGenerated(IServiceExtension sender, string outputString)
        {
            // Output from a null sender is dropped without any log entry.
            if (sender == null)
            {
                return;
            }

            _logger.InfoFormat("{0} ({1}): {2}", sender.Name, sender.Version, outputString);
        }
    }
}
