/*
 * Represents one package node in the select-relationship dialog's tree. CopyFromViewData fills its
 * name and stereotype fields from a SelectRelationshipDialogPackageViewData and then rebuilds two
 * child collections, requirement rows and nested packages, so packages can nest to any depth. Each
 * child collection sits behind a read-only wrapper, and SubElements joins both wrappers into one
 * list for a tree to show. AddChild and GetChildren route children by property name and give each
 * child this package as its parent. Unlike the depends-relationship row, this model does no
 * validation and all its data setters are internal.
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
    [ViewModel(typeof(SelectRelationshipDialogPackageViewData))]
    public class SelectRelationshipDialogPackageViewModel : ViewModel {
        /// <summary>
        /// Plain auto-property with no change notification, so setting it in code does not update a
        /// bound view.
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

        /// <summary>
        /// The same null and EqualsIgnoreVersion comparison as the other id setters decides whether
        /// to notify, but with no Validate call since this class derives from ViewModel; an id that
        /// changes only in version is stored silently.
        /// </summary>
        public EntityId StereoTypeId {
            get { return _stereoTypeId; }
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
        /// The mutable backing list; outside code sees only the Requirements wrapper, so additions
        /// go through AddChild or CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<SelectRelationshipDialogRequirementViewModel> _requirements = new ViewModelCollection<SelectRelationshipDialogRequirementViewModel>();
        public ReadOnlyObservableCollection<SelectRelationshipDialogRequirementViewModel> Requirements { get; }

        /// <summary>
        /// Adds packages before requirements, so in SubElements nested packages come ahead of
        /// requirement rows. It needs both wrappers to exist already, which is why the constructor
        /// calls it last.
        /// </summary>
        private void InitSubElements() {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(Packages);
            _subElements.AddList(Requirements);
        }

        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements {
            get { return _subElements; }
        }

        /// <summary>
        /// Starts at Unknown and raises PropertyChanged only when a different criterion is set.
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
        /// Order matters: Requirements and Packages must be assigned before InitSubElements, or
        /// AddList would receive null. The _packages field is declared at the end of the class, but
        /// its initializer still runs before this body.
        /// </summary>
        public SelectRelationshipDialogPackageViewModel() {
            Requirements = new ReadOnlyObservableCollection<SelectRelationshipDialogRequirementViewModel>(_requirements);
            Packages = new ReadOnlyObservableCollection<SelectRelationshipDialogPackageViewModel>(_packages);
            InitSubElements();
        }

        /// <summary>
        /// Appends requirements and then packages after the base children; this order differs from
        /// SubElements, which lists packages first.
        /// </summary>
        protected override List<ViewModel> GetChildren() {
            var children = base.GetChildren();
            children.AddRange(_requirements.Cast<ViewModel>());
            children.AddRange(_packages.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child by property name: Requirements and Packages go into their lists, with a
        /// cast that throws if the child has the wrong type; any other name falls through to the
        /// base.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
            if (propertyName == nameof(Requirements)) {
                _requirements.Add((SelectRelationshipDialogRequirementViewModel)childViewModel);
            } else if (propertyName == nameof(Packages)) {
                _packages.Add((SelectRelationshipDialogPackageViewModel)childViewModel);
            } else {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including the base one, so each added child points back to
            // this package.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData) {
            var relationshipDialogPackageViewData = (SelectRelationshipDialogPackageViewData)viewData;

            Name = relationshipDialogPackageViewData.Name;
            StereoTypeName = relationshipDialogPackageViewData.StereoTypeName;
            StereoTypeId = relationshipDialogPackageViewData.StereoTypeId;
            StereoTypeHierarchy = relationshipDialogPackageViewData.StereoTypeHierarchy;

            // Rebuilds both child collections from the view data, passing this package as the
            // owner of the new children.
            _requirements.CopyFromViewDataCollection(this, relationshipDialogPackageViewData.Requirements);
            _packages.CopyFromViewDataCollection(this, relationshipDialogPackageViewData.Packages);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }

            if (StereoTypeId != null) {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Backing list for nested packages, exposed read-only through Packages.
        /// </summary>
        private readonly ViewModelCollection<SelectRelationshipDialogPackageViewModel> _packages = new ViewModelCollection<SelectRelationshipDialogPackageViewModel>();
        public ReadOnlyObservableCollection<SelectRelationshipDialogPackageViewModel> Packages { get; }
    }
}
