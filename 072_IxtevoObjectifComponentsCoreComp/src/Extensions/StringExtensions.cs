using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions
{
   internal static class StringExtensions
   {
      /// <summary>
      /// Only the first character is upper-cased, so "id" becomes "Id". Null and empty input both
      /// return an empty string.
      /// </summary>
      public static string ConvertCamelCaseToPascalCase(this string value)
      {
         if (string.IsNullOrEmpty(value))
         {
            return string.Empty;
         }

         if (value.Length == 1)
         {
            return value.ToUpper();
         }

         return value[0].ToString().ToUpper() + value.Substring(1);
      }

      /// <summary>
      /// Gets the stereotype name from artifact aware property key.
      /// Artifact aware properties must include stereotype name as String at the end of key e.g. 'Artifact.Name|Product', 
      /// where second part is mandatory parameter to decide whether specific artifact aware property needs to be processd or not.
      /// </summary>
      /// <param name="artifactAwarePropertyKey">The artifact aware property key.</param>
      /// <returns>Stereotype type</returns>
      public static string GetStereoTypeNameFromArtifactAwarePropertyKey(this string artifactAwarePropertyKey)
      {
         // The part after the last '|' is taken, so "Artifact.Name|Product" yields "Product". Keys
         // without '|' return null, and a null key throws.
         if (artifactAwarePropertyKey.Contains('|'))
         {
            return artifactAwarePropertyKey.Split('|').Last();
         }

         return null;
      }
   }
}
