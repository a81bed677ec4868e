/*
 * Discovers post-import service types once, when the class is first initialized, and runs them
 * after a creation import or a merge import. Each Execute…Operations call flushes the session,
 * collects the inserted, updated and deleted entity ids, and creates fresh service instances
 * through their parameterless constructors. It drops optional services unless asked to keep them,
 * then runs the rest in ascending ExecutionOrder and flushes again. A service whose CanExecute…
 * check returns false is only recorded as skipped. The executed and skipped names are kept per run
 * and used only for log output.
 */
using log4net;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// This static class is used to ensure the point of time when import services
    /// are read from the application directory by the first access within a farm instance.
    /// </summary>
    public static class PostImportServiceFactory
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(PostImportServiceFactory));
        /// <summary>
        /// Threshold in milliseconds for the timing log, so a service taking 99 ms leaves no timing
        /// entry while one taking 100 ms does.
        /// </summary>
        private static readonly int ElapsedMilisecondsLog = 100;
        /// <summary>
        /// Shared by all calls and filled only during static initialization, which the runtime
        /// performs once. It is never cleared afterwards.
        /// </summary>
        private static readonly List<TypeInfo> _knownPostImportServices = new List<TypeInfo>();

        /// <summary>
        /// Contains the post import services that were executed or weren't, for info purposes
        /// </summary>
        private class PostImportServiceExecutionInfo
        {
            /// <summary>
            /// Both lists start empty, so TrackServiceType can append full type names without null
            /// handling, and each name is stored at most once.
            /// </summary>
            public PostImportServiceExecutionInfo()
            {
                this.ExecutedServices = new List<string>();
                this.SkippedServices = new List<string>();
            }

            public IList<string> ExecutedServices { get; }
            public IList<string> SkippedServices { get; }
        }

        /// <summary>
        /// Initializes the <see cref="PostImportServiceFactory"/> class, reads from application directory immediately.
        /// </summary>
        static PostImportServiceFactory()
        {
            // The static constructor runs once, before the first member access. That is why the
            // empty ForceInitialize is enough to trigger discovery at a chosen moment.
            ReadPostImportServicesFromApplicationDirectory();
        }

        /// <summary>
        /// Public method to force the class to Initialize (if not already) at a specific point of time.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        private static void ReadPostImportServicesFromApplicationDirectory()
        {
            // Looks for exported non-abstract classes implementing IPostImportService, passing the
            // enum's default option together with the extensions and components directory options.
            AddServices(AssemblyReader.GetExportedNonAbstractClasses(
                new[] { typeof(IPostImportService) },
                new[] { default(AssemblySearchOption), AssemblySearchOption.ExtensionsDirectories, AssemblySearchOption.ComponentsDirectories }));
        }

        private static void AddServices(IEnumerable<TypeInfo> typeInfos)
        {
            foreach (var info in typeInfos)
            {
                // Adds a type only if it really implements IPostImportService. A type returned
                // twice is kept twice, so it would be instantiated and run twice.
                if (typeof(IPostImportService).IsAssignableFrom(info.Type))
                {
                    _knownPostImportServices.Add(info);
                }
            }
        }

        /// <summary>
        /// Executes the post system creation operations.
        /// </summary>
        /// <param name="session">The riaservices session.</param>
        /// <param name="importContextBase">The import context.</param>
        /// <param name="executeOptionalPostImportServices">Indicates if optional post import services should be executed.</param>
        public static void ExecutePostSystemCreationOperations(RiaSession session, ImportContextBase importContextBase, bool executeOptionalPostImportServices)
        {
            // These lists are filled in place by GetModifiedEntityIds, and the same instances are
            // handed to every service in this run.
            IList<EntityId> insertedEntities = new List<EntityId>();
            IList<EntityId> updatedEntities = new List<EntityId>();
            IList<EntityId> deletedEntities = new List<EntityId>();

            LogExecutionContext(importContextBase);

            _log.Info($"ExecutePostSystemCreationOperations: flushing.");
            // This flush comes before GetModifiedEntityIds, so the ids are read only after pending
            // import changes were flushed.
            session.Flush();
            _log.Info("ExecutePostSystemCreationOperations: flushing... finished.");

            _log.Info($"ExecutePostSystemCreationOperations: getting modified entities.");
            EntityService.GetModifiedEntityIds(session, insertedEntities, updatedEntities, deletedEntities);
            _log.Info($"ExecutePostSystemCreationOperations: getting modified entities... finished."); 

            _log.Info($"ExecutePostSystemCreationOperations: getting post import services.");
            // Returns new service instances on every call. No service state carries over between
            // imports.
            var postImportServices = GetPostImportServices(executeOptionalPostImportServices);
            _log.Info($"ExecutePostSystemCreationOperations: getting post import services... finished.");

            // Passing true selects the CanExecutePostSystemCreationOperation and
            // ExecutePostSystemCreationOperation path for each service.
            ExecutePostImportServices(session, importContextBase, postImportServices, insertedEntities, updatedEntities, deletedEntities, true);

            _log.Info($"ExecutePostSystemCreationOperations: flushing after execution.");
            // Flushes again so that changes made by the services themselves are pushed to the
            // session.
            session.Flush();
            _log.Info($"ExecutePostSystemCreationOperations: flushing after execution... finished.");
        }

        /// <summary>
        /// Executes the post system merge operations.
        /// </summary>
        /// <param name="session">The riaservices session.</param>
        /// <param name="importContextBase">The import context.</param>
        /// <param name="executeOptionalPostImportServices">Indicates if optional post import services should be executed.</param>
        public static void ExecutePostSystemMergeOperations(RiaSession session, ImportContextBase importContextBase, bool executeOptionalPostImportServices)
        {
            // Mirrors the creation flow step for step. The only difference is the false flag
            // passed at the execution call below, which routes each service to the merge check and
            // merge operation.
            IList<EntityId> insertedEntities = new List<EntityId>();
            IList<EntityId> updatedEntities = new List<EntityId>();
            IList<EntityId> deletedEntities = new List<EntityId>();

            LogExecutionContext(importContextBase);

            _log.Info($"ExecutePostSystemMergeOperations: flushing.");
            session.Flush();
            _log.Info("ExecutePostSystemMergeOperations: flushing... finished.");

            _log.Info("ExecutePostSystemMergeOperations: getting modified entities.");
            EntityService.GetModifiedEntityIds(session, insertedEntities, updatedEntities, deletedEntities);
            _log.Info($"ExecutePostSystemMergeOperations: getting modified entities... finished.");

            _log.Info($"ExecutePostSystemMergeOperations: getting post import services.");
            var postImportServices = GetPostImportServices(executeOptionalPostImportServices);
            _log.Info($"ExecutePostSystemMergeOperations: getting post import services... finished.");

            ExecutePostImportServices(session, importContextBase, postImportServices, insertedEntities, updatedEntities, deletedEntities, false);

            _log.Info($"ExecutePostSystemMergeOperations: flushing after execution.");
            session.Flush();
            _log.Info($"ExecutePostSystemMergeOperations: flushing after execution... finished.");
        }

        private static List<IPostImportService> GetPostImportServices(bool executeOptionalPostImportServices)
        {
            IList<string> servicesNotToExecute = new List<string>();
            List<IPostImportService> servicesToExecute = new List<IPostImportService>();

            _log.Info("Collecting post import services to execute.");

            foreach (var knownService in _knownPostImportServices)
            {
                // Type.EmptyTypes asks for the public parameterless constructor. If there is none,
                // the result is null: the service is logged as an error and left out, and the
                // import continues.
                var constructorInfo = knownService.Type.GetConstructor(Type.EmptyTypes);

                if (constructorInfo == null)
                {
                    _log.ErrorFormat("PostImportService {0} does not define a default constructor.", knownService.Type.FullName);
                    continue;
                }

                // Invoking the constructor creates the instance. An exception thrown inside the
                // constructor propagates wrapped in a TargetInvocationException and stops the
                // collection.
                var service = (IPostImportService)constructorInfo.Invoke(null);

                // With the optional flag true, every constructible service is kept. With it false,
                // only services reporting IsNecessaryPostImportServiceForAllImportKinds are kept.
                // For example, with the flag false, a necessary service A runs and an optional
                // service B is listed as skipped.
                if (executeOptionalPostImportServices || service.IsNecessaryPostImportServiceForAllImportKinds)
                {
                    servicesToExecute.Add(service);
                }
                else if(!executeOptionalPostImportServices)
                {
                    // Records the optional service's name for the skipped-services log. These
                    // names are separate from the services skipped later by their CanExecute
                    // check.
                    TrackServiceType(service, servicesNotToExecute);
                }
            }

            _log.InfoFormat("Collected {0} post import service(s) to execute.", servicesToExecute.Count);
            // Writes nothing when no optional service was skipped, because LogServiceInfo returns
            // early on an empty list.
            LogServiceInfo("The following optional post import services were skipped:", servicesNotToExecute);

            return servicesToExecute;
        }

        private static void ExecutePostImportServices(
            RiaSession session,
            ImportContextBase importContextBase,
            List<IPostImportService> postImportServices,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities,
            bool executePostSystemCreationOperation)
        {
            var postImportServicesInfo = new PostImportServiceExecutionInfo();

            // OrderBy is a stable sort, so services with equal ExecutionOrder keep discovery
            // order. Orders 10, 0, 0 therefore run as the two 0 services in list order, then the
            // 10 service.
            foreach (var service in postImportServices.OrderBy(service => service.ExecutionOrder))
            {
                var stopWatch = new Stopwatch();
                stopWatch.Reset();

                // Set through ref only when the service actually runs and requested a flush. It
                // stays false for skipped services.
                var executedWithFlush = false;

                var serviceType = service.GetType();
                var serviceName = serviceType.Name;

                // The measured time covers the CanExecute check, any flush done before the service
                // and the operation itself.
                stopWatch.Start();

                if (executePostSystemCreationOperation)
                {
                    service
                        .InternalExecutePostSystemCreationOperation(
                            serviceType,
                            session,
                            importContextBase,
                            insertedEntities,
                            updatedEntities,
                            deletedEntities,
                            postImportServicesInfo,
                            ref executedWithFlush);
                }
                else
                {
                    service
                    .InternalExecutePostSystemMergeOperation(
                        serviceType,
                        session,
                        importContextBase,
                        insertedEntities,
                        updatedEntities,
                        deletedEntities,
                        postImportServicesInfo,
                        ref executedWithFlush);
                }

                stopWatch.Stop();

                if (stopWatch.ElapsedMilliseconds >= ElapsedMilisecondsLog)
                {
                    // Adds "(flush required)" when a flush was done just before this service ran,
                    // so slow entries caused by flushing can be told apart.
                    _log.Info($"- {serviceName} post import service executed{(executedWithFlush ? " (flush required)" : string.Empty)}: {stopWatch.ElapsedMilliseconds} ms.");
                }
            }

            // The name of the check method that decided execution, used in the two summary log
            // headings below.
            var executionOperationCheck = executePostSystemCreationOperation ? @"CanExecutePostSystemCreationOperation" : "CanExecutePostSystemMergeOperation";
            LogServiceInfo($"The following post import services were executed ({executionOperationCheck} == true):", postImportServicesInfo.ExecutedServices);
            // Lists services whose CanExecute check returned false during this run, as opposed to
            // optional services filtered out during collection.
            LogServiceInfo($"The following post import services were skipped ({executionOperationCheck} == false):", postImportServicesInfo.SkippedServices);

        }

        /// <summary>
        /// Asks the service whether the creation operation applies. If not, the service is only
        /// recorded as skipped. Otherwise it is recorded as executed, flushed beforehand if it
        /// requires that, and then run with the shared id lists.
        /// </summary>
        private static void InternalExecutePostSystemCreationOperation(
            this IPostImportService postImportService,
            Type serviceType,
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities,
            PostImportServiceExecutionInfo postImportServiceExecutionInfo,
            ref bool executedWithFlush)
        {
            if (!postImportService.CanExecutePostSystemCreationOperation(session, importContextBase))
            {
                TrackServiceType(postImportService, postImportServiceExecutionInfo?.SkippedServices);
                return;
            }

            TrackServiceType(postImportService, postImportServiceExecutionInfo?.ExecutedServices);

            // The flush happens before the operation, so the service works on a session whose
            // pending changes have already been flushed.
            executedWithFlush = postImportService.FlushSessionIfRequired(session);

            postImportService.ExecutePostSystemCreationOperation(session, importContextBase, insertedEntities, updatedEntities, deletedEntities);
        }

        /// <summary>
        /// Merge counterpart of the creation helper above. It follows the same skip, track, flush
        /// and execute sequence, using the merge check and merge operation.
        /// </summary>
        private static void InternalExecutePostSystemMergeOperation(
            this IPostImportService postImportService,
            Type serviceType,
            RiaSession session,
            ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities,
            IEnumerable<EntityId> updatedEntities,
            IEnumerable<EntityId> deletedEntities,
            PostImportServiceExecutionInfo postImportServiceExecutionInfo,
            ref bool executedWithFlush)
        {
            if (!postImportService.CanExecutePostSystemMergeOperation(session, importContextBase))
            {
                TrackServiceType(postImportService, postImportServiceExecutionInfo?.SkippedServices);
                return;
            }

            TrackServiceType(postImportService, postImportServiceExecutionInfo?.ExecutedServices);

            executedWithFlush = postImportService.FlushSessionIfRequired(session);

            postImportService.ExecutePostSystemMergeOperation(session, importContextBase, insertedEntities, updatedEntities, deletedEntities);
        }

        private static void TrackServiceType(IPostImportService postImportService, IList<string> serviceTypes)
        {
            // Callers pass the lists through ?., so a missing execution-info object simply results
            // in no tracking.
            if(postImportService == null || serviceTypes == null)
            {
                return;
            }

            var serviceTypeName = postImportService.GetType().FullName;

            // A linear Contains check keeps each full type name once, even if the same type
            // appears twice in the list.
            if(serviceTypes.Contains(serviceTypeName)) 
            {
                return;
            }

            serviceTypes.Add(serviceTypeName);
        }

        /// <summary>
        /// Logs a heading followed by one indented line per name. Names are sorted with the default
        /// string comparer, so the output order does not depend on discovery order.
        /// </summary>
        private static void LogServiceInfo(string logEntryMainMessage, IList<string> serviceTypes)
        {
            if(serviceTypes == null || serviceTypes.Count == 0)
            {
                return;
            }

            var builder = new StringBuilder();
            builder.AppendLine(logEntryMainMessage);

            foreach (string serviceTypeName in serviceTypes.OrderBy(type => type))
            {
                builder.AppendLine("  - " + serviceTypeName);
            }

            _log.Info(builder.ToString());
        }

        /// <summary>
        /// Flushes only when the service's RequiresFlush is true, and reports whether it flushed so
        /// the timing log can say so.
        /// </summary>
        private static bool FlushSessionIfRequired(this IPostImportService postImportService, RiaSession session)
        {
            if (postImportService.RequiresFlush)
            {
                session.Flush();
                return true;
            }

            return false;
        }

        private static void LogExecutionContext(ImportContextBase importContextBase)
        {
            // Logs the import configuration before services run, so each run's log shows which
            // import type, mode and flags the checks saw.
            _log.Info("Import context for post import service execution");
            _log.InfoFormat("-> ImportType: {0}", importContextBase.Configuration.ImportType);
            _log.InfoFormat("-> ImportMode: {0}", importContextBase.Configuration.ImportMode);
            _log.InfoFormat("-> MergeContext: {0}", importContextBase.Configuration.MergeContext);
            _log.InfoFormat("-> IsVariantInProject: {0}", importContextBase.Configuration.IsVariantInProject);
            _log.InfoFormat("-> IsCopyOperation: {0}", importContextBase.Configuration.IsCopyOperation);
            _log.InfoFormat("-> IsSameContext: {0}", importContextBase.Configuration.IsSameContext);
        }
    }
}
