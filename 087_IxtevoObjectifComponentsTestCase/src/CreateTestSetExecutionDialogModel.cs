/*
 * Holds the state of a two-page dialog: a properties page, a sources page and optional dialog
 * settings that supply its size. ShowPropertiesView and ShowSourcesView store a page as a child
 * and make it the CurrentContentView being displayed. CopyFromViewData and CopyToViewData move the
 * three children between this model and CreateTestSetExecutionDialogData. The framework hooks
 * GetChildren and AddChild expose and attach the children by property name. Each child setter
 * parents the child to this model, runs Validate and then raises its change, and no validator here
 * reports an error.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    /// <summary>
    /// The attribute ties this model to CreateTestSetExecutionDialogData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModelAttribute(typeof(CreateTestSetExecutionDialogData))]
    public class CreateTestSetExecutionDialogModel :  ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        /// <summary>
        /// Nothing in this class reads IsReadOnly, and it raises no change event, so bindings are
        /// not told when it changes.
        /// </summary>
        public bool IsReadOnly { get; set; }
        
        /// <summary>
        /// This class only stores the callback and never invokes it; like IsReadOnly, it raises no
        /// change event.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }
        
        #region CurrentContentView
        /// <summary>
        /// Gets or sets CurrentContentView
        /// </summary>
        public ViewModel CurrentContentView
        {
            get { return _currentContentView; }
            // Only ShowPropertiesView and ShowSourcesView can switch the displayed page, and the
            // equality check skips the event when the same page is shown again.
            private set
            {
                if (_currentContentView != value)
                {
                    _currentContentView = value;
                    FirePropertyChanged("CurrentContentView");
                }
            }
        }
        private ViewModel _currentContentView;

        #endregion

        /// <summary>
        /// A non-null argument replaces the stored properties page through the setter, which also
        /// validates it; null reuses whatever page is already stored. If no page was ever stored,
        /// for example on a first call with null, it returns false and leaves CurrentContentView
        /// unchanged.
        /// </summary>
        public bool ShowPropertiesView(CreateTestSetExecutionDialogPropertiesViewModel propertiesView)
        {
            if (propertiesView != null)
            {
                PropertiesView = propertiesView;
                PropertiesView.SetParentViewModel(this);
            }
            if (PropertiesView != null)
            {
                CurrentContentView = PropertiesView;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirrors ShowPropertiesView for the sources page: ShowSourcesView(null) after an earlier
        /// ShowSourcesView(x) shows x again and returns true.
        /// </summary>
        public bool ShowSourcesView(CreateTestSetExecutionDialogSourcesViewModel sourcesView)
        {
            if (sourcesView != null)
            {
                SourcesView = sourcesView;
                SourcesView.SetParentViewModel(this);
            }
            if (SourcesView != null)
            {
                CurrentContentView = SourcesView;
                return true;
            }
            return false;
        }


        #region PropertiesView
        /// <summary>
        /// Gets or sets PropertiesView
        /// </summary>
        public CreateTestSetExecutionDialogPropertiesViewModel PropertiesView
        {
            get { return _propertiesView; }
            // The comparison is by reference, so assigning the same instance again does nothing. A
            // new non-null page is parented here before Validate runs and before handlers hear of
            // the change.
            set
            {
                if (_propertiesView != value)
                {
                    _propertiesView = value;
                    if (_propertiesView != null)
                    {
                        _propertiesView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("PropertiesView");
                }
            }
        }
        private CreateTestSetExecutionDialogPropertiesViewModel _propertiesView;

        /// <summary>
        /// Passes a null message, so this property never carries a validation error; the checks for
        /// SourcesView, CurrentContentView, IsReadOnly, ProcessResultAction and DialogSettings
        /// follow the same pattern.
        /// </summary>
        private void ValidatePropertiesView()
        {
            string errorMessage = null;
            SetValidationError("PropertiesView", errorMessage);
        }
        #endregion

        #region SourcesView
        /// <summary>
        /// Gets or sets SourcesView
        /// </summary>
        public CreateTestSetExecutionDialogSourcesViewModel SourcesView
        {
            get { return _sourcesView; }
            set
            {
                if (_sourcesView != value)
                {
                    _sourcesView = value;
                    if (_sourcesView != null)
                    {
                        _sourcesView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("SourcesView");
                }
            }
        }
        private CreateTestSetExecutionDialogSourcesViewModel _sourcesView;

        private void ValidateSourcesView()
        {
            string errorMessage = null;
            SetValidationError("SourcesView", errorMessage);
        }
        #endregion

        /// <summary>
        /// Appends the three child fields after the base children even when they are null, so the
        /// returned list can hold null entries.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_propertiesView);
            children.Add(_sourcesView);
            children.Add(_dialogSettings);
            return children;
        }

        /// <summary>
        /// Stores the child by property name straight into its backing field, bypassing the
        /// setters, so no Validate call or change event follows. Any other name goes to the base,
        /// and the child is parented to this model in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "PropertiesView")
            {
                _propertiesView = (CreateTestSetExecutionDialogPropertiesViewModel)childViewModel;
            }
            else if (propertyName == "SourcesView")
            {
                _sourcesView = (CreateTestSetExecutionDialogSourcesViewModel)childViewModel;
            }
            else if (propertyName == "DialogSettings")
            {
                _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        public CreateTestSetExecutionDialogModel()
        {
        }
        /// <summary>
        /// Runs every per-property check; each child setter calls it, so CopyFromViewData triggers
        /// it once per child that actually changes.
        /// </summary>
        protected override void Validate()
        {
            ValidatePropertiesView();
            ValidateSourcesView();
            ValidateCurrentContentView();
            ValidateIsReadOnly();
            ValidateProcessResultAction();
            ValidateDialogSettings();
        }

        /// <summary>
        /// Assigns through the public setters, so each changed child is validated and announced; a
        /// null part in the data sets the matching child to null.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CreateTestSetExecutionDialogData data = (CreateTestSetExecutionDialogData)viewData;
            PropertiesView = data.PropertiesView != null ? this.GetOrCreate<CreateTestSetExecutionDialogPropertiesViewModel>(data.PropertiesView) : null;
            SourcesView = data.SourcesView != null ? this.GetOrCreate<CreateTestSetExecutionDialogSourcesViewModel>(data.SourcesView) : null;
            DialogSettings = data.DialogSettings != null ? this.GetOrCreate<DialogSettingsViewModel>(data.DialogSettings) : null;
        }

        /// <summary>
        /// Writes each child's own view data, or null when the child is absent; CurrentContentView,
        /// IsReadOnly and ProcessResultAction are not carried over.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CreateTestSetExecutionDialogData data = (CreateTestSetExecutionDialogData)viewData;
            data.PropertiesView = PropertiesView != null ? PropertiesView.GetViewData<CreateTestSetExecutionDialogPropertiesViewData>() : null;
            data.SourcesView = SourcesView != null ? SourcesView.GetViewData<CreateTestSetExecutionDialogSourcesViewData>() : null;
            data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
        }

        /// <summary>
        /// Yields this model's EntityId when it is set and otherwise an empty sequence; both page
        /// models use the same pattern.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateCurrentContentView()
        {
            string errorMessage = null;
            SetValidationError("CurrentContentView", errorMessage);
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;
            SetValidationError("IsReadOnly", errorMessage);
        }

        private void ValidateProcessResultAction()
        {
            string errorMessage = null;
            SetValidationError("ProcessResultAction", errorMessage);
        }


        #region DialogSettings
        /// <summary>
        /// Gets or sets DialogSettings
        /// </summary>
        public DialogSettingsViewModel DialogSettings
        {
            get { return _dialogSettings; }
            set
            {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("DialogSettings");
                }
            }
        }
        private DialogSettingsViewModel _dialogSettings;

        private void ValidateDialogSettings()
        {
            string errorMessage = null;
            SetValidationError("DialogSettings", errorMessage);
        }
        #endregion

        #region IResizableDialogModel methods

        /// <summary>
        /// Returns 0 when no settings are attached; settings with a Width of 800 give 800.
        /// </summary>
        public long GetCustomWidth()
        {
            return _dialogSettings?.Width ?? 0;
        }

        /// <summary>
        /// Uses the same fallback for the height: no settings means 0.
        /// </summary>
        public long GetCustomHeight()
        {
            return _dialogSettings?.Height ?? 0;
        }

        #endregion
    }
}
