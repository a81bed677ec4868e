/*
 * Represents one selectable view type in the tile dialog: a fully qualified name, a Guid and a
 * checked flag. The dialog ticks IsChecked when an existing tile content matches ViewUuid and
 * sends the flag back through CopyToViewData. Each setter skips equal values; otherwise it stores
 * the value, runs Validate and then notifies.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(UserBoardViewTypeViewData))]
    public class UserBoardViewTypeViewModel : ValidatingViewModel
    {
        string _fullyQualifiedName = null;
        bool _isChecked = false;
        /// <summary>
        /// It starts as Guid.Empty until data is copied in.
        /// </summary>
        Guid _viewUuid;

        public UserBoardViewTypeViewModel()
        {
        }

        public string FullyQualifiedName
        {
            get { return _fullyQualifiedName; }
            set
            {
                if (_fullyQualifiedName != value)
                {
                    string oldValue = _fullyQualifiedName;
                    _fullyQualifiedName = value;
                    Validate();
                    FirePropertyChanged("FullyQualifiedName");
                }
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            // The dialog sets this to true during synchronization, and the value is returned to
            // the view data.
            set
            {
                if (_isChecked != value)
                {
                    bool oldValue = _isChecked;
                    _isChecked = value;
                    Validate();
                    FirePropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// Runs the three property checks. Each one currently reports a null error.
        /// </summary>
        protected override void Validate()
        {
            ValidateFullyQualifiedName();
            ValidateIsChecked();
            ValidateViewUuid();
        }

        void ValidateFullyQualifiedName()
        {
            string validationError = null;
            SetValidationError("FullyQualifiedName", validationError);
        }

        void ValidateIsChecked()
        {
            string validationError = null;
            SetValidationError("IsChecked", validationError);
        }

        /// <summary>
        /// The order matters: IsChecked is copied before ViewUuid, so each setter that changes a
        /// value validates and notifies in this order.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (UserBoardViewTypeViewData)viewData;
            FullyQualifiedName = data.FullyQualifiedName;
            IsChecked = data.IsChecked;
            ViewUuid = data.ViewUuid;
        }

        /// <summary>
        /// All three values are written back, including IsChecked, which carries the user's
        /// selection.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UserBoardViewTypeViewData)viewData;
            data.FullyQualifiedName = FullyQualifiedName;
            data.ViewUuid = ViewUuid;
            data.IsChecked = IsChecked;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;
        }
        #region ViewUuid
        /// <summary>
        /// The dialog compares this value to stored uuid strings through its ToString() form.
        /// </summary>
        public Guid ViewUuid
        {
            get { return _viewUuid; }
            set
            {
                if (_viewUuid != value)
                {
                    Guid oldValue = _viewUuid;
                    _viewUuid = value;
                    Validate();
                    FirePropertyChanged("ViewUuid");
                }
            }
        }

        void ValidateViewUuid()
        {
            string validationError = null;
            SetValidationError("ViewUuid", validationError);
        }
        #endregion
    }
}
