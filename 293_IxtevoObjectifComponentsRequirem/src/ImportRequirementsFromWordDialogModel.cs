/*
 * Coordinates a dialog made of three child views: settings, earlier word imports and import
 * results. CopyFromViewData builds or reuses each child through ViewModelFactory from the matching
 * part of ImportRequirementsFromWordDialogData, and CopyToViewData writes each child's view data
 * back. Every child setter makes the dialog the child's parent, re-runs validation and raises a
 * change event. AddChild sets the fields directly and skips those two steps. The Show methods
 * point CurrentContentView at one child so the dialog can switch between the views.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Binds this dialog model to ImportRequirementsFromWordDialogData for the copy methods.
    /// </summary>
    [ViewModel(typeof(ImportRequirementsFromWordDialogData))]
    public class ImportRequirementsFromWordDialogModel : ValidatingViewModel
    {

        private ImportRequirementsFromWordSettingsViewModel _settingsView;

        /// <summary>
        /// Composition: Defines user preferences for creating new requirements from word.
        /// </summary>
        public ImportRequirementsFromWordSettingsViewModel SettingsView
        {
            get
            {
                return _settingsView;
            }
            // Order within the setter: the child gets its parent before Validate runs, and
            // listeners hear about the new child only after validation has updated the errors.
            set
            {
                if (_settingsView != value)
                {
                    _settingsView = value;
                    if (_settingsView != null)
                        _settingsView.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("SettingsView");
                }
            }
        }

        private ImportRequirementsFromWordImportsViewModel _importsView;

        /// <summary>
        /// Composition: Defines first view to be shown. This view shows all relevant word sources from earlier import processes. It may be empty.
        /// </summary>
        public ImportRequirementsFromWordImportsViewModel ImportsView
        {
            get
            {
                return _importsView;
            }
            set
            {
                if (_importsView != value)
                {
                    _importsView = value;
                    if (_importsView != null)
                        _importsView.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ImportsView");
                }
            }
        }

        /// <summary>
        /// Runs one validator per property: the three children and CurrentContentView.
        /// </summary>
        protected override void Validate()
        {
            ValidateSettingsView();
            ValidateImportsView();
            ValidateCurrentContentView();
            ValidateResultsView();
        }

        private void ValidateSettingsView()
        {
            // No condition is checked, so every pass clears any error stored under "SettingsView";
            // ValidateImportsView does the same for "ImportsView".
            string errorMessage = null;
            SetValidationError("SettingsView", errorMessage);
        }

        private void ValidateImportsView()
        {
            string errorMessage = null;
            SetValidationError("ImportsView", errorMessage);
        }

        /// <summary>
        /// Adds the three child views to the base children. CurrentContentView is not added because
        /// it only ever points at one of these three.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_settingsView);
            children.Add(_importsView);
            children.Add(_resultsView);

            return children;
        }

        /// <summary>
        /// Attaches a child by property name. The field is assigned directly, so unlike the public
        /// setters this runs no Validate and raises no PropertyChanged.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "SettingsView":
                    _settingsView = (ImportRequirementsFromWordSettingsViewModel)childViewModel;
                    break;
                case "ImportsView":
                    _importsView = (ImportRequirementsFromWordImportsViewModel)childViewModel;
                    break;
                case "ResultsView":
                    _resultsView = (ImportRequirementsFromWordResultsViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every property name, including those passed to the base class, so each
            // attached child ends up with this dialog as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ImportRequirementsFromWordDialogData myViewData = (ImportRequirementsFromWordDialogData)viewData;
            // Each assignment goes through the public setter, so a changed child triggers Validate
            // and a change event. A null part in the view data clears the matching child.
            SettingsView = (myViewData.SettingsView != null) ? ViewModelFactory.GetOrCreate<ImportRequirementsFromWordSettingsViewModel>(this, myViewData.SettingsView) : null;
            ImportsView = (myViewData.ImportsView != null) ? ViewModelFactory.GetOrCreate<ImportRequirementsFromWordImportsViewModel>(this, myViewData.ImportsView) : null;
            ResultsView = (myViewData.ResultsView != null) ? ViewModelFactory.GetOrCreate<ImportRequirementsFromWordResultsViewModel>(this, myViewData.ResultsView) : null;
        }

        /// <summary>
        /// Writes back a snapshot of each child's view data, or null when that child is missing.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ImportRequirementsFromWordDialogData myViewData = (ImportRequirementsFromWordDialogData)viewData;
            myViewData.SettingsView = (SettingsView != null) ? SettingsView.GetViewData<ImportRequirementsFromWordSettingsViewData>() : null;
            myViewData.ImportsView = (ImportsView != null) ? ImportsView.GetViewData<ImportRequirementsFromWordImportsViewData>() : null;
            myViewData.ResultsView = (ResultsView != null) ? ResultsView.GetViewData<ImportRequirementsFromWordResultsViewData>() : null;
        }

        /// <summary>
        /// Observes only the dialog's own id; the children report their own ids.
        /// </summary>
        protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #region file_scope


        /// <summary>
        /// Shows the settings child and returns true. If SettingsView is null it returns false and
        /// leaves CurrentContentView as it was; the other two Show methods follow the same rule.
        /// </summary>
        public bool ShowSettingsView()
        {
            if (SettingsView != null)
            {
                CurrentContentView = SettingsView;
                return true;
            }
            return false;
        }

        public bool ShowImportsView()
        {
            if (ImportsView != null)
            {
                CurrentContentView = ImportsView;
                return true;
            }
            return false;
        }

        public bool ShowResultsView()
        {
            if (ResultsView != null)
            {
                CurrentContentView = ResultsView;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The child the dialog shows at the moment. It is null until one of the Show methods
        /// succeeds.
        /// </summary>
        private ViewModel _currentContentView;

        /// <summary>
        /// For internal usage: Control the currently shown view
        /// </summary>
        public ViewModel CurrentContentView
        {
            get
            {
                return _currentContentView;
            }
            // This setter is private, so the Show methods are the only way to change it, and each
            // of them only assigns a non-null child.
            private set
            {
                if (_currentContentView != value)
                {
                    _currentContentView = value;
                    FirePropertyChanged("CurrentContentView");
                }
            }
        }
        private void ValidateCurrentContentView()
        {
            string errorMessage = null;
            SetValidationError("CurrentContentView", errorMessage);
        }


        /// <summary>
        /// Final view that lists the outcome of each imported requirement; ShowResultsView returns
        /// false until it is set.
        /// </summary>
        private ImportRequirementsFromWordResultsViewModel _resultsView;

        /// <summary>
        /// Aggregation: Final view with results for after the import processes.
        /// </summary>
        public ImportRequirementsFromWordResultsViewModel ResultsView
        {
            get
            {
                return _resultsView;
            }
            set
            {
                if (_resultsView != value)
                {
                    _resultsView = value;
                    if (_resultsView != null)
                        _resultsView.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ResultsView");
                }
            }
        }

        private void ValidateResultsView()
        {
            string errorMessage = null;
            SetValidationError("ResultsView", errorMessage);
        }
        #endregion
    }
}
