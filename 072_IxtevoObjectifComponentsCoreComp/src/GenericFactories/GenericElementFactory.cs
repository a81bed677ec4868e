/*
 * Creates blank IElement entities from a Type or from a full name that EntityService knows as an
 * entity type, and gives each an empty Name. It returns null instead of throwing when the name is
 * unknown, construction fails, or the object is not an IElement.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.GenericFactories
{
    public class GenericElementFactory : IGenericFactory
    {
        public object CreateInstanceOfType(string typeFullName)
        {
            Type type;

            if (!EntityService.TryGetKnownEntityTypeByFullName(typeFullName, out type))
            {
                return null;
            }

            return CreateInstanceOfType(type);
        }

        public object CreateInstanceOfType(Type type)
        {
            try
            {
                // Activator.CreateInstance(Type) needs a public parameterless constructor; without
                // one it throws, and the catch below turns that into null.
                var element = Activator.CreateInstance(type) as IElement;

                if (element == null)
                {
                    return null;
                }

                // A new element gets an empty Name rather than whatever default it has.
                element.Name = string.Empty;

                return element;
            }
            catch
            {
                return null;
            }
        }
    }
}
