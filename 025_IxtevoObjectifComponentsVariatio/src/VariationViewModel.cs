/*
 * Represents a single variation for display: its name and its stereotype's name, id and hierarchy,
 * filled from VariationViewData by CopyFromViewData. Each setter is internal and raises a change
 * event only on a real change. The model observes both its own entity and its stereotype.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.VariationComponent.VariationViewModels
{
    [ViewModelAttribute(typeof(VariationViewData))]
    public class VariationViewModel : ViewModel
    {
        string _name;
        string _stereoTypeName;
        EntityId _stereoTypeId;
        public VariationViewModel()
        {
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                // Assigning an equal string leaves the field as it is and raises no event.
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // The id is stored in every case, but notification requires going from null to a
                // value or a mismatch under EqualsIgnoreVersion. For example, the same stereotype
                // id with a newer version is stored without an event.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast requires the VariationViewData named in the class attribute; each value
            // goes through its setter so that only real changes notify.
            VariationViewData d = (VariationViewData)viewData;

            Name = d.Name;
            StereoTypeName = d.StereoTypeName;
            StereoTypeId = d.StereoTypeId;
            StereoTypeHierarchy = d.StereoTypeHierarchy;
        }

        /// <summary>
        /// Yields up to two ids, the variation's EntityId and then its StereoTypeId, skipping
        /// either one when null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                // Observes StereoType changes
                yield return StereoTypeId;
            }
        }

        string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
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
