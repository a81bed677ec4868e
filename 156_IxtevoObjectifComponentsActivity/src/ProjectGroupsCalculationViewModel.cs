/*
 * Holds a set of project group calculation rows as a tree node, together with generic additional
 * child rows and a dictionary of extra values read through the string indexer. CopyFromViewData
 * fills the project groups, then the additional rows, then replaces the dictionary. AddChild
 * routes single children by property name and parents them to this view model. GetChildren and
 * GetTreeGridChildRows list the same two collections in the same order, project groups first.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using System.Collections.ObjectModel;
using System.Linq;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels {
    [ViewModel(typeof(ProjectGroupsCalculationViewData))]
    public class ProjectGroupsCalculationViewModel : ViewModel {
        public ProjectGroupsCalculationViewModel() {
            // Field initializers run before the constructor body, so the readonly collection
            // declared below already exists when it is wrapped here.
            ProjectGroups = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectGroupCalculationViewModel>(_projectGroups);
        }

        private Dictionary<string, object> _additionalValues;
        public Dictionary<string, object> AdditionalValues {
            get {
                return this._additionalValues;
            }
            private set {
                // This is a reference comparison: the same instance again raises nothing, while a
                // new dictionary raises both notifications.
                if ((this._additionalValues != value)) {
                    this._additionalValues = value;
                    this.FirePropertyChanged("AdditionalValues");
                    this.FirePropertyChanged("Item[]");
                }
            }
        }
        /// <summary>
        /// Read-only lookup: an unknown key, or no dictionary yet, returns null.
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
        private readonly ViewModelCollection<ViewModel> _additionalChildRows = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<ProjectGroupCalculationViewModel> _projectGroups = new ViewModelCollection<ProjectGroupCalculationViewModel>();
        /// <summary>
        /// A new wrapper is returned on each read, unlike ProjectGroups, which is created once in
        /// the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildRows {
            get {
                return new ReadOnlyObservableCollection<ViewModel>(this._additionalChildRows);
            }
        }
        public List<ViewModel> GetTreeGridChildRows() {
            List<ViewModel> childRows = new List<ViewModel>();
            childRows.AddRange(this._projectGroups.Cast<ViewModel>());
            childRows.AddRange(this._additionalChildRows.Cast<ViewModel>());
            return childRows;
        }
        protected override List<ViewModel> GetChildren() {
            List<ViewModel> childViewModels = base.GetChildren();
            childViewModels.AddRange(this._projectGroups.Cast<ViewModel>());
            childViewModels.AddRange(this._additionalChildRows.Cast<ViewModel>());
            return childViewModels;
        }
        /// <summary>
        /// A child for "ProjectGroups" must be a ProjectGroupCalculationViewModel, or the cast
        /// throws before anything is added or parented.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if ((propertyName == "ProjectGroups")) {
                this._projectGroups.Add(((ProjectGroupCalculationViewModel)(childViewModel)));
            } else     if ((propertyName == "AdditionalChildRows")) {
                this._additionalChildRows.Add(childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// The collections load before AdditionalValues, so any indexer read while rows load still
        /// sees the old dictionary.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            ProjectGroupsCalculationViewData typedViewData = (ProjectGroupsCalculationViewData)(viewData);
            _projectGroups.CopyFromViewDataCollection(this, typedViewData.ProjectGroups);
            _additionalChildRows.CopyFromViewDataCollection(this, typedViewData.AdditionalChildRows);
            this.AdditionalValues = typedViewData.AdditionalValues;
        }
        /// <summary>
        /// Only this node's own EntityId is observed, and only when it is set.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if ((this.EntityId != null)) {
                yield return this.EntityId;
            }
        }
        public ReadOnlyObservableCollection<ProjectGroupCalculationViewModel> ProjectGroups { get; private set; }
    }
}
