/*
 * Presents one stereotype configuration's available-for-creating-elements flag as an item with
 * IsChecked and IsVisible. Reads and writes go straight through to the parent stereotype view
 * model, whose PropertyChanged events are relayed as changes of IsChecked or IsVisible. The
 * subscription is made when the constructor sets the parent and is released by
 * DetachFromParentStereoType.
 */
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
  public class FunctionalScopeConfigurationAvailableForCreatingElementsViewModel: INotifyPropertyChanged
  {
    private FunctionalScopeConfigurationStereoTypeViewModel _parentStereoType;

    public event PropertyChangedEventHandler PropertyChanged;

    public string FilterName => _parentStereoType?.FilterName;

    public string LocalizedAccessKind { get; private set; }

    public FunctionalScopeConfigurationStereoTypeViewModel ParentStereoType
    {
      get { return _parentStereoType; }
      // Unsubscribes from the old parent before subscribing to the new one, so an adapter listens
      // to at most one parent; the same instance again changes nothing.
      private set
      {
        if (ReferenceEquals(_parentStereoType, value))
        {
          return;
        }
        if (_parentStereoType != null)
        {
          _parentStereoType.PropertyChanged -= ParentStereoType_OnPropertyChanged;
        }
        _parentStereoType = value;
        if (_parentStereoType != null)
        {
          _parentStereoType.PropertyChanged += ParentStereoType_OnPropertyChanged;
        }
        FirePropertyChanged(nameof(ParentStereoType));
      }
    }

    public bool IsChecked
    {
      get
      {
        return _parentStereoType.StereotypeIsAvailableForCreatingElements;
      }
      // An unchanged value is ignored; otherwise the parent is updated and IsChecked is raised
      // here as well.
      set
      {
        if (_parentStereoType.StereotypeIsAvailableForCreatingElements == value)
        {
          return;
        }
        _parentStereoType.StereotypeIsAvailableForCreatingElements = value;

        FirePropertyChanged(nameof(IsChecked));
      }
    }

    public bool IsVisible
    {
      get
      {
        return _parentStereoType.IsStereoTypeAvailableForCreatingElementsVisible;
      }
    }

    public long Position => long.MinValue;

    public FunctionalScopeConfigurationAvailableForCreatingElementsViewModel(
      FunctionalScopeConfigurationStereoTypeViewModel parentStereoType)
    {
      ParentStereoType = parentStereoType;
    }

    /// <summary>
    /// Setting the parent to null removes the event handler, so the parent no longer references
    /// this adapter; FilterName then returns null.
    /// </summary>
    internal void DetachFromParentStereoType()
    {
      ParentStereoType = null;
    }

    /// <summary>
    /// Maps the parent's two property names onto IsChecked and IsVisible; any other change is
    /// ignored.
    /// </summary>
    private void ParentStereoType_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == nameof(FunctionalScopeConfigurationStereoTypeViewModel.StereotypeIsAvailableForCreatingElements))
      {
        FirePropertyChanged(nameof(IsChecked));
      }

      if (e.PropertyName == nameof(FunctionalScopeConfigurationStereoTypeViewModel.IsStereoTypeAvailableForCreatingElementsVisible))
      {
        FirePropertyChanged(nameof(IsVisible));
      }
    }

    protected void FirePropertyChanged(string property)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
    }
  }
}
