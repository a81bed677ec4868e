/*
 * Finds every exported non-abstract IExtensionParameterProvider type in the component directories
 * once, in the static constructor, and keeps one instance per type, created the first time
 * providers are requested. Callers get the providers, their parameter descriptions, or a JSON
 * object built from parameter view data. In that object, built-in entries take their values from
 * the provider matching their name and the other entries take the values stored on the view data.
 * Discovery errors are logged instead of thrown, so the service may then know fewer providers or
 * none.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters
{
    public class ExtensionParameterService
    {
        static ExtensionParameterService()
        {
            try
            {
                Init();
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Calling this runs the static constructor if it has not run yet, so provider discovery
        /// happens at this point instead of at the first real use.
        /// </summary>
        public static void ForceInitialize() {}

        private static void Init()
        {
            var parameterProviderTypeInfos = AssemblyReader.GetExportedNonAbstractClasses(new[]{typeof(IExtensionParameterProvider)}, new[]{AssemblySearchOption.ComponentsDirectories});
            foreach (var providerTypeInfo in parameterProviderTypeInfos)
            {
                lock (KnownParameterProvidersLockObject)
                {
                    KnownParameterProvidersInfos.Add(providerTypeInfo);
                }
            }
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so Logger and the
        /// collections below are ready when Init runs, even though they are declared after it.
        /// </summary>
        protected static readonly ILog Logger = LogManager.GetLogger(typeof(ExtensionParameterService));

        /// <summary>
        /// Holds the discovered provider types; only Init appends to it, always under the lock.
        /// </summary>
        private static readonly IList<TypeInfo> KnownParameterProvidersInfos = new List<TypeInfo>();
        /// <summary>
        /// Keyed by the provider type's full name and filled on demand by GetParameterProviders, so
        /// repeated calls reuse the same instances.
        /// </summary>
        private static readonly Dictionary<string, IExtensionParameterProvider> KnownParameterProvidersByFullName = new Dictionary<string, IExtensionParameterProvider>();
        private static readonly object KnownParameterProvidersLockObject = new object();

        public static IEnumerable<IExtensionParameterProvider> GetParameterProviders()
        {
            lock (KnownParameterProvidersLockObject)
            {
                foreach (var providerTypeInfo in KnownParameterProvidersInfos)
                {
                    // The lookup and creation happen under the lock, so each provider type is
                    // constructed only once.
                    if (!KnownParameterProvidersByFullName.ContainsKey(providerTypeInfo.Type.FullName))
                    {
                        KnownParameterProvidersByFullName[providerTypeInfo.Type.FullName] =
                            (IExtensionParameterProvider) providerTypeInfo.InvokeDefaultConstructor();
                    }
                }

                // A copy is returned so callers enumerate it outside the lock, unaffected by later
                // additions.
                return KnownParameterProvidersByFullName.Values.ToList();
            }
        }

        public static IEnumerable<AvailableExtensionParameterInfo> GetBuiltInParameters()
        {
            // Each provider is asked for a fresh description; the result is lazy and is evaluated
            // when the caller enumerates it.
            return GetParameterProviders().Select(p => p.GetParameter());
        }

        public static string SerializeParameters(RiaSession session, object contextEntity, ICollection<ExtensionParameterViewData> extensionParameters)
        {
            // ToDictionary throws ArgumentException if two providers report the same parameter
            // name. Built-in view data whose name no provider claims is dropped without error.
            var providersByParameterName = GetParameterProviders().ToDictionary(prov => prov.GetParameter().Name, prov => prov);
            var serializedBuiltInParameters = extensionParameters.Where(param =>
                param.IsBuiltIn &&
                providersByParameterName.ContainsKey(param.Name)
            ).Select(param =>
                providersByParameterName[param.Name]
            ).ToList();

            // Built-In Parameters
            var serializedBuiltInParameterValues =
                serializedBuiltInParameters
                .Select(prov => new KeyValuePair<string, object>(prov.GetParameter().Name, prov.GetParameterValue(session,contextEntity)));

            // Normal Manual Parameters
            var serializedNonBuiltInParameterValues =
                extensionParameters
                .Where(param => !param.IsBuiltIn)
                .Select(param => new KeyValuePair<string, object>(param.Name, param.ValueAsBool ?? ((object) param.ValueAsDouble ?? param.ValueAsString)));

            // Concat & Serialize
            var serializedParameterDictionary =
                serializedBuiltInParameterValues
                    .Concat(serializedNonBuiltInParameterValues)
                    .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

            return JsonConvert.SerializeObject(serializedParameterDictionary);
        }
    }
}
