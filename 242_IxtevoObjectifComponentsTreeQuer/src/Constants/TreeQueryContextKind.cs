/*
 * Enumerates four context kinds: element or other-context identifiers, each plain or referencing a
 * parent field.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants
{
  public enum TreeQueryContextKind
  {
    ElementIdentifiers,
    OtherContextIdentifiers,
    ElementIdentifiersReferencingParentField,
    OtherContextIdentifiersReferencingParentField,
  }
}
