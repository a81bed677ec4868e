/*
 * Presents a read-only view of an initial value for a value property: its stereotype name, id and
 * hierarchy, the initial value text, and the value property's name and id. Every setter is
 * internal, and CopyFromViewData is the path here that fills them, with no CopyToViewData
 * override, so data flows only from view data into the model. The id properties raise change
 * events only when the entity itself differs, ignoring version. GetObservedEntityIds hands the
 * base class the ids it should watch.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(InitialValuePropertyViewData))]
    public class InitialValuePropertyViewModel : ViewModel
    {
        #region Fields
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _initialValue;
        private string _stereoTypeHierarchy;
        private EntityId _valuePropertyId;
        private string _valuePropertyName;
        #endregion Fields

        #region Constructor
        public InitialValuePropertyViewModel()
        {
        }
        #endregion Constructor

        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            internal set
            {
                // The new id is always stored. The event fires when moving from null to an id or
                // to a different entity, but not for null to null or for a change in version
                // alone.
                var oldId = _stereoTypeId;
                _stereoTypeId = value;

                if ((oldId == null && _stereoTypeId != null) || 
                    (oldId != null && !oldId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public string InitialValue
        {
            get => _initialValue;
            internal set
            {
                if (_initialValue != value)
                {
                    _initialValue = value;
                    FirePropertyChanged(nameof(InitialValue));
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        public EntityId ValuePropertyId
        {
            get => _valuePropertyId;
            internal set
            {
                // Uses the same rule as StereoTypeId: the field always updates, but a change in
                // version alone raises no event.
                var oldId = _valuePropertyId;
                _valuePropertyId = value;

                if ((oldId == null && _valuePropertyId != null) ||
                    (oldId != null && !oldId.EqualsIgnoreVersion(_valuePropertyId)))
                {
                    FirePropertyChanged(nameof(ValuePropertyId));
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Passing a view data of a different type throws an InvalidCastException.
            var vd = (InitialValuePropertyViewData)viewData;

            // Each assignment goes through its setter, so only the values that actually changed
            // notify bound views.
            StereoTypeName = vd.StereoTypeName;
            StereoTypeId = vd.StereoTypeId;
            InitialValue = vd.InitialValue;
            ValuePropertyName = vd.ValuePropertyName;
            ValuePropertyId = vd.ValuePropertyId;
            StereoTypeHierarchy = vd.StereoTypeHierarchy;
        }

        public string ValuePropertyName
        {
            get => _valuePropertyName;
            internal set
            {
                if (_valuePropertyName != value)
                {
                    _valuePropertyName = value;
                    FirePropertyChanged(nameof(ValuePropertyName));
                }
            }
        }

        /// <summary>
        /// Lazily yields the model's own id, then the stereotype id and the value property id,
        /// skipping any that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
			if (ValuePropertyId != null)
                yield return ValuePropertyId;
        }
    }
}
