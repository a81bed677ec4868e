/*
 * Holds a query's Id, Name, Columns, Type and a stereotype reference (StereoTypeId and
 * StereoTypeName) for binding, and copies all six to and from QueryViewData. Each setter stores
 * the new value and reruns Validate, which checks all six properties in turn, before raising
 * PropertyChanged. Most setters do nothing for an equal value, but StereoTypeId always stores and
 * validates and notifies only when the id differs ignoring its version. GetObservedEntityIds
 * reports both the query's own entity and the stereotype entity.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    [ViewModel(typeof(QueryViewData))]
    public class QueryViewModel : ValidatingViewModel
    {
        #region Fields to back GUI properties

        private String _id;
        private String _name;
        private List<String> _columns;
        private String _type;
        private String _stereoTypeName;
        private EntityId _stereoTypeId;

        #endregion

        #region GUI properties

        public String Id
        {
            get { return _id; }
            set
            {
                // An equal Id returns early, skipping both the validation pass and the event.
                if (_id != value)
                {
                    var oldValue = _id;
                    _id = value;
                    Validate();
                    FirePropertyChanged("Id");
                }
            }
        }

        public String Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public List<String> Columns
        {
            get { return _columns; }
            set
            {
                // Columns is compared by reference, so changing items inside the same list
                // instance raises no event; only assigning a different list does.
                if (_columns != value)
                {
                    var oldValue = _columns;
                    _columns = value;
                    Validate();
                    FirePropertyChanged("Columns");
                }
            }
        }

        #endregion

        /// <summary>
        /// Validates the view model. The GUI properties shouldn't be validated in their setters
        /// for performance and code readability reasons, but either in this method, or separately
        /// in the ViewModel subclasses, if the validation cost is low (i.e. low time-consumption).
        /// </summary>
        protected override void Validate()
        {
            // Every setter calls this, so changing any one property refreshes the recorded error
            // for all six keys.
            ValidateId();
            ValidateName();
            ValidateColumns();
            ValidateType();
            ValidateStereoTypeId();
            ValidateStereoTypeName();
        }

        private void ValidateId()
        {
            String error = null;
            SetValidationError("Id", error);
        }

        private void ValidateName()
        {
            String error = null;
            SetValidationError("Name", error);
        }

        private void ValidateColumns()
        {
            String error = null;
            SetValidationError("Columns", error);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for any other view data type; each property
            // then goes through its setter.
            var me = (QueryViewData)viewData;
            Id = me.Id;
            Name = me.Name;
            Columns = me.Columns;
            // With all six values changed, the setters run six full Validate passes and raise six
            // events, one per property.
            Type = me.Type;
            StereoTypeId = me.StereoTypeId;
            StereoTypeName = me.StereoTypeName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var me = (QueryViewData)viewData;
            me.Id = Id;
            me.Name = Name;
            me.Columns = Columns;
            me.Type = Type;
            me.StereoTypeId = StereoTypeId;
            me.StereoTypeName = StereoTypeName;
        }

        /// <summary>
        /// Yields up to two ids, EntityId first and then StereoTypeId, each only when not null;
        /// with both null the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        public String Type
        {
            get { return _type; }
            set
            {
                if (_type != value)
                {
                    var oldValue = _type;
                    _type = value;
                    Validate();
                    FirePropertyChanged("Type");
                }
            }
        }
		
        private void ValidateType()
        {
            String error = null;
            SetValidationError("Type", error);
        }

        public String StereoTypeName
        {
            get { return _stereoTypeName; }
            set
            {
                if (_stereoTypeName != value)
                {
                    var oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    Validate();
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
		
        private void ValidateStereoTypeName()
        {
            String error = null;
            SetValidationError("StereoTypeName", error);
        }

        
        private void ValidateStereoTypeId()
        {
            String error = null;
            SetValidationError("StereoTypeId", error);
        }
		
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // There is no equality guard here: the new id is always stored and Validate always
                // runs, even when the id is unchanged.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                // Fire PropertyChanged event only if the value has been *really* changed
                // because ID can have different versions but be equal.
                if ((oldValue == null && _stereoTypeId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
    }
}
