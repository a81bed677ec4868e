/*
 * Exception type that carries a message together with the inner exception that caused it.
 */
using System;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeClient
{
    public class OfficeClientException : Exception
    {        
        public OfficeClientException(string message, Exception ex) : base(message, ex)
        { }
    }
}
