/*
 * Ties a handler class to a diagram view model type, given by its full name, and to an owner
 * collection name; a class may carry several, and subclasses do not inherit them.
 */
using System;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  /// <summary>
  /// Marks a class as standard handler of a specific diagram type. Hosts can use this attribute to load according handlers.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
  public class AddNodeHandlerDiagramContextAttribute : Attribute
  {
    private readonly string _diagramViewModelTypeFullName;
    private readonly string _ownerCollectionName;

    public string DiagramViewModelTypeFullName { get { return _diagramViewModelTypeFullName; } }
    public string OwnerCollectionName { get { return _ownerCollectionName; } }

    /// <summary>
    /// Both names are required and null throws, although empty strings are accepted.
    /// </summary>
    public AddNodeHandlerDiagramContextAttribute(string diagramViewModelTypeFullName, string ownerCollectionName)
    {
      if (diagramViewModelTypeFullName == null)
        throw new ArgumentNullException("diagramViewModelTypeFullName");
      if (ownerCollectionName == null)
        throw new ArgumentNullException("ownerCollectionName");
      _diagramViewModelTypeFullName = diagramViewModelTypeFullName;
      _ownerCollectionName = ownerCollectionName;
    }

    /// <summary>
    /// Returns only the attributes declared directly on the given type, or an empty array when it
    /// has none.
    /// </summary>
    public static AddNodeHandlerDiagramContextAttribute[] GetFromType(Type addHandlerType)
    {
      if (addHandlerType == null)
        throw new ArgumentNullException("addHandlerType");

      return (AddNodeHandlerDiagramContextAttribute[])addHandlerType.GetCustomAttributes(typeof(AddNodeHandlerDiagramContextAttribute), false);
    }
  }
}
