/*
 * Holds the string names of two extension points, one for rows and one for row attributes.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants
{
  public class TreeQueryExtensionPoint
  {
    public const string ROW_ATTRIBUTE_EXTENSION = "RowAttributeExtension";
    public const string ROW_EXTENSION = "RowExtension";
  }
}
