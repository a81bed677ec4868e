/*
 * Tests which named property a SubsetsAttribute refers to by comparing its PropertyName with fixed
 * strings. Each test is an exact, case-sensitive match and returns false for a null attribute
 * through the null-conditional access. The two relationship-context checks add a three-state flag:
 * true selects the server side, false selects the client-or-owner side, and null matches neither.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers
{
    internal static class SubsetsAttributeExtensions
    {
        public static bool IsOwner(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "Owner";
        }

        public static bool IsOwnedElements(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "OwnedElements";
        }

        public static bool IsReferencedElement(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "ReferencedElement";
        }

        public static bool IsClientElement(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "ClientElement";
        }

        public static bool IsServerElement(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "ServerElement";
        }

        public static bool IsClients(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "Clients";
        }

        public static bool IsServers(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "Servers";
        }

        /// <summary>
        /// The compared strings use the spelling "ArtifactRship", not the longer wording in the
        /// method names, so renaming a method must not change the literal.
        /// </summary>
        public static bool IsArtifactRelationshipParent(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "ArtifactRshipParent";
        }

        public static bool IsArtifactRelationshipClient(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "ArtifactRshipClient";
        }

        public static bool IsArtifactRelationshipServer(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "ArtifactRshipServer";
        }

        public static bool IsArtifactParent(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "ArtifactParent";
        }

        public static bool IsDiagramElements(this SubsetsAttribute attr)
        {
            return attr?.PropertyName == "DiagramElements";
        }

        public static bool IsClientElementOrOwner(this SubsetsAttribute attr)
        {
            // A null attribute switches on null, matches no case and falls through to false.
            switch (attr?.PropertyName)
            {
                case "ClientElement":
                case "Owner":
                    return true;
            }

            return false;
        }

        public static bool IsValidRelationshipServerElement(this SubsetsAttribute attr, bool? relationshipContextIsSource)
        {
            // A null context never matches, because a nullable bool equal to null is not equal to
            // true.
            return relationshipContextIsSource == true && attr?.PropertyName == "ServerElement";
        }

        public static bool IsValidRelationshipClientOrOwnerElement(this SubsetsAttribute attr, bool? relationshipContextIsSource)
        {
            // Requires the context to be exactly false; for true or null, short-circuiting skips
            // the attribute test. A null attribute still yields false inside
            // IsClientElementOrOwner.
            return relationshipContextIsSource == false && attr.IsClientElementOrOwner();
        }
    }
}
