/*
 * Builds a sub-schema id by appending the URI-escaped navigation path to the parent's sub-schema
 * id, or to "#" at the root. A ':'-separated, escaped source artifact property name follows when
 * one is set.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
  public class JsonSchemaIdBuilder
  {
    public const char SubSchemaIdStereoTypeSeparator = ':';

    public static string BuildSubSchemaId( ExtensionSchemaEntityViewData parent, EntityPropertyInfo target )
    {
      var subSchemaBase = Uri.EscapeDataString( target.NavigationPath );

      if ( !string.IsNullOrEmpty( target.SourceArtifactPropertyName ) )
        subSchemaBase += $"{SubSchemaIdStereoTypeSeparator}{Uri.EscapeDataString( target.SourceArtifactPropertyName )}";

      var rootSchemaName = !string.IsNullOrEmpty( parent.SubSchemaId ) ? parent.SubSchemaId : "#";

      // For example, with an empty parent id, NavigationPath "Order Items" and source "Src", the
      // result is "#/Order%20Items:Src". Escaping also turns any ':' in the parts into %3A, so the
      // separator stays unambiguous.
      return $"{rootSchemaName}{'/'}{subSchemaBase}";
    }
  }
}
