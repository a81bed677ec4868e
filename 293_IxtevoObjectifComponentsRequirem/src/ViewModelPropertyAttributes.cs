using System;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// How the edit field of a view model property is shown.
  /// </summary>
  public enum EditFieldStyle
  {
    None,
    Text
  }

  /// <summary>
  /// Names the view data property a view model property is copied from and to, and, where given,
  /// the style of its edit field.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public sealed class ViewModelPropertyAttribute : Attribute
  {
    public ViewModelPropertyAttribute(string viewDataPropertyName)
    {
      ViewDataPropertyName = viewDataPropertyName;
    }

    public ViewModelPropertyAttribute(string viewDataPropertyName, EditFieldStyle editFieldStyle) : this(viewDataPropertyName)
    {
      EditFieldStyle = editFieldStyle;
    }

    public string ViewDataPropertyName { get; }

    /// <summary>
    /// Null when the property names no style.
    /// </summary>
    public EditFieldStyle? EditFieldStyle { get; }
  }

  /// <summary>
  /// Names the view data property a view model property holding a set (a child view model) is
  /// copied from and to.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property)]
  public sealed class ViewModelSetPropertyAttribute : Attribute
  {
    public ViewModelSetPropertyAttribute(string viewDataPropertyName)
    {
      ViewDataPropertyName = viewDataPropertyName;
    }

    public string ViewDataPropertyName { get; }
  }

  /// <summary>
  /// Names the command a view model property offers and the type it acts on.
  /// </summary>
  [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
  public sealed class ViewModelCommandAttribute : Attribute
  {
    public ViewModelCommandAttribute(string commandName, Type targetType)
    {
      CommandName = commandName;
      TargetType = targetType;
    }

    public string CommandName { get; }

    public Type TargetType { get; }
  }

  /// <summary>
  /// Names of the commands a view model property can offer.
  /// </summary>
  public static class CommandNames
  {
    public const string SelectMetaType = "SelectMetaType";
  }

  /// <summary>
  /// The meta type of a requirement, the type the select-meta-type command of a requirement's
  /// stereotype acts on.
  /// </summary>
  public sealed class MetaRequirementTypeRequirement
  {
  }

  /// <summary>
  /// Attributes for the generation of a view model's bindings.
  /// </summary>
  public static class BindingsGenerator
  {
    /// <summary>
    /// Marks a property whose edit field is bound read-only.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EditAccessReadonlyAttribute : Attribute
    {
    }
  }
}
