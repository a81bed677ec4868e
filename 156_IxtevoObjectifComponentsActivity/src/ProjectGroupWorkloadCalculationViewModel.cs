/*
 * Holds a workload calculation node as a tree of rows: resource activity calculation children,
 * generic additional child rows, and a dictionary of extra values read through the string indexer.
 * CopyFromViewData fills the two collections and then replaces the dictionary. AddChild routes
 * single children to the right collection and makes this view model their parent. The class
 * overrides no CopyToViewData, and its indexer has no setter, so values only flow in from view
 * data.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using System.Collections.ObjectModel;
using System.Linq;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    [ViewModel(typeof(ProjectGroupWorkloadCalculationViewData))]
    public class ProjectGroupWorkloadCalculationViewModel : ViewModel {
        public ProjectGroupWorkloadCalculationViewModel() {
            // The wrapper is made once over the readonly private collection, so it shows later
            // additions.
            ActivityResources = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ResourceActivityCalculationViewModel>(_activityResources);
        }

        public ReadOnlyObservableCollection<ResourceActivityCalculationViewModel> ActivityResources { get; private set; }

        private Dictionary<string, object> _additionalValues;
        public Dictionary<string, object> AdditionalValues {
            get {
                return this._additionalValues;
            }
            private set {
                // This is a reference comparison: the same dictionary instance again raises
                // nothing, while a new one raises both the property and "Item[]".
                if ((this._additionalValues != value)) {
                    this._additionalValues = value;
                    this.FirePropertyChanged("AdditionalValues");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Returns the stored value for a key in AdditionalValues, and null for any other key or
        /// when no dictionary has been loaded.
        /// </summary>
        public object this[string index] {
            get {
                if (((this._additionalValues != null) 
                            && (this._additionalValues.ContainsKey(index) == true))) {
                    return this._additionalValues[index];
                }
                return default(object);
            }
        }
        private readonly ViewModelCollection<ResourceActivityCalculationViewModel> _activityResources = new ViewModelCollection<ResourceActivityCalculationViewModel>();
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows {
            get {
                return new ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);
            }
        }
        /// <summary>
        /// Resource rows come first, then additional rows, in a fresh list on each call.
        /// </summary>
        public List<ViewModel> GetTreeGridChildRows() {
            List<ViewModel> childRows = new List<ViewModel>();
            childRows.AddRange(this._activityResources.Cast<ViewModel>());
            childRows.AddRange(this._additionalChildRows.Cast<ViewModel>());
            return childRows;
        }
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> childViewModels = base.GetChildren();
            childViewModels.AddRange(this._activityResources.Cast<ViewModel>());
            childViewModels.AddRange(this._additionalChildRows.Cast<ViewModel>());
            return childViewModels;
        }
        /// <summary>
        /// Children for names other than the two collections go to the base class; every branch
        /// then sets this view model as the parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if ((propertyName == "ActivityResources")) {
                this._activityResources.Add(((ResourceActivityCalculationViewModel)(childViewModel)));
            } else     if ((propertyName == "AdditionalChildRows")) {
                this._additionalChildRows.Add(childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        protected override void CopyFromViewData(ViewData viewData) {
            ProjectGroupWorkloadCalculationViewData typedViewData = (ProjectGroupWorkloadCalculationViewData)(viewData);
            _activityResources.CopyFromViewDataCollection(this, typedViewData.ActivityResources);
            _additionalChildRows.CopyFromViewDataCollection(this, typedViewData.AdditionalChildRows);
            this.AdditionalValues = typedViewData.AdditionalValues;
        }
        /// <summary>
        /// Yields this node's own EntityId when set, so the sequence has zero or one entries.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
    }
}
