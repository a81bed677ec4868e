/*
 * Creates instances of any type through its parameterless constructor. A name is resolved first
 * with Type.GetType and then by searching each assembly loaded in the current AppDomain. The
 * assembly list is cached in a static field shared by all instances. Any construction failure
 * yields null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.GenericFactories
{
    public class SimpleGenericFactory : IGenericFactory
    {
        private static ICollection<Assembly> _availableAssemblies;

        public object CreateInstanceOfType(string typeFullName)
        {
            // Type.GetType with a name that is not assembly-qualified only searches the calling
            // assembly and mscorlib, which is why the loaded assemblies are scanned next.
            var type = Type.GetType(typeFullName);
            if (type != null)
            {
                return CreateInstanceOfType(type);
            }

            foreach (var assembly in GetAvailableAssemblies())
            {
                // The first assembly that defines the name wins, so the same full name in two
                // assemblies resolves to whichever GetAssemblies listed first.
                type = assembly.GetType(typeFullName);
                if (type != null)
                {
                    return CreateInstanceOfType(type);
                }
            }

            return null;
        }

        private IEnumerable<Assembly> GetAvailableAssemblies()
        {
            // The snapshot is only refreshed when it is missing or empty, so assemblies loaded
            // after a non-empty snapshot are not searched.
            if (_availableAssemblies == null || !_availableAssemblies.Any())
            {
               _availableAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            }

            return _availableAssemblies;
        }

        public object CreateInstanceOfType(Type type)
        {
            try
            {
                return Activator.CreateInstance(type);
            }
            catch
            {
                return null;
            }
        }
    }
}
