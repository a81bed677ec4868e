/*
 * Enumerates the eight value type kinds a tree query domain element property can take.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants
{
  public enum TreeQueryDomainElementPropertyTypeKind
  {
    Boolean,
    Text,
    LargeText,
    Long,
    Double,
    Binary,
    DateTime,
    Enum,
  }
}
