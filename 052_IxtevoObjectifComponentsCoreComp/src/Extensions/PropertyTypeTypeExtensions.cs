using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions
{
  /// <summary>
  /// Extension class for <see cref="PropertyTypeType"/>.
  /// </summary>
  public static class PropertyTypeTypeExtensions
  {
    /// <summary>
    /// Determines whether the specified property type is a formula property type.
    /// </summary>
    /// <param name="propertyType">The property type to check.</param>
    /// <returns><code>true</code> if the specified property type is formula; otherwise <code>false</code></returns>
    public static bool IsFormulaPropertyTypeType(this PropertyTypeType propertyType)
    {
      // This is an equality test against Formula, so any future formula-like enum value would need
      // to be added here.
      return propertyType == PropertyTypeType.PTT_FORMULAPROPERTY;
    }
  }
}
