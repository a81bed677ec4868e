/*
 * Keeps a registry of every exported non-abstract class implementing IValueStreamsViewDetailItem
 * found in the component directories, keyed by type full name, and hands out new instances on
 * request. The static constructor does the scan once, so ForceInitialize exists to trigger it. All
 * dictionary access goes through one lock.
 */
#region Imports

using log4net;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAssemblyService;

#endregion // Imports

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices
{

    public static class ValueStreamsViewDetailItemFactory
    {
        #region Members

        private static readonly ILog Logger = LogManager.GetLogger(typeof(ValueStreamsViewDetailItemFactory));

        private static readonly Object _knownViewItemsLockObject = new Object();

        /// <summary>
        /// Maps a type's full name to the TypeInfo used to construct it. A later type with the same
        /// name overwrites the earlier one.
        /// </summary>
        private static readonly Dictionary<String, TypeInfo> _knownViewItemsByFullName = new Dictionary<String, TypeInfo>();

        #endregion // Members

        #region Properties

        public static IEnumerable<String> AvailableDetailViewItemFullNames
        {
            get
            {
                lock (_knownViewItemsLockObject)
                {
                    return _knownViewItemsByFullName.Keys;
                }
            }
        }

        #endregion // Properties

        #region Construction

        /// <summary>
        /// Any failure during the scan is logged and swallowed. The registry keeps whatever types
        /// were added before the failure, and lookups for the rest return false.
        /// </summary>
        static ValueStreamsViewDetailItemFactory()
        {
            try
            {
                InitValueStreamsViewDetailItemFactory();
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        #endregion Construction

        /// <summary>
        /// Empty body. Calling it runs the static constructor if that has not run yet, which
        /// performs the scan.
        /// </summary>
        public static void ForceInitialize()
        {

        }

        #region Methods

        private static void InitValueStreamsViewDetailItemFactory()
        {
            // Search for all classes that are derived from IValueStreamsViewDetailItem
            foreach (TypeInfo typeInfo in AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(IValueStreamsViewDetailItem) }, new[] { AssemblySearchOption.ComponentsDirectories }))
            {
                // Each found type is constructed once during the scan, and the key is the full
                // name of the instance's runtime type.
                String fullName = ((IValueStreamsViewDetailItem)typeInfo.InvokeDefaultConstructor()).GetType().FullName;

                lock (_knownViewItemsLockObject)
                {
                    _knownViewItemsByFullName[fullName] = typeInfo;
                }
            }
        }

        /// <summary>
        /// Tries to get detail view item.
        /// </summary>
        /// <param name="viewItemTypeFullName">Full name of the view item type.</param>
        /// <param name="viewItem">The view item.</param>
        /// <returns>bool</returns>
        public static bool TryGetDetailViewItem(String viewItemTypeFullName, out IValueStreamsViewDetailItem viewItem)
        {
            // Builds a new instance on every successful call. An unknown name leaves viewItem null
            // and returns false.
            viewItem = null;

            lock (_knownViewItemsLockObject)
            {
                TypeInfo typeInfo;

                if (_knownViewItemsByFullName.TryGetValue(viewItemTypeFullName, out typeInfo))
                {
                    viewItem = (IValueStreamsViewDetailItem)typeInfo.InvokeDefaultConstructor();
                }
            }

            return viewItem != null;
        }

        #endregion // Methods
    }

}
