using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants
{
    /// <summary>
    /// Factory class to create instances of IConfigurableAiAssistant based on their full type names.
    /// </summary>
    public static class AiAssistantFactory
    {
        private static readonly ILog _logger;
        private static readonly ConcurrentDictionary<string, TypeInfo> _knownConfigurableAssistantsByFullName;

        /// <summary>
        /// Discovery runs once per AppDomain; types loaded after this point are never registered.
        /// </summary>
        static AiAssistantFactory()
        {
            _logger = LogManager.GetLogger(typeof(AiAssistantFactory));
            try
            {
                // ToDictionary throws on two discovered types sharing a full name, which makes the
                // type initializer fail; keys compare case-sensitively.
                _knownConfigurableAssistantsByFullName = new ConcurrentDictionary<string, TypeInfo>(AssemblyReader.GetExportedNonAbstractClasses(new Type[] { typeof(IAiAssistant) }, AssemblySearchOption.ComponentsDirectories, AssemblySearchOption.CoreComponentDirectories, AssemblySearchOption.ApplicationDirectory).ToDictionary(ti => ti.Type.FullName, ti => ti));
                _logger.Info("Initializing ConfigurableAssistantFactory done.");
            }
            catch (Exception ex)
            {
                // Rethrowing after logging means every later use of this class throws
                // TypeInitializationException instead of working with an empty registry.
                _logger.Warn(ex.Message, ex);
                throw;
            }
        }

        /// <summary>
        /// Needs to be called only once to initialize the static constructor.
        /// </summary>
        public static void ForceInitialize()
        {
            //just for the static constructor
        }

        /// <summary>
        /// Tries to create an instance of IConfigurableAiAssistant based on its full type name.
        /// </summary>
        /// <param name="fullTypeName">Full name of the to be created AI assistant type.</param>
        /// <param name="configurableAssistant">The instance of the AI assistant.</param>
        /// <returns>Returns <c>true</c> in case the instance can be created.</returns>
        public static bool TryGetConfigurableAssistant(string fullTypeName, out IAiAssistant configurableAssistant)
        {
            configurableAssistant = null;

            // A null fullTypeName makes the dictionary lookup throw ArgumentNullException rather
            // than return false.
            if (_knownConfigurableAssistantsByFullName.TryGetValue(fullTypeName, out TypeInfo configurableAssistantTypeInfo))
            {
                // Only a public parameterless constructor is accepted; a known type without one
                // yields false, same as an unknown name.
                var constructorInfo = configurableAssistantTypeInfo.Type.GetConstructor(Type.EmptyTypes);
                if (constructorInfo == null)
                {
                    return false;
                }
                // The returned instance is not initialized; callers must call
                // InitializeAiAssistant themselves.
                configurableAssistant = (IAiAssistant)constructorInfo.Invoke(null);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an enumerable of all available IConfigurableAiAssistant implementations without initialization.
        /// </summary>
        /// <param name="predicate">A <see cref="Func{TInput, TResult}"/> to define the filter condition.</param>
        public static IEnumerable<IAiAssistant> GetAvailableConfigurableAssistants(Func<IAiAssistant, bool> predicate = null)
        {
            // A fresh instance is created per type on each enumeration, and the deferred iterator
            // does this lazily, so every re-enumeration builds new objects.
            foreach (TypeInfo configurableAssistantTypeInfo in _knownConfigurableAssistantsByFullName.Values)
            {
                // A type without a usable default constructor fails here and stops the whole
                // enumeration.
                IAiAssistant configurableAssistant = (IAiAssistant)configurableAssistantTypeInfo.InvokeDefaultConstructor();

                if (predicate == null || predicate(configurableAssistant))
                {
                    yield return configurableAssistant;
                }
            }
        }

        /// <summary>
        /// Returns an enumerable of all available IConfigurableAiAssistant implementations with initialization filtered by <paramref name="stereoType"/>.
        /// </summary>
        public static IEnumerable<IAiAssistant> GetAvailableConfigurableAssistants(RiaSession session, IStereoType stereoType)
        {
            // Every candidate is initialized with the session before the stereotype check, so
            // initialization cost and side effects apply even to assistants that end up filtered
            // out.
            return AiAssistantFactory.GetAvailableConfigurableAssistants((IAiAssistant configurableAssistant) =>
            {
                configurableAssistant.InitializeAiAssistant(session, null);
                return configurableAssistant.IsValid(stereoType);
            });
        }
    }
}
