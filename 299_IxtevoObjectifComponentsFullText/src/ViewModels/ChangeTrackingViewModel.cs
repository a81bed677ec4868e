/*
 * Pairs a ChangeTracking mode with a display name and raises a property-change notification
 * whenever either one really changes, so a bound view can offer it as a selectable option. Both
 * setters return early when the new value equals the stored one. The constructor goes through the
 * setters, so it notifies only for values that differ from the field defaults.
 */
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;


namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.ViewModels
{
    public class ChangeTrackingViewModel : ObservableObject
    {
        private ChangeTracking _changeTrackingMode;
        private string _changeTrackingName;

        public ChangeTrackingViewModel(ChangeTracking trackingMode, string name)
        {
            ChangeTrackingMode = trackingMode;
            ChangeTrackingName = name;
        }


        public ChangeTracking ChangeTrackingMode
        {
            get { return _changeTrackingMode; }
            set
            {
                if (_changeTrackingMode == value)
                {
                    return;
                }
                _changeTrackingMode = value;
                FirePropertyChanged("ChangeTrackingMode");
            }
        }

        public string ChangeTrackingName

        {
            get { return _changeTrackingName; }
            set
            {
                // String == compares content, so an equal but distinct string instance is ignored
                // and raises no notification.
                if (_changeTrackingName == value)
                {
                    return;
                }
                _changeTrackingName = value;
                FirePropertyChanged("ChangeTrackingName");
            }
        }
    }
}
