using System;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Extensions
{
   /// <summary>
   /// Maps import types to the suffix used when building localization keys.
   /// </summary>
   public static class ImportTypeExtension
   {
      public static string GetLocalizationImportTypeSuffix(this ImportType importType)
      {
         // The suffix equals the enum member name; values not listed here yield an empty suffix
         // rather than throwing.
         switch (importType)
         {
            case ImportType.Original:
               return nameof(ImportType.Original);
            case ImportType.Variant:
               return nameof(ImportType.Variant);
            case ImportType.Template:
               return nameof(ImportType.Template);
            case ImportType.OrganizationTemplate:
               return nameof(ImportType.OrganizationTemplate);
            case ImportType.Revision:
               return nameof(ImportType.Revision);
            case ImportType.RevisionEntity:
               return nameof(ImportType.RevisionEntity);
            default:
               return String.Empty;
         }
      }
   }
}
