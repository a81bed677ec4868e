/*
 * Raised by RegEdit when a registry key cannot be opened or created.
 */
using System;


namespace Ixtevo.Objectif.Components.UtilsComponent.MTUTIL
{
    public class RegistryAccessException : Exception
    {
        public RegistryAccessException(string message)
        : base(message)
        {
        }

    }

}
