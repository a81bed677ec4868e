/*
 * Turns a full type name into a new instance by asking each factory in turn and returning the
 * first non-null result, or null if every factory fails. The element factory runs before the
 * wrapper factory, so a name both could build yields a plain IElement.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.GenericFactories
{
    public class GenericFactoryService
    {
        public static object CreateInstanceOfType(RiaSession session, string typeFullName)
        {
            object instance = null;
            foreach (var factory in GetAvailableFactories(session))
            {
                instance = factory.CreateInstanceOfType(typeFullName);
                if (instance != null)
                {
                    break;
                }
            }

            return instance;
        }

        private static IEnumerable<IGenericFactory> GetAvailableFactories(RiaSession session)
        {
            // Order is important if one type name may resolve to more than one actual type.
            yield return new GenericElementFactory();
            // Because the iterator is lazy and the loop breaks on success, this factory is only
            // constructed when the element factory returned null.
            yield return new GenericEntityWrapperFactory(session);
        }
    }
}
