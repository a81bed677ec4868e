/*
 * Keeps a process-wide registry of dashboard calculation types, filled once by the static
 * constructor from exported non-abstract classes implementing IDashBoardCalculation in the
 * components directories. Each type is keyed by its full name, and TryGetDashBoardCalculation
 * builds a fresh instance from that name. Reads and writes of the dictionary go through one lock
 * object.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    public class DashBoardCalculationFactory
    {
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(DashBoardCalculationFactory));

        static readonly object _knownDashBoardCalculationsLockObject = new object();
        /// <summary>
        /// If new objects are added the field value is to be incremented!
        /// </summary>
        static readonly long _knownDashBoardCalculationsData = 0;
        /// <summary>
        /// Maps a calculation's runtime full type name to the type info used to construct it; a
        /// later type with the same full name replaces the earlier entry.
        /// </summary>
        static readonly Dictionary<string, TypeInfo> _knownDashBoardCalculationsByFullName = new Dictionary<string, TypeInfo>();

        /// <summary>
        /// Gets the available dashboard calculation full names.
        /// </summary>
        public static IEnumerable<string> AvailableDashboardCalculationFullNames
        {
            get
            {
                lock (_knownDashBoardCalculationsLockObject)
                {
                    return _knownDashBoardCalculationsByFullName.Keys;
                }
            }
        }

        /// <summary>
        /// Runs once, before the first static member is used; an exception while scanning is logged
        /// rather than rethrown, so only the types registered before it stay available and lookups
        /// for the others return false.
        /// </summary>
        static DashBoardCalculationFactory()
        {
            try
            {
                InitDashBoardCalculationFactory();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Calling this empty method makes the runtime run the static constructor, so the registry
        /// can be filled ahead of the first lookup.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        /// <summary>
        /// Inits the dash board calculation factory.
        /// </summary>
        static void InitDashBoardCalculationFactory()
        {
            //gather all types implementing IDashBoardCalculation interface
            var dashBoardCalculationTypes = AssemblyReader.GetExportedNonAbstractClasses(
                new[] { typeof(IDashBoardCalculation) },
                AssemblySearchOption.ComponentsDirectories);

            foreach (var dashBoardCalculationType in dashBoardCalculationTypes)
            {
                // Create an instance to determine the type.
                var dashBoardCalculationInstance = (IDashBoardCalculation)dashBoardCalculationType.InvokeDefaultConstructor();

                var dashBoardCalculationTypeName = dashBoardCalculationInstance.GetType().FullName;//Extracted the calls in two variables to avoid problems with code coverage

                lock (_knownDashBoardCalculationsLockObject)
                {
                    _knownDashBoardCalculationsByFullName[dashBoardCalculationTypeName] = dashBoardCalculationType;
                }
            }
        }

        public static bool TryGetDashBoardCalculation(string dashBoardCalculationTypeFullName, out IDashBoardCalculation dashBoardCalculation)
        {
            dashBoardCalculation = null;

            lock (_knownDashBoardCalculationsLockObject)
            {
                TypeInfo knownDashBoardCalculationType;
                // Each successful lookup constructs a new instance, so callers never share a
                // calculation object; an unknown name leaves the out value null and returns false.
                if (_knownDashBoardCalculationsByFullName.TryGetValue(dashBoardCalculationTypeFullName, out knownDashBoardCalculationType))
                {
                    dashBoardCalculation = (IDashBoardCalculation)knownDashBoardCalculationType.InvokeDefaultConstructor();
                }
            }

            return dashBoardCalculation != null;
        }
    }
}
