/*
 * Maps an import type to the suffix used when building localization keys; the suffix is the name
 * of the enum member itself.
 */
using System;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Extensions
{
   public static class ImportTypeExtension
   {
      public static string GetLocalizationImportTypeSuffix(this ImportType importType)
      {
         // Each listed member returns its own name through nameof, so renaming a member also
         // changes its key suffix. Any other value, including one cast from an unlisted integer,
         // returns an empty string.
         switch (importType)
         {
            case ImportType.OriginalFromVariant:
               return nameof(ImportType.OriginalFromVariant);
            case ImportType.VariantFromOriginal:
               return nameof(ImportType.VariantFromOriginal);
            case ImportType.ProjectFromTemplate:
               return nameof(ImportType.ProjectFromTemplate);
            case ImportType.OrganizationFromTemplate:
               return nameof(ImportType.OrganizationFromTemplate);
            case ImportType.ConflictOnRevisions:
               return nameof(ImportType.ConflictOnRevisions);
            case ImportType.ConflictOnRevisionWithCurrentVersion:
               return nameof(ImportType.ConflictOnRevisionWithCurrentVersion);
            default:
               return String.Empty;
         }
      }
   }
}
