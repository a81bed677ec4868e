/*
 * Builds the pipe-separated localizable message strings used in exceptions and checks that a
 * stereotype matches an entity type. The messages start with "_MESSAGE_", then the localization
 * key, then any arguments.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions
{
   internal static class ValidationExtensions
   {
      /// <summary>
      /// For example, "Key".GetValidationException("a", "b") carries "_MESSAGE_|Key|a|b"; with no
      /// arguments it carries "_MESSAGE_|Key".
      /// </summary>
      internal static JsonSchemaValidationException GetValidationException(this string exceptionLocalizationKey, params string[] strings)
      {
         return new JsonSchemaValidationException(strings.Length > 0
            ? $"_MESSAGE_|{exceptionLocalizationKey}|{string.Join("|", strings)}"
            : $"_MESSAGE_|{exceptionLocalizationKey}");
      }

      /// <summary>
      /// Throws when the stereotype is missing, or when its GetObjectifType() differs from the
      /// given full type name.
      /// </summary>
      public static void AssertStereoTypeValid(this string elementEntityFullTypeName, IStereoType elementEntityStereoType)
      {
         if (elementEntityStereoType == null)
         {
            throw new Exception($"_MESSAGE_|ExtensionService_Exceptions_IdentifyingStereoTypeFailed|_METALOCALIZATIONKEY_{elementEntityFullTypeName}");
         }
         if (elementEntityStereoType.GetObjectifType() != elementEntityFullTypeName)
         {
            throw new Exception($"_MESSAGE_|ExtensionService_Exceptions_IdentifyingStereoTypeByNameFailed|{elementEntityStereoType.Name}|_METALOCALIZATIONKEY_{elementEntityFullTypeName}");
         }
      }
   }
}
