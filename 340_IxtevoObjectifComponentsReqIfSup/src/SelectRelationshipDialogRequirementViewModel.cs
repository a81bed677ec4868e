/*
 * Represents one requirement node in the select-relationship dialog's tree, sitting between a
 * package and its depends-relationship rows. CopyFromViewData copies the name and stereotype
 * fields from a SelectRelationshipDialogRequirementViewData and rebuilds the Dependencies
 * collection, which holds SelectRelationshipDialogDependsRelationshipViewModel rows. SubElements
 * wraps that one collection for tree display, and AddChild and GetChildren keep the same
 * collection in step with the framework's child handling. No validation runs here, and the name
 * and stereotype setters are internal.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels {
    [ViewModel(typeof(SelectRelationshipDialogRequirementViewData))]
    public class SelectRelationshipDialogRequirementViewModel : ViewModel {
        /// <summary>
        /// Auto-property without change notification; a bound view is not told when code sets it.
        /// </summary>
        public bool IsExpanded { get; set; }

        private string _name;

        public string Name {
            get { return _name; }
            internal set {
                if (_name != value) {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private string _stereoTypeName;

        public string StereoTypeName {
            get { return _stereoTypeName; }
            internal set {
                if (_stereoTypeName != value) {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId {
            get { return _stereoTypeId; }
            // Notifies only for null to an id or a change that is not just a version difference;
            // there is no Validate call, because this class derives from ViewModel.
            internal set {
                var currentValue = _stereoTypeId;
                _stereoTypeId = value;

                if (currentValue == null && _stereoTypeId != null || currentValue != null && !currentValue.EqualsIgnoreVersion(_stereoTypeId)) {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy {
            get { return _stereoTypeHierarchy; }
            internal set {
                if (_stereoTypeHierarchy != value) {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Depends on Dependencies already holding its wrapper; the constructor calls this method
        /// only after assigning it.
        /// </summary>
        private void InitSubElements() {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(Dependencies);
        }

        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements {
            get { return _subElements; }
        }

        /// <summary>
        /// Defaults to Unknown; setting the same value again raises no event.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;
        public TreeViewSortCriteria SubElementsSortCriteria {
            get { return _subElementsSortCriteria; }
            set {
                if (_subElementsSortCriteria != value) {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// Mutable backing list for Dependencies; outside code sees only the read-only wrapper.
        /// </summary>
        private readonly ViewModelCollection<SelectRelationshipDialogDependsRelationshipViewModel> _dependencies = new ViewModelCollection<SelectRelationshipDialogDependsRelationshipViewModel>();
        public ReadOnlyObservableCollection<SelectRelationshipDialogDependsRelationshipViewModel> Dependencies { get; }

        /// <summary>
        /// The wrapper is assigned before InitSubElements so that SubElements receives a list that
        /// is not null.
        /// </summary>
        public SelectRelationshipDialogRequirementViewModel() {
            Dependencies = new ReadOnlyObservableCollection<SelectRelationshipDialogDependsRelationshipViewModel>(_dependencies);
            InitSubElements();
        }

        /// <summary>
        /// Adds the dependency rows after whatever the base class reports as children.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            var children = base.GetChildren();
            children.AddRange(_dependencies.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// A child added under Dependencies is cast and stored, which throws if it is not a
        /// depends-relationship row; any other property name is passed to the base.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == nameof(Dependencies)) {
                _dependencies.Add((SelectRelationshipDialogDependsRelationshipViewModel)childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            // Parent link is set for both branches.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData) {
            var relationshipDialogRequirementViewData = (SelectRelationshipDialogRequirementViewData)viewData;

            Name = relationshipDialogRequirementViewData.Name;
            StereoTypeName = relationshipDialogRequirementViewData.StereoTypeName;
            StereoTypeId = relationshipDialogRequirementViewData.StereoTypeId;
            StereoTypeHierarchy = relationshipDialogRequirementViewData.StereoTypeHierarchy;

            // Runs after the scalar fields are set, rebuilding the dependency rows with this
            // requirement as their owner.
            _dependencies.CopyFromViewDataCollection(this, relationshipDialogRequirementViewData.Dependencies);
        }

        /// <summary>
        /// Yields this node's EntityId first, then StereoTypeId, and skips whichever is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }

            if (StereoTypeId != null) {
                yield return StereoTypeId;
            }
        }
    }
}
