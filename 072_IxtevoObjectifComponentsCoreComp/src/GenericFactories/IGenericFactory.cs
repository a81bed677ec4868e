/*
 * Contract for creating objects, either from a type's full name given as a string or from a Type.
 */
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.GenericFactories
{
    public interface IGenericFactory
    {
        object CreateInstanceOfType(string typeFullName);
        object CreateInstanceOfType(Type type);
    }
}
