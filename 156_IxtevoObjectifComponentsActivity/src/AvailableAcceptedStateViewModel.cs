/*
 * Carries the display name and icon bytes of one accepted state, copied from its view data. Both
 * setters are internal and raise PropertyChanged only when the value changes.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(AvailableAcceptedStateViewData))]
    public class AvailableAcceptedStateViewModel : ViewModel
    {
        private string _name;
        private byte[] _icon;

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
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public byte[] Icon
        {
            get
            {
                return _icon;
            }
            internal set
            {
                // Arrays compare by reference here. A new array with identical bytes still
                // notifies, while editing the existing array's bytes does not.
                if (_icon != value)
                {
                    _icon = value;
                    FirePropertyChanged(nameof(Icon));
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (AvailableAcceptedStateViewData)viewData;
            Name = data.Name;
            Icon = data.Icon;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observes only its own EntityId, and nothing while that is null.
            if (EntityId != null) yield return EntityId;
        }
    }
}
