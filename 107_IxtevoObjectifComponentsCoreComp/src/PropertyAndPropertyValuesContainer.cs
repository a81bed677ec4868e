/*
 * Pairs a view model with a property name, so that assigning Property writes the value into that
 * view model's indexer, keyed by PropertyName, through reflection.
 */
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
  public class PropertyAndPropertyValuesContainer
  {
    public ViewModel ViewModel { get; set; }
    public string PropertyName { get; set; }
    public object PropertyValues { get; set; }

    private object _property;

    public object Property
    {
      get => _property;
      set
      {
        // Reference comparison: assigning the same object again is skipped.
        if (_property == value)
        {
          return;
        }

        _property = value;
        ViewModel?.GetType().GetProperty("Item").SetValue(ViewModel, value, new object[]{PropertyName});
      }
    }
  }
}
