using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;
using log4net;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoard
{
    /// <summary>
    /// Registry that maps each exported, non-abstract IDashBoardItem class to its full type name,
    /// built once when the class is first used.
    /// </summary>
    public class DashBoardItemFactory
    {
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(DashBoardItemFactory));

        static readonly object _knownDashBoardItemsLockObject = new object();
        /// <summary>
        /// If new objects are added the field value is to be incremented!
        /// </summary>
        static readonly long _knownDashBoardItemsData = 0;
        static readonly Dictionary<string, TypeInfo> _knownDashBoardItemsByFullName = new Dictionary<string, TypeInfo>();

        /// <summary>
        /// Gets the available dashboard item full names.
        /// </summary>
        public static IEnumerable<string> AvailableDashboardItemFullNames
        {
            get
            {
                // The lock covers only fetching the Keys view; callers enumerate that live view
                // after the lock is released.
                lock (_knownDashBoardItemsLockObject)
                {
                    return _knownDashBoardItemsByFullName.Keys;
                }
            }
        }

        /// <summary>
        /// A failure during the scan is logged and swallowed, so the factory can come up with a
        /// partial or empty registry instead of throwing a type initializer error.
        /// </summary>
        static DashBoardItemFactory()
        {
            try
            {
                InitDashBoardItemFactory();
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        /// <summary>
        /// Empty by design: calling it triggers the static constructor, so the assembly scan can
        /// run at a chosen moment.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        /// <summary>
        /// Inits the dash board item factory.
        /// </summary>
        static void InitDashBoardItemFactory()
        {
            //gather all types implementing IDashBoardItem interface
            var dashBoardItemTypes = AssemblyReader.GetExportedNonAbstractClasses(
                new[] { typeof(IDashBoardItem) },
                AssemblySearchOption.ComponentsDirectories);

            // Every type is built once with its default constructor during the scan, so an
            // IDashBoardItem without one, or with a constructor that throws, stops the scan at
            // that type.
            foreach (var dashBoardItemType in dashBoardItemTypes)
            {
                // Create an instance to determine the type.
                var dashBoardItemInstance = (IDashBoardItem)dashBoardItemType.InvokeDefaultConstructor();

                var dashBoardItemTypeName = dashBoardItemInstance.GetType().FullName;//Extracted the calls in two variables to avoid problems with code coverage

                lock (_knownDashBoardItemsLockObject)
                {
                    // The indexer overwrites earlier entries, so if two types share a full name
                    // the one found last is kept.
                    _knownDashBoardItemsByFullName[dashBoardItemTypeName] = dashBoardItemType;
                }
            }
        }

        /// <summary>
        /// Returns the required Dashboard item as specified in the given parameters
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="dashBoardItemTypeFullName">The full name of the DashBoard item type.</param>
        /// <param name="detailedType">The detailed type of DashBoard item.</param>
        /// <param name="dashBoardItem">The DashBoard item.</param>
        /// <returns></returns>
        public static bool TryGetDashBoardItem(RiaSession session, string dashBoardItemTypeFullName, DashBoardItemDetailedType detailedType, out IDashBoardItem dashBoardItem)
        {
            // Every request returns a new instance, initialised with the given session and
            // detailed type; an unknown name gives false with a null item.
            dashBoardItem = null;

            lock (_knownDashBoardItemsLockObject)
            {
                TypeInfo knownDashBoardItemType;
                // The name must match exactly, since Dictionary uses its default case-sensitive
                // key comparer; a null name makes TryGetValue throw.
                if (_knownDashBoardItemsByFullName.TryGetValue(dashBoardItemTypeFullName, out knownDashBoardItemType))
                {
                    dashBoardItem = (IDashBoardItem)knownDashBoardItemType.InvokeDefaultConstructor();
                    dashBoardItem.Init(session, detailedType);
                }
            }

            return dashBoardItem != null;
        }
    }
}
