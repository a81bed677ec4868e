/*
 * Keeps one ObjectifTaskManager per service identifier. A manager is created, registered and
 * started when a service starts with a non-zero RunTaskManagerInterval, and stopped and removed
 * when that service stops. Any managers still registered are stopped together when the server
 * stops. The dictionary is only read or changed while the shared lock object is held. Every
 * handler logs exceptions and swallows them instead of passing them to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;

using Ixtevo.Objectif.Components.ServiceComponent.ProductlineServer.ServiceExtension;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager
{
    public sealed class ObjectifTaskManagerExtension : ServiceExtensionBase
    {
        public override int Priority
        {
            get { return 50; }
        }

        public override void Initialize()
        {
            _logger.Info("Initialize ObjectifTaskManagerExtension...");
        }

        public override void OnServerStop()
        {
            try
            {
                _logger.Info("Stopping ObjectifTaskManagerExtension...");

                lock (_objectifTaskManagersByServiceIdentifierLockObject)
                {
                    // Managers are stopped concurrently while the lock is held, so no service
                    // event can change the dictionary during shutdown; if any Stop throws, Clear
                    // is skipped and the exception is only logged.
                    Parallel.ForEach(_objectifTaskManagersByServiceIdentifier.Values,
                                     (otm) =>
                                     {
                                         otm.Stop();
                                     });
                    _objectifTaskManagersByServiceIdentifier.Clear();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }

        public override void OnServiceStarted(EndpointInformation endpointInformation)
        {
            // A zero interval registers nothing, so a later OnServiceStop for this identifier
            // finds no entry and returns.
            if (endpointInformation.RunTaskManagerInterval == 0)
            {
                return;
            }

            try
            {
                var objectifTaskManager = new ObjectifTaskManager(endpointInformation);
                lock (_objectifTaskManagersByServiceIdentifierLockObject)
                {
                    // The indexer replaces any manager already stored under the same identifier.
                    _objectifTaskManagersByServiceIdentifier[endpointInformation.ServiceIdentifier] = objectifTaskManager;
                }

                // Start runs after the lock is released, so other service events are not blocked
                // while it runs; if Start throws, the manager stays registered.
                objectifTaskManager.Start();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }

        public override void OnServiceStop(EndpointInformation endpointInformation)
        {
            try
            {
                lock (_objectifTaskManagersByServiceIdentifierLockObject)
                {
                    ObjectifTaskManager objectifTaskManager;
                    if (!_objectifTaskManagersByServiceIdentifier.TryGetValue(endpointInformation.ServiceIdentifier, out objectifTaskManager))
                    {
                        return;
                    }

                    // The entry is removed before Stop, so it is gone from the dictionary even if
                    // Stop throws.
                    _objectifTaskManagersByServiceIdentifier.Remove(endpointInformation.ServiceIdentifier);
                    objectifTaskManager.Stop();
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }

        private static readonly object _objectifTaskManagersByServiceIdentifierLockObject = new object();
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ObjectifTaskManagerExtension));
        private readonly Dictionary<string, ObjectifTaskManager> _objectifTaskManagersByServiceIdentifier = new Dictionary<string, ObjectifTaskManager>();
    }
}
