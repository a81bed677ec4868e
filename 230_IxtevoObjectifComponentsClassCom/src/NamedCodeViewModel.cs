/*
 * A validating view model for one named code fragment, mirroring the name, text, Index and
 * IsHidden fields of NamedCodeViewData one to one. Each setter ignores an unchanged value;
 * otherwise it stores the value, runs Validate and only then raises PropertyChanged, so listeners
 * see validation state that already reflects the new value. CopyFromViewData and CopyToViewData
 * copy the same four fields in both directions.
 */
using System.Collections.Generic;
using System;
using System.Linq.Expressions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    #region NamedCodeViewModel

    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(NamedCodeViewData))]
    public class NamedCodeViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
        #region Constructors

        public NamedCodeViewModel()
        {
        }

        #endregion // Constructors

        #region Validation

        #region Properties

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Plain string comparison: a change from null to an empty string counts as a
                // change and triggers validation and notification.
                if (this._name != value)
                {
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }
        private string _string;
        public string String
        {
            get
            {
                return _string;
            }
            set
            {
                if (this._string != value)
                {
                    this._string = value;
                    this.Validate();
                    this.FirePropertyChanged("String");
                }
            }
        }
        /// <summary>
        /// Index is a long, so it takes the view data's value without narrowing.
        /// </summary>
        private long _index;
        public long Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (this._index != value)
                {
                    this._index = value;
                    this.Validate();
                    this.FirePropertyChanged("Index");
                }
            }
        }
        /// <summary>
        /// The view data's IsHidden value decides, in MethodCodeDialogModel.CopyFromViewData,
        /// whether a fragment goes to the hidden set or the shown set the editor displays.
        /// </summary>
        private bool _isHidden;
        public bool IsHidden
        {
            get
            {
                return _isHidden;
            }
            set
            {
                if (this._isHidden != value)
                {
                    this._isHidden = value;
                    this.Validate();
                    this.FirePropertyChanged("IsHidden");
                }
            }
        }

        #endregion // Properties

        /// <summary>
        /// Runs all four property checks on every single property change, in the order name, text,
        /// index, hidden flag.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateString();
            ValidateIndex();
            ValidateIsHidden();
        }

        /// <summary>
        /// Each check passes a null message, so no value of any field is reported as invalid.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;

            this.SetValidationError("Name", errorMessage);
        }

        private void ValidateString()
        {
            string errorMessage = null;
            this.SetValidationError("String", errorMessage);
        }

        private void ValidateIndex()
        {
            string errorMessage = null;
            this.SetValidationError("Index", errorMessage);
        }

        private void ValidateIsHidden()
        {
            string errorMessage = null;
            this.SetValidationError("IsHidden", errorMessage);
        }

        #endregion

        #region RiaViewModelSupport

        /// <summary>
        /// Assigning through the setters means each field that differs from the current value runs
        /// Validate and raises its own notification; copying a fully changed view data therefore
        /// validates four times.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            NamedCodeViewData viewDataT = (NamedCodeViewData)viewData;
            this.Name = viewDataT.Name;
            this.String = viewDataT.String;
            this.Index = viewDataT.Index;
            this.IsHidden = viewDataT.IsHidden;
        }

        /// <summary>
        /// Values are written straight into the view data fields, with no validation or
        /// notification on this side.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            NamedCodeViewData viewDataT = (NamedCodeViewData)viewData;
            viewDataT.Name = this.Name;
            viewDataT.String = this.String;
            viewDataT.Index = this.Index;
            viewDataT.IsHidden = this.IsHidden;
        }

        /// <summary>
        /// Only the fragment's own id is observed, and none when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
        #endregion
    }
    #endregion
}
