/*
 * Builds a display name for a pattern context element, using an explicit name first and otherwise
 * its client and server element names.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Extensions {
    using System;

    public static class PatternElementNameExtension {
        public static String GetPatternContextElementDisplayName(this String name, String clientElementName, String serverElementName) {
            if (!String.IsNullOrEmpty(name)) {
                return name;
            }

            var hasClientName = !String.IsNullOrEmpty(clientElementName);
            var hasServerName = !String.IsNullOrEmpty(serverElementName);
            // Null and empty both count as missing. Example: an empty name with client "A" and
            // server "B" gives "A - B"; with none set, the result is an empty string, never null.
            if (hasClientName && hasServerName) {
                return $"{clientElementName} - {serverElementName}";
            }

            if (hasClientName) {
                return clientElementName;
            }

            if (hasServerName) {
                return serverElementName;
            }

            return String.Empty;
        }
    }
}
