/*
 * Keeps a registry that maps query type strings to IQueryDataService implementations found in the
 * components directories. The static constructor scans once, on first use of the class. It creates
 * one instance of each class only to read its QueryType, and it stores the type info.
 * TryGetQueryDataService builds a fresh instance on each call, under a shared lock.
 */
using Ixtevo.RiaFramework.RiaAssemblyService;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.QueryDataServices
{
    public static class QueryDataServiceFactory
    {
        private static readonly object KnownQueryDataServiceInfosLockObject = new object();
        private static readonly Dictionary<string, TypeInfo> KnownQueryDataServiceInfosByQueryType = new Dictionary<string, TypeInfo>();

        static QueryDataServiceFactory()
        {
            try
            {
                Init();
            }
            catch (System.Exception)
            {
                // Because the exception is rethrown inside a static constructor, it surfaces as a
                // TypeInitializationException, and the class can't be used after that.
                throw;
            }
        }
        
        /// <summary>
        /// The body is empty. Calling it runs the static constructor, so the scan can happen at a
        /// chosen time.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        private static void Init()
        {
            foreach (var foundAssemblyTypeInfo in AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(IQueryDataService) }, AssemblySearchOption.ComponentsDirectories))
            {
                var knownPlanAlgoService = foundAssemblyTypeInfo.InvokeDefaultConstructor() as IQueryDataService;

                // Classes that don't cast to IQueryDataService, or that have an empty QueryType,
                // are skipped.
                if (knownPlanAlgoService != null && !string.IsNullOrEmpty(knownPlanAlgoService.QueryType))
                {
                    lock(KnownQueryDataServiceInfosLockObject)
                    {
                        // The indexer assignment lets a later class with the same QueryType
                        // replace an earlier one without throwing.
                        KnownQueryDataServiceInfosByQueryType[knownPlanAlgoService.QueryType] = foundAssemblyTypeInfo;
                    }
                }
            }
        }
        
        public static bool TryGetQueryDataService(string queryType, out IQueryDataService queryDataServiceInstance)
        {
            queryDataServiceInstance = null;

            TypeInfo queryTypeInfo;
            lock(KnownQueryDataServiceInfosLockObject)
            {
                // A null queryType makes TryGetValue throw an ArgumentNullException.
                if(!KnownQueryDataServiceInfosByQueryType.TryGetValue(queryType, out queryTypeInfo))
                {
                    return false;
                }
                
                queryDataServiceInstance = queryTypeInfo.InvokeDefaultConstructor() as IQueryDataService;
            }

            // Returns false if the constructed object does not cast to IQueryDataService.
            return queryDataServiceInstance != null;
        }
    }

    
}
