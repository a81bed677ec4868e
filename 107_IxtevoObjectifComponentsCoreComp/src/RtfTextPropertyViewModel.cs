/*
 * Represents one named RTF text value with a position. CopyFromViewData fills it from
 * RtfTextPropertyViewData and derives a display name through LocalizationManager. Apart from Name,
 * each property raises a notification only when its value changes.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(RtfTextPropertyViewData))]
    public class RtfTextPropertyViewModel : ViewModel
    {
        private string _propertyName;

        public string PropertyName
        {
            get { return _propertyName; }
            internal set
            {
                if (_propertyName != value)
                {
                    _propertyName = value;
                    FirePropertyChanged("PropertyName");
                }
            }
        }

        private string _value;

        private string _name;

        /// <summary>
        /// Name has no setter. CopyFromViewData is the only place that assigns it, and that method
        /// raises the notification itself.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
        }

        public string Value {
            get { return _value; }
            internal set
            {
                if (_value != value)
                {
                    _value = value;
                    FirePropertyChanged("Value");
                }
            }
        }

        public RtfTextPropertyViewModel()
        {
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var propertyDefData = (RtfTextPropertyViewData) viewData;

            PropertyName = propertyDefData.PropertyName;
            Value = propertyDefData.Value;
            Position = propertyDefData.Position;
            // The localization key is the prefix plus the property name. For example, a
            // PropertyName of Summary looks up "RtfTextPropertyViewModel_Summary", and if the
            // lookup returns null, "Summary" itself is shown. This line must follow the
            // PropertyName assignment because the key is built from _propertyName.
            _name = LocalizationManager.Instance.LocalizeString($"RtfTextPropertyViewModel_{_propertyName}", false, false, false) ?? PropertyName;

            // The notification is raised unconditionally, even when the name did not change,
            // because _name was written directly instead of through a setter.
            FirePropertyChanged("Name");
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        private long _position;
        /// <summary>
        /// Read from the data on each copy and stored as a long. Its internal setter stops code
        /// outside this assembly from changing it.
        /// </summary>
        public long Position
        {
            get { return _position; }
            internal set
            {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                }
            }
        }
    }
}
