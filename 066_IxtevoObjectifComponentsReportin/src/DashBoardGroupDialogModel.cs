/*
 * Backs a dialog for a dashboard group: a name, a group id, a numeric size that is also exposed as
 * the DashBoardGroupSize enum, and read-only and edit-mode flags. Only Name, GroupId and GroupSize
 * travel to and from DashBoardGroupDialogData. The two flags exist only in this model and are set
 * by whoever opens the dialog. Every setter raises its notification only on a real change, and the
 * three data properties also rerun Validate. The owning dashboard window is reached by casting the
 * parent view model.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(DashBoardGroupDialogData))]
    public class DashBoardGroupDialogModel : ValidatingViewModel
    {
        #region Explicit

        #region MEMBERS

        /// <summary>
        /// Only the first three fields are mirrored in DashBoardGroupDialogData; the two flags are
        /// never read from or written to it.
        /// </summary>
        private string _name;
        private string _groupId;
        private long _groupSize;
        private bool _isReadOnly;
        private bool _isEditDialog;

        #endregion MEMBERS

        #region PROPERTIES
        /// <summary>
        /// Yields null when the dialog has no parent or its parent is not a DashBoardWindowModel,
        /// so callers must check before using it.
        /// </summary>
        public DashBoardWindowModel DashBoard => this.ParentViewModel as DashBoardWindowModel;

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Ordinal, null-aware comparison, so reassigning the same name causes no
                // validation and no notification.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        public string GroupId
        {
            get
            {
                return _groupId;
            }

            set
            {
                if (_groupId != value)
                {
                    _groupId = value;
                    Validate();
                    FirePropertyChanged(nameof(GroupId));
                }
            }
        }
        public long GroupSize
        {
            get
            {
                return _groupSize;
            }

            set
            {
                // GroupSize is the single stored value behind both size properties, so its setter
                // is the one place that must notify for both.
                if (_groupSize != value)
                {
                    _groupSize = value;
                    // GroupSizeAsEnum has no field of its own. Without this extra notification,
                    // controls bound to the enum would keep showing the old size after GroupSize
                    // changes.
                    this.FirePropertyChanged(nameof(this.GroupSizeAsEnum));
                    Validate();
                    FirePropertyChanged(nameof(GroupSize));
                }
            }
        }

        /// <summary>
        /// A plain cast in both directions, so any long converts even if it matches no defined enum
        /// member. Setting the enum goes through the GroupSize setter, so one enum assignment
        /// yields validation plus both notifications.
        /// </summary>
        public ReportingViewDatas.Enums.DashBoardGroupSize GroupSizeAsEnum
        {
            get
            {
                return (ReportingViewDatas.Enums.DashBoardGroupSize)this.GroupSize;
            }

            set
            {
                this.GroupSize = (long)value;
            }
        }
        /// <summary>
        /// The flags only notify and do not call Validate, so toggling them never changes
        /// validation state.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        public bool IsEditDialog
        {
            get
            {
                return _isEditDialog;
            }

            set
            {
                if (_isEditDialog != value)
                {
                    _isEditDialog = value;
                    FirePropertyChanged(nameof(IsEditDialog));
                }
            }
        }
        #endregion PROPERTIES

        #endregion Explicit

        public DashBoardGroupDialogModel()
        {

        }

        #region VALIDATION

        /// <summary>
        /// Runs a validator for each of the six properties, including the enum view and both flags.
        /// Each passes a null message, so a pass leaves no property with an error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateGroupId();
            ValidateGroupSize();
            ValidateGroupSizeAsEnum();
            ValidateIsReadOnly();
            ValidateIsEditDialog();
        }
        private void ValidateName()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.Name), errorMessage);
        }
        private void ValidateGroupId()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.GroupId), errorMessage);
        }
        private void ValidateGroupSize()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.GroupSize), errorMessage);
        }

        #endregion VALIDATION

        #region VIEWDATAS

        /// <summary>
        /// Assigning GroupSize through its setter also fires the GroupSizeAsEnum notification, so
        /// enum-bound controls refresh when data arrives.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            DashBoardGroupDialogData data = (DashBoardGroupDialogData)viewData;
            this.Name = data.Name;
            this.GroupId = data.GroupId;
            this.GroupSize = data.GroupSize;
        }

        /// <summary>
        /// The two flags are not written, so they do not survive a round trip through the view
        /// data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            DashBoardGroupDialogData data = (DashBoardGroupDialogData)viewData;
            data.Name = this.Name;
            data.GroupId = this.GroupId;
            data.GroupSize = this.GroupSize;
        }

        /// <summary>
        /// Yields nothing until the dialog has an entity id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }
        private void ValidateGroupSizeAsEnum()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.GroupSizeAsEnum), errorMessage);
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.IsReadOnly), errorMessage);
        }
        private void ValidateIsEditDialog()
        {
            string errorMessage = null;

            // Properties Validation
            SetValidationError(nameof(this.IsEditDialog), errorMessage);
        }

        #endregion VIEWDATAS
    }
}
