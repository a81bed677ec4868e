/*
 * Enumerates three tree query property kinds: ColumnValueProperty, PObjectUserDefinedProperty and
 * DomainElementProperty.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants
{
  public enum TreeQueryPropertyKind
  {
    ColumnValueProperty,
    PObjectUserDefinedProperty,
    DomainElementProperty,
  }
}
