/*
 * Records the nodes visited while serializing data against a JSON schema and throws when an object
 * or enumerable node with a referenced schema comes up again for the same owner and value. Each
 * VisitNode call both checks and records. A match needs the very same schema property instance,
 * and uses == on the owner and value, which for these object-typed members means reference
 * equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Extensions;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
  internal class JsonSchemaCircularReferenceProtection
  {
    private class SchemaNode
    {
      public JsonSchemaProperty SchemaProperty { get; set; }
      public object PropertyOwner { get; set; }
      public object PropertyValue { get; set; }

      public override bool Equals(object obj)
      {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((SchemaNode) obj);
      }

      /// <summary>
      /// Because the comparison uses == on object, two boxed values that are equal but separate
      /// instances do not match.
      /// </summary>
      private bool Equals(SchemaNode other)
      {
        return ReferenceEquals(SchemaProperty, other.SchemaProperty) &&
          PropertyOwner == other.PropertyOwner &&
          PropertyValue == other.PropertyValue;
      }

      public override int GetHashCode()
      {
        return ((SchemaProperty != null ? SchemaProperty.GetHashCode() : 0) * 397 ^
          (PropertyOwner != null ? PropertyOwner.GetHashCode() : 0)) * 397 ^
          (PropertyValue != null ? PropertyValue.GetHashCode() : 0);
      }
    }

    /// <summary>
    /// The list is never cleared, so a node seen anywhere earlier in this instance's life counts as
    /// visited, not only along the current path. Each visit scans the list linearly.
    /// </summary>
    private readonly List<SchemaNode> _visitedNodes = new List<SchemaNode>();

    public void VisitNode(
        object propertyOwner,
        JsonSchemaProperty schemaProperty,
        object propertyValue)
    {
      // Nodes for primitive properties are neither checked nor recorded.
      if ( !schemaProperty.IsOfObjectType() && !schemaProperty.IsOfEnumerableType() ) return;

      var schemaNode = new SchemaNode
      {
        PropertyOwner = propertyOwner,
        PropertyValue = propertyValue,
        SchemaProperty = schemaProperty
      };

      // A match needs the same schema property instance, so only properties with a referenced
      // schema can raise this. Nodes without one are still recorded.
      if ( schemaProperty.ReferencedSchema != null && _visitedNodes.Any( node => node.Equals( schemaNode ) ) )
        throw new Exception( $"_MESSAGE_|ExtensionService_Exceptions_CircularReferenceDetectedDuringSerialization|{schemaProperty.Id ?? schemaProperty.Name}" );

      _visitedNodes.Add( schemaNode );
    }
  }
}
