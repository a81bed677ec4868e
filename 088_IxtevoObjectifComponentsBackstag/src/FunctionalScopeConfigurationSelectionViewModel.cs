/*
 * Exposes a stereotype view model's check state through a thin INotifyPropertyChanged wrapper.
 * IsChecked reads and writes the parent's IsChecked, and a subscription to the parent's
 * PropertyChanged re-raises IsChecked here when the parent reports that property changed.
 * FilterName is likewise read from the parent.
 */
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    public class FunctionalScopeConfigurationSelectionViewModel : INotifyPropertyChanged
    {
        private FunctionalScopeConfigurationStereoTypeViewModel _parentStereoType;

        public event PropertyChangedEventHandler PropertyChanged;

        public string FilterName => _parentStereoType?.FilterName;
        public string LocalizedAccessKind { get; private set; }

        public FunctionalScopeConfigurationStereoTypeViewModel ParentStereoType
        {
            get => _parentStereoType;
            // The handler is removed from the previous parent before switching, so the old parent
            // stops pushing events into this wrapper; the private setter is only called from the
            // constructor.
            private set
            {
                if (_parentStereoType != value)
                {
                    if (_parentStereoType != null)
                    {
                        _parentStereoType.PropertyChanged -= ParentStereoType_OnPropertyChanged;
                    }

                    _parentStereoType = value;
                    _parentStereoType.PropertyChanged += ParentStereoType_OnPropertyChanged;
                    FirePropertyChanged(nameof(ParentStereoType));
                }
            }
        }

        public bool? IsChecked // Value of the _parentStereoType is of importance. This model is just a link for indices
        {
            get => _parentStereoType.IsChecked;
            set
            {
                bool? oldValue = _parentStereoType.IsChecked;
                bool? newValue = value;
                // True whenever the values differ, with null distinct from false: old null and new
                // false have different HasValue, so the write happens; old true and new true are
                // skipped.
                if (!((oldValue ?? false) == (newValue ?? false) && oldValue.HasValue == newValue.HasValue))
                {
                    _parentStereoType.IsChecked = value;
                    FirePropertyChanged(nameof(IsChecked));
                }
            }
        }

        public long Position => long.MinValue + 1;

        public FunctionalScopeConfigurationSelectionViewModel(FunctionalScopeConfigurationStereoTypeViewModel parentStereoType)
        {
            ParentStereoType = parentStereoType;
        }

        private void ParentStereoType_OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsChecked is forwarded; other parent property names, FilterName included, are
            // not re-raised.
            if (e.PropertyName == nameof(IsChecked))
            {
                FirePropertyChanged(nameof(IsChecked));
            }
        }

        protected void FirePropertyChanged(string property)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
