/*
 * Adds a localization key for the temporary reference id to virtual schema properties.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Abstractions
{
  public interface ITempIdVirtualProperty : IVirtualExtensionSchemaProperty
  {
    string TempRefIdPropertyLocalizationKey { get; }
  }
}
