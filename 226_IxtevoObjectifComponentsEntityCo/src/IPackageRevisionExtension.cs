using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions
{
    public static class IPackageRevisionExtension
    {
        /// <summary>
        /// Find the closest parent or current package revision which is assiged to a language.
        /// </summary>
        /// <param name="packageRevision">Current package revision.</param>
        /// <returns>Root package revision.</returns>
        public static IPackageRevision LanguageRootPackageRevision(this IPackageRevision packageRevision)
        {
            IPackageRevision current = packageRevision;

            while (current != null)
            {
                // Null and empty both count as unassigned.
                if (!string.IsNullOrEmpty(current.AssignedLanguage))
                {
                    return current;
                }

                // A pattern parent is skipped over to the pattern's own package, so the pattern
                // itself is never checked for a language; a null pattern package ends the walk.
                current = current.ParentAsPattern != null ? current.ParentAsPattern.ParentAsPackage : current.ParentAsPackage;
            }

            // Reached when the start is null or no ancestor has a language.
            return null;
        }
    }
}
