/*
 * Shows one system profile, with whether it is built in, its name, and the name, id and hierarchy
 * string of its stereotype, all copied from SystemProfileViewData. The model reports both its own
 * id and the stereotype id as observed entities. Its class attribute declares support for generic
 * and generic dynamic extended commands. Every setter is internal and raises a change event only
 * when the value changes.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewModels
{
    [ViewModel(typeof(SystemProfileViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class SystemProfileViewModel : ViewModel
    {
        private bool _isBuildIn;
        public bool IsBuildIn
        {
            get
            {
                return _isBuildIn;
            }
            internal set
            {
                if (_isBuildIn != value)
                {
                    _isBuildIn = value;
                    FirePropertyChanged("IsBuildIn");
                }
            }
        }
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        private string _stereoTypeName;
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        private EntityId _stereoTypeId;
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                // The value is always stored, but the event fires only when the id really changes.
                // Going from null to an id fires the event and null to null does not; an id for
                // the same entity that differs only in version is stored without an event.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            SystemProfileViewData data = (SystemProfileViewData)viewData;

            IsBuildIn = data.IsBuildIn;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            // Setting StereoTypeId from the data also changes what GetObservedEntityIds returns on
            // its next call.
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the profile's own id first and then the stereotype id, skipping either one
            // when it is null, so zero to two ids come back.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            yield break;
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
    }
}
