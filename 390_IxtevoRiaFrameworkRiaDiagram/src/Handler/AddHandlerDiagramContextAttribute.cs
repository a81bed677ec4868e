using System;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  /// <summary>
  /// Marks a class as standard handler of a specific diagram type. Hosts can use this attribute to load according handlers.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
  public class AddHandlerDiagramContextAttribute : Attribute
  {
    private readonly string _diagramViewModelTypeFullName;

    public string DiagramViewModelTypeFullName { get { return _diagramViewModelTypeFullName; } }

    /// <summary>
    /// The name is compared by IsParentDiagramViewModelType against Type.FullName, so it must be
    /// the full namespace-qualified name.
    /// </summary>
    public AddHandlerDiagramContextAttribute(string diagramViewModelTypeFullName)
    {
      if (diagramViewModelTypeFullName == null)
        throw new ArgumentNullException("diagramViewModelTypeFullName");
      _diagramViewModelTypeFullName = diagramViewModelTypeFullName;
    }

    public static AddHandlerDiagramContextAttribute[] GetFromType(Type addHandlerType)
    {
      if (addHandlerType == null)
        throw new ArgumentNullException("addHandlerType");

      // Lookup ignores inherited attributes, matching Inherited = false; the result is empty, not
      // null, when the type is undecorated.
      return (AddHandlerDiagramContextAttribute[])addHandlerType.GetCustomAttributes(typeof(AddHandlerDiagramContextAttribute), false);
    }
  }
}
