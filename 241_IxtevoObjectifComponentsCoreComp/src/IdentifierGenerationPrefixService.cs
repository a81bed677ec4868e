using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration
{
    /// <summary>
    /// Supplies the identifier prefix that a generated identifier of one entity type starts with,
    /// where the stereotype's pattern gives none (or the element lies in a pattern).
    /// </summary>
    public abstract class IdentifierGenerationPrefixServiceBase
    {
        /// <summary>
        /// The entity type (as a stereotype's ObjectiF type names it) that this service serves.
        /// </summary>
        public abstract Type EntityType { get; }

        public abstract bool TryGetIdentierPrefixFallback(IStereoType stereoType, out string fallbackPrefix);
    }

    public abstract class IdentifierGenerationPrefixServiceBase<TEntity> : IdentifierGenerationPrefixServiceBase
    {
        public override Type EntityType
        {
            get { return typeof(TEntity); }
        }
    }

    /// <summary>
    /// Finds every prefix service among the application's assemblies once per process and asks the
    /// one whose entity type fits the stereotype's ObjectiF type. A type that no service serves gets
    /// no prefix.
    /// </summary>
    public static class IdentifierGenerationPrefixServiceFactory
    {
        private static readonly List<IdentifierGenerationPrefixServiceBase> _services = new List<IdentifierGenerationPrefixServiceBase>();

        static IdentifierGenerationPrefixServiceFactory()
        {
            var types = AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(IdentifierGenerationPrefixServiceBase) }, default(AssemblySearchOption), AssemblySearchOption.ApplicationSubDirectories, AssemblySearchOption.ThirdPartyDirectories);
            foreach (var typeInfo in types.Where(t => t.Type.GetConstructor(Type.EmptyTypes) != null))
            {
                _services.Add((IdentifierGenerationPrefixServiceBase)typeInfo.InvokeDefaultConstructor());
            }
        }

        public static void ForceInitialize()
        {
            // An empty method to force a call to the static constructor.
        }

        public static string GetIdentifierPrefix(string objectifType, IStereoType stereoType)
        {
            if (string.IsNullOrEmpty(objectifType))
            {
                return string.Empty;
            }

            Type entityType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(objectifType, false)).FirstOrDefault(t => t != null);
            foreach (var service in _services)
            {
                if (service.EntityType.FullName == objectifType || (entityType != null && service.EntityType.IsAssignableFrom(entityType)))
                {
                    if (service.TryGetIdentierPrefixFallback(stereoType, out string prefix))
                    {
                        return prefix ?? string.Empty;
                    }
                }
            }

            return string.Empty;
        }
    }
}
