/*
 * Drives a dialog with two content pages: one for choosing a remote project and one for choosing a
 * remote activity. It also holds optional dialog settings that supply a custom size. The two Show
 * methods store a page when one is given and make the stored page the current content.
 * CurrentContentView can only be switched through these methods. The pages and settings are child
 * models, exchanged with the paired view data and listed in GetChildren. CurrentContentView is not
 * part of the view data.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(SelectRemoteActivityDialogData))]
    public class SelectRemoteActivityDialogModel : ValidatingViewModel, IResizableDialogModel

    {
        /// <summary>
        /// Holds whichever page is shown. Its private setter raises a change event on a new
        /// reference but calls no validation.
        /// </summary>
        private ViewModel _currentContentView;
        public ViewModel CurrentContentView
        {
            get { return _currentContentView; }
            private set
            {
                if(!ReferenceEquals(_currentContentView, value))
                {
                    _currentContentView = value;
                    FirePropertyChanged(nameof(CurrentContentView));
                }

            }
        }
        /// <summary>
        /// A non-null argument replaces the stored activity page. A null argument falls back to
        /// whatever page was stored before.
        /// </summary>
        public bool ShowSelectRemoteActivityView(SelectRemoteActivityViewModel remoteActivityView)
        {
            if(remoteActivityView != null)
            {
                SelectRemoteActivityView = remoteActivityView;
                SelectRemoteActivityView.SetParentViewModel(this);
            }
            // False means there is no activity page at all, neither passed in nor stored, and the
            // current content stays as it was.
            if (SelectRemoteActivityView == null)
                return false;

            // Reached only with a stored page, so the dialog content switches to the activity page
            // and the method reports success.
            CurrentContentView = SelectRemoteActivityView;

            return true;
        }

        /// <summary>
        /// Mirrors ShowSelectRemoteActivityView for the project page. With a null argument, it
        /// reuses the stored project page if there is one, and returns false otherwise.
        /// </summary>
        public bool ShowSelectRemoteProjectViewModel(SelectRemoteProjectViewModel remoteProjectView)
        {
            if(remoteProjectView != null)
            {
                SelectRemoteProjectView = remoteProjectView;
                SelectRemoteProjectView.SetParentViewModel(this);
            }
            if (SelectRemoteProjectView == null)
                return false;

            CurrentContentView = SelectRemoteProjectView;

            return true;
        }

        #region SelectRemoteProjectView

        private SelectRemoteProjectViewModel _selectRemoteProjectView;
        public SelectRemoteProjectViewModel SelectRemoteProjectView
        {
            get { return _selectRemoteProjectView; }
            set
            {
                // Reference comparison. A new page is attached to this dialog as parent before
                // Validate and the change event run.
                if(!ReferenceEquals(_selectRemoteProjectView, value))
                {
                    _selectRemoteProjectView = value;
                    if(_selectRemoteProjectView != null)
                    {
                        _selectRemoteProjectView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(SelectRemoteProjectView));
                }
            }
        }

        #endregion SelectRemoteProjectView

        #region SelectRemoteActivityView

        private SelectRemoteActivityViewModel _selectRemoteActivityView;
        public SelectRemoteActivityViewModel SelectRemoteActivityView
        {
            get { return _selectRemoteActivityView; }
            set
            {
                // Same pattern as the project page: attach the parent, then validate and notify.
                if(!ReferenceEquals(_selectRemoteActivityView, value))
                {
                    _selectRemoteActivityView = value;
                    if(_selectRemoteActivityView != null)
                    {
                        _selectRemoteActivityView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(SelectRemoteActivityView));
                }
            }
        }

        #endregion SelectRemoteActivityView

        #region DialogSettings

        private DialogSettingsViewModel _dialogSettings;
        public DialogSettingsViewModel DialogSettings
        {
            get { return _dialogSettings; }
            set
            {
                // Same pattern: a replaced settings model is attached to this dialog before
                // validation and notification.
                if(!ReferenceEquals(_dialogSettings, value))
                {
                    _dialogSettings = value;
                    if(_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(DialogSettings));
                }
            }
        }

        #endregion DialogSettings

        /// <summary>
        /// Runs the validators for both pages, the current content and the settings. Each one
        /// passes a null error for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateSelectRemoteProjectView();
            ValidateSelectRemoteActivityView();
            ValidateCurrentContentView();
        
            ValidateDialogSettings();
        }

        private void ValidateSelectRemoteProjectView()
        {
            string validationError = null;
            SetValidationError(nameof(SelectRemoteProjectView), validationError);
        }

        private void ValidateSelectRemoteActivityView()
        {
            string validationError = null;
            SetValidationError(nameof(SelectRemoteActivityView), validationError);
        }

        private void ValidateCurrentContentView()
        {
            string validationError = null;
            SetValidationError(nameof(CurrentContentView), validationError);
        }

        private void ValidateDialogSettings()
        {
            string validationError = null;
            SetValidationError(nameof(DialogSettings), validationError);
        }


        #region child view models

        /// <summary>
        /// Appends the project page, the activity page and the settings, in that order, after the
        /// base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_selectRemoteProjectView);
            children.Add(_selectRemoteActivityView);
            children.Add(_dialogSettings);
            return children;
        }

        /// <summary>
        /// Assigns the backing field directly by property name, so no validation or change event
        /// runs. Unknown names are left to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if(propertyName == nameof(SelectRemoteProjectView))
                _selectRemoteProjectView = (SelectRemoteProjectViewModel)childViewModel;
            else if(propertyName == nameof(SelectRemoteActivityView))
                _selectRemoteActivityView = (SelectRemoteActivityViewModel)childViewModel;
            else if(propertyName == nameof(DialogSettings))
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            else
                base.AddChild(childViewModel, propertyName);

            // Every route, including the base one, makes this dialog the child's parent.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region ViewData handling

        /// <summary>
        /// Each child is set through its setter: null in the data clears it, and otherwise
        /// ViewModelFactory.GetOrCreate supplies the model. CurrentContentView is left untouched.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var localViewData = (SelectRemoteActivityDialogData) viewData;
            this.SelectRemoteProjectView = (localViewData.SelectRemoteProjectView != null) ? ViewModelFactory.GetOrCreate<SelectRemoteProjectViewModel>(this, localViewData.SelectRemoteProjectView) : null;
            this.SelectRemoteActivityView = (localViewData.SelectRemoteActivityView != null) ? ViewModelFactory.GetOrCreate<SelectRemoteActivityViewModel>(this, localViewData.SelectRemoteActivityView) : null;
            this.DialogSettings = (localViewData.DialogSettings != null) ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, localViewData.DialogSettings) : null;
        }

        /// <summary>
        /// Each child is converted to its own view data type, and a missing child is written as
        /// null.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var localViewData = (SelectRemoteActivityDialogData) viewData;
            localViewData.SelectRemoteProjectView = (this.SelectRemoteProjectView != null) ? SelectRemoteProjectView.GetViewData<SelectRemoteProjectViewData>() : null;
            localViewData.SelectRemoteActivityView = (this.SelectRemoteActivityView != null) ? SelectRemoteActivityView.GetViewData<SelectRemoteActivityViewData>() : null;
            localViewData.DialogSettings = (this.DialogSettings != null) ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
        }

        #endregion

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

        }

        public long GetCustomWidth()
        {
            // Gives 0 when no settings model is present; otherwise gives the settings width.
            return _dialogSettings?.Width ?? 0L;
        }

        public long GetCustomHeight()
        {
            // Gives 0 when no settings model is present; otherwise gives the settings height.
            return _dialogSettings?.Height ?? 0L;
        }
    }
}
