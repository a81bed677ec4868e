/*
 * Converts stored numeric authorization kinds into RestApiAuthorizationKind values and maps those
 * onto the JiraAuthorizationKind values used by the Jira interface. A number is first turned into
 * the REST kind, which can then be translated, and only the two supported kinds get through.
 */
using System;

using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Priritro.Components.RestApiComponent.JiraInterface.Enums;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices.Extensions
{
    /// <summary>
    /// Extensions necesary for Rest services.
    /// </summary>
    public static class RestApiAuthorizationKindExtension
    {
        /// <summary>
        /// Gets the current sent RestApiAuthorizationKind.
        /// </summary>
        /// <param name="authorizationKindAsLong">Long value of authorizationKind.</param>
        /// <returns> The converted RestApiAuthorizationKind </returns>
        public static RestApiAuthorizationKind GetRestApiAuthorizationKind(this long authorizationKindAsLong)
        {
            // An explicit enum cast keeps any number as it is, even one that names no member; if
            // the conversion fails, Bearer is returned as the default kind.
            try
            {
                return (RestApiAuthorizationKind)authorizationKindAsLong;                
            }
            catch
            {
                return RestApiAuthorizationKind.Bearer;
            }
        }

        /// <summary>
        /// Gets the current JiraAuthorizationKind.
        /// </summary>
        /// <param name="authorizationKind">The RestApiAuthorizationKind to convert.</param>
        /// <returns> The converted JiraAuthorizationKind </returns>
        public static JiraAuthorizationKind GetRestApiAuthorizationKind(this RestApiAuthorizationKind authorizationKind)
        {
            // Only Bearer and Basic have a Jira counterpart; any other value, including an
            // undefined number produced by the conversion above, throws ArgumentException.
            switch (authorizationKind)
            {
                case RestApiAuthorizationKind.Bearer:
                    return JiraAuthorizationKind.Bearer;
                case RestApiAuthorizationKind.Basic:
                    return JiraAuthorizationKind.Basic;
                default:
                    throw new ArgumentException("Authorization kind is not valid.");
            }
        }

    }
}
