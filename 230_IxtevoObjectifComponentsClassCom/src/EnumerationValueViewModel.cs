/*
 * Fills an enumeration value's view model from its EnumerationValueViewData and tells the
 * framework which entity ids to watch. CopyFromViewData writes each field through its setter, so
 * each copy raises PropertyChanged only for the fields whose value differs. String and number
 * fields compare by value, while the two EntityId fields compare with EqualsIgnoreVersion, so a
 * newer version of the same entity raises no notification. GetObservedEntityIds then yields the
 * value's own id with its stereotype and element position ids.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// Read-only view model for an enumeration value: every setter is internal and fires its
    /// notification without validation.
    /// </summary>
    [ViewModel(typeof(EnumerationValueViewData))]
    public class EnumerationValueViewModel : ViewModel
    {
	    #region public properties

        private string _value;
        public string Value
        {
            get
            {
                return _value;
            }

            internal set
            {
                // Strings compare by content here, so assigning an equal string from fresh view
                // data stays silent.
                if (_value != value)
                {
                    _value = value;
                    FirePropertyChanged("Value");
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
                // The new id is always stored, even when only its version differs, but a
                // notification follows only for a different entity: null to X fires, X version 1
                // to X version 2 stores silently, null to null does nothing.
                EntityId previousValue = _stereoTypeId;

                _stereoTypeId = value;
                if ((previousValue == null && _stereoTypeId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_stereoTypeId) == false)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

	    #endregion
	    #region protected methods

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework hands over view data of
            // another type.
            EnumerationValueViewData data = (EnumerationValueViewData)viewData;

            // Each assignment goes through an internal setter, so the order here is the order in
            // which bindings hear of changes.
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            Name = data.Name;
            Position = data.Position;
            ElementPositionId = data.ElementPositionId;

            Value = data.Value;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// The value, its stereotype and its element position are watched, so a change to any of
        /// them can bring a reload; null ids are left out.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // EntityId is the view model's own id from the ViewModel base, next to the two ids
            // this class keeps.
            if (EntityId != null) yield return EntityId;
            if (StereoTypeId != null) yield return StereoTypeId;
            if (ElementPositionId != null) yield return ElementPositionId;
        }

	    #endregion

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

        private Int64 _position;
        public Int64 Position
        {
            get
            {
                return _position;
            }

            internal set
            {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                }
            }
        }

        private EntityId _elementPositionId;
        public EntityId ElementPositionId
        {
            get
            {
                return _elementPositionId;
            }

            internal set
            {
                EntityId previousValue = _elementPositionId;

                _elementPositionId = value;
                // Same rule as for StereoTypeId: the id is replaced on every copy, and only a
                // change of entity, ignoring version, reaches the bindings.
                if ((previousValue == null && _elementPositionId != null) || (previousValue != null && (previousValue.EqualsIgnoreVersion(_elementPositionId) == false)))
                {
                    FirePropertyChanged("ElementPositionId");
                }
            }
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
