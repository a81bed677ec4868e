/*
 * Collects the database user's domain elements whose subtype name equals the full name of
 * UploadFileProductsSettings, and wraps each one with the given session, so callers get typed
 * settings objects.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers
{

    /// <summary>
    /// Extension class
    /// </summary>
    [EntityWrapperExtension(typeof(DatabaseUser))]
    public static class ProductEntityWrappersDatabaseUserExt
    {
        /// <summary>
        /// Gets a list with wrapped instances of UploadFileProductsSettings.
        /// </summary>
        /// <param name="databaseUser">The singleton instance.</param>
        /// <param name="session">The riaSession</param>
        [ExtensionMethodWrapperType(typeof(UploadFileProductsSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<UploadFileProductsSettings> GetUploadFileProductsSettings(this DatabaseUser databaseUser, RiaSession session)
        {
            IList<UploadFileProductsSettings> result = new List<UploadFileProductsSettings>();
            // The match is an exact, case-sensitive string comparison, and it is the same string
            // the UploadFileProductsSettings(session) constructor assigns, so elements created
            // that way are found here.
            foreach (IDomainElement instance in databaseUser.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.UploadFileProductsSettings"))
            {
                // The attaching constructor throws ArgumentNullException for a null session, but
                // only when at least one element matches.
                result.Add(new UploadFileProductsSettings(session, instance));
            }
            // If nothing matches, the new list is returned empty rather than null.
            return result;
        }
    }
}
