/*
 * Adds a lookup on a database user revision that returns its upload-file-products settings as
 * wrappers. It walks the user's DomainElements, keeps those whose subtype name matches the
 * settings type, and wraps each one with the given session. The attributes register it as an
 * extension of DatabaseUserRevision that subsets DomainElements.
 */
using System.Linq;

using Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappersRevisions
{
    [EntityWrapperExtension(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision))]
    public static class ProductEntityWrappersRevisionsDatabaseUserExt
    {
        [RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperTypeAttribute(typeof(UploadFileProductsSettingsRevision))]
        public static System.Collections.Generic.IList<UploadFileProductsSettingsRevision> GetUploadFileProductsSettings(this global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision databaseUserRevision, RiaFramework.RiaServices.RiaSession session)
        {
            // A user with no matching elements gets an empty list, not null.
            System.Collections.Generic.IList<UploadFileProductsSettingsRevision> result = new System.Collections.Generic.List<UploadFileProductsSettingsRevision>();

            foreach (var d in databaseUserRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.UploadFileProductsSettings"))
            {
                result.Add(new UploadFileProductsSettingsRevision(session, d));
            }

            return result;
        }
    }
}
