/*
 * Holds one dashboard item's Id, Name and Type for binding, and moves them to and from
 * DashBoardItemViewData. Each setter stores a changed value, reruns Validate over all three
 * properties, and only then raises PropertyChanged, so listeners see validation state that is
 * already current. Loading from view data goes through the same setters, so only values that
 * differ trigger validation and notification.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
    /// <summary>
    /// The attribute ties this view model to DashBoardItemViewData, the type that CopyFromViewData
    /// and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(DashBoardItemViewData))]
    public class DashBoardItemViewModel : ValidatingViewModel
    {
        #region Fields to back GUI properties

        private String _id;
        private String _name;
        private String _type;

        #endregion

        #region GUI properties

        public String Id
        {
            get { return _id; }
            set
            {
                // Assigning the current value returns early with no validation pass and no event;
                // string inequality compares contents, so an equal but distinct string also counts
                // as unchanged.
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

        #endregion

        /// <summary>
        /// Validates the view model. The GUI properties shouldn't be validated in their setters
        /// for performance and code readability reasons, but either in this method, or separately
        /// in the ViewModel subclasses, if the validation cost is low (i.e. low time-consumption).
        /// </summary>
        protected override void Validate()
        {
            // Every property's check runs on each call, so changing any one property refreshes the
            // recorded error for all three keys.
            ValidateId();
            ValidateName();
            ValidateType();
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

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if any other view data type is passed in.
            var me = (DashBoardItemViewData)viewData;
            Id = me.Id;
            Name = me.Name;
            Type = me.Type;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var me = (DashBoardItemViewData)viewData;
            me.Id = Id;
            me.Name = Name;
            me.Type = Type;
        }

        /// <summary>
        /// Yields this view model's own EntityId, or nothing when it is null, so an item without an
        /// entity observes no ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
