/*
 * Reads an entry of a Hashtable as a bool flag.
 */
using System.Collections;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;

internal static class HashtableExtensions
{
    /// <summary>
    /// Returns false when the key is absent or its value is not a boxed bool, null included. Only a
    /// stored true yields true.
    /// </summary>
    internal static bool GetValueAsBool(this Hashtable contextCollection, string keyName)
    {
        if (!contextCollection.ContainsKey(keyName))
        {
            return false;
        }

        bool value;
        object valueObject = contextCollection[keyName];

        if (valueObject is bool boolValue)
        {
            value = boolValue;
        }
        else
        {
            return false;
        }

        return value;
    }
}
