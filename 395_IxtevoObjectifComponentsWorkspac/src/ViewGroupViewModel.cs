/*
 * Models one group node of a workspace view tree and mirrors a ViewGroupViewData. The group owns
 * six typed child collections: reference, command, pattern, link and separator items plus nested
 * groups. Each is kept in a private ViewModelCollection and exposed read-only. CopyFromViewData
 * reconciles all six from the view data, and AddChild routes incoming children by property name.
 * SubElements merges the six into one ObservableCompositeList, and GetViewGroupItemPosition reads
 * Position from any of the item types.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels {
    [ViewModel(typeof(ViewGroupViewData))]
    public class ViewGroupViewModel : ViewModel {
        #region IsExpanded

        /// <summary>
        /// CopyFromViewData never sets this, so copying from view data leaves the current expansion
        /// state as it was.
        /// </summary>
        private bool _isExpanded;
        public bool IsExpanded {
            get => _isExpanded;
            set {
                if (_isExpanded != value) {
                    _isExpanded = value;
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        #endregion

        #region SubElementsSortCriteria

        /// <summary>
        /// Defaults to sorting by view-model type, then name. This class only stores the value and
        /// notifies; it does not reorder SubElements itself.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;
        public TreeViewSortCriteria SubElementsSortCriteria {
            get => _subElementsSortCriteria;
            set {
                if (_subElementsSortCriteria != value) {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        #endregion

        #region SubElements

        /// <summary>
        /// Adds the lists in the order reference, command, link, pattern, separator, groups, which
        /// differs from GetChildren, where pattern comes before link. It must run after the
        /// constructor assigns the read-only wrappers, because before that those properties are
        /// null.
        /// </summary>
        private void InitSubElements() {
            _subElements = new ObservableCompositeList();

            _subElements.AddList(ChildViewGroupReferenceItems);
            _subElements.AddList(ChildViewGroupCommandItems);
            _subElements.AddList(ChildViewGroupLinkItems);
            _subElements.AddList(ChildViewGroupPatternItems);
            _subElements.AddList(ChildViewGroupSeparatorItems);
            _subElements.AddList(ChildViewGroups);
        }

        /// <summary>
        /// Assigned only by InitSubElements during construction and never replaced, so no change
        /// notification exists for this property.
        /// </summary>
        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements => _subElements;

        #endregion

        /// <summary>
        /// Backing stores for the six child kinds. Outside code sees only the read-only wrappers,
        /// and changes arrive through CopyFromViewData or AddChild.
        /// </summary>
        private readonly ViewModelCollection<ViewGroupReferenceItemViewModel> _childViewGroupReferenceItems = new ViewModelCollection<ViewGroupReferenceItemViewModel>();
        private readonly ViewModelCollection<ViewGroupCommandItemViewModel> _childViewGroupCommandItems = new ViewModelCollection<ViewGroupCommandItemViewModel>();
        private readonly ViewModelCollection<ViewGroupPatternItemViewModel> _childViewGroupPatternItems = new ViewModelCollection<ViewGroupPatternItemViewModel>();
        private readonly ViewModelCollection<ViewGroupSeparatorItemViewModel> _childViewGroupSeparatorItems = new ViewModelCollection<ViewGroupSeparatorItemViewModel>();
        private readonly ViewModelCollection<ViewGroupLinkItemViewModel> _childViewGroupLinkItems = new ViewModelCollection<ViewGroupLinkItemViewModel>();
        private readonly ViewModelCollection<ViewGroupViewModel> _childViewGroups = new ViewModelCollection<ViewGroupViewModel>();

        public ViewGroupViewModel() {
            ChildViewGroupReferenceItems = new ReadOnlyObservableCollection<ViewGroupReferenceItemViewModel>(_childViewGroupReferenceItems);
            ChildViewGroupCommandItems = new ReadOnlyObservableCollection<ViewGroupCommandItemViewModel>(_childViewGroupCommandItems);
            ChildViewGroupPatternItems = new ReadOnlyObservableCollection<ViewGroupPatternItemViewModel>(_childViewGroupPatternItems);
            ChildViewGroupLinkItems = new ReadOnlyObservableCollection<ViewGroupLinkItemViewModel>(_childViewGroupLinkItems);
            ChildViewGroupSeparatorItems = new ReadOnlyObservableCollection<ViewGroupSeparatorItemViewModel>(_childViewGroupSeparatorItems);
            ChildViewGroups = new ReadOnlyObservableCollection<ViewGroupViewModel>(_childViewGroups);

            InitSubElements();
        }

        #region Name

        private string _name;
        public string Name {
            get => _name;
            // The setter is internal; in this class, only CopyFromViewData assigns it.
            internal set {
                if (_name != value) {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        #endregion

        #region Position

        private long _position;
        public long Position {
            get => _position;
            internal set {
                if (_position != value) {
                    _position = value;
                    FirePropertyChanged(nameof(Position));
                }
            }
        }

        #endregion

        #region ElementPositionId

        private EntityId _elementPositionId;
        /// <summary>
        /// Stores on every assignment but notifies only on a real change: null to null is silent,
        /// and so are ids that EqualsIgnoreVersion treats as equal.
        /// </summary>
        public EntityId ElementPositionId {
            get => _elementPositionId;
            internal set {
                var oldValue = _elementPositionId;
                _elementPositionId = value;
                if (oldValue == null && _elementPositionId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId)) {
                    FirePropertyChanged(nameof(ElementPositionId));
                }
            }
        }

        #endregion
                public ReadOnlyObservableCollection<ViewGroupReferenceItemViewModel> ChildViewGroupReferenceItems { get; private set; }
                /// <summary>
                /// Returns the base children followed by the six collections in the order
                /// reference, command, pattern, link, separator, groups.
                /// </summary>
                protected override List<ViewModel> GetChildren() {
                    List<ViewModel> children = base.GetChildren();
                    children.AddRange(_childViewGroupReferenceItems.Cast<ViewModel>());
                    children.AddRange(_childViewGroupCommandItems.Cast<ViewModel>());
                    children.AddRange(_childViewGroupPatternItems.Cast<ViewModel>());
                    children.AddRange(_childViewGroupLinkItems.Cast<ViewModel>());
                    children.AddRange(_childViewGroupSeparatorItems.Cast<ViewModel>());
                    children.AddRange(_childViewGroups.Cast<ViewModel>());
                    return children;
                }
                /// <summary>
                /// Dispatches by property name to the matching collection. A child whose runtime
                /// type does not fit its named collection makes the cast throw
                /// InvalidCastException, and unknown names go to the base. The parent is set to
                /// this after every branch.
                /// </summary>
                protected override void AddChild(ViewModel childViewModel, string propertyName) {
                    if (propertyName == nameof(ChildViewGroupReferenceItems)) {
                        _childViewGroupReferenceItems.Add((ViewGroupReferenceItemViewModel)childViewModel);
                    } else if (propertyName == nameof(ChildViewGroupCommandItems)) {
                        _childViewGroupCommandItems.Add((ViewGroupCommandItemViewModel)childViewModel);
                    } else if (propertyName == nameof(ChildViewGroupPatternItems)) {
                        _childViewGroupPatternItems.Add((ViewGroupPatternItemViewModel)childViewModel);
                    } else if (propertyName == nameof(ChildViewGroupLinkItems)) {
                        _childViewGroupLinkItems.Add((ViewGroupLinkItemViewModel)childViewModel);
                    } else if (propertyName == nameof(ChildViewGroupSeparatorItems)) {
                        _childViewGroupSeparatorItems.Add((ViewGroupSeparatorItemViewModel)childViewModel);
                    } else if (propertyName == nameof(ViewGroupViewModel.ChildViewGroups)) {
                        _childViewGroups.Add((ViewGroupViewModel)childViewModel);
                    } else {
                        base.AddChild(childViewModel, propertyName);
                    }
                    childViewModel.SetParentViewModel(this);
                }
        /// <summary>
        /// Scalars go through the internal setters, so each notifies on its own. The six child
        /// collections are then reconciled with this as owner. IsExpanded and
        /// SubElementsSortCriteria are not taken from the view data.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var theViewData = (ViewGroupViewData)viewData;
            Name = theViewData.Name;
            Position = theViewData.Position;
            ElementPositionId = theViewData.ElementPositionId;
            Uuid = theViewData.Uuid;
            _childViewGroupReferenceItems.CopyFromViewDataCollection(this, theViewData.ChildViewGroupReferenceItems);
            _childViewGroupCommandItems.CopyFromViewDataCollection(this, theViewData.ChildViewGroupCommandItems);
            _childViewGroupPatternItems.CopyFromViewDataCollection(this, theViewData.ChildViewGroupPatternItems);
            _childViewGroupLinkItems.CopyFromViewDataCollection(this, theViewData.ChildViewGroupLinkItems);
            _childViewGroupSeparatorItems.CopyFromViewDataCollection(this, theViewData.ChildViewGroupSeparatorItems);
            _childViewGroups.CopyFromViewDataCollection(this, theViewData.ChildViewGroups);
        }
        /// <summary>
        /// Observes its own id and, when set, the element-position id, so at most two ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) {
                yield return EntityId;
            }
            if (ElementPositionId != null) {
                yield return ElementPositionId;
            }
        }

        #region Uuid

        private Guid _uuid;
        public Guid Uuid {
            get => _uuid;
            internal set {
                if (_uuid != value) {
                    _uuid = value;
                    FirePropertyChanged(nameof(Uuid));
                }
            }
        }

        #endregion
                public ReadOnlyObservableCollection<ViewGroupCommandItemViewModel> ChildViewGroupCommandItems { get; private set; }
                /// <summary>
                /// Returns the Position of whichever of the seven listed item types the argument
                /// is, testing in a fixed order so the first matching type wins; null or any other
                /// type yields 0. For example, a separator item at Position 5 returns 5, while a
                /// plain ViewModel returns 0, the same as an item really placed at position 0.
                /// </summary>
                public static long GetViewGroupItemPosition(ViewModel viewGroupItem) {
                    if (viewGroupItem is ViewGroupReferenceItemViewModel theViewGroupItem) {
                        return theViewGroupItem.Position;
                    }
                    if (viewGroupItem is ViewGroupCommandItemViewModel theViewGroupItem2) {
                        return theViewGroupItem2.Position;
                    }
                    if (viewGroupItem is ViewGroupLinkItemViewModel theViewGroupItem3) {
                        return theViewGroupItem3.Position;
                    }
                    if (viewGroupItem is ViewGroupPatternItemViewModel theViewGroupItem4) {
                        return theViewGroupItem4.Position;
                    }
                    if (viewGroupItem is ViewGroupSeparatorItemViewModel theViewGroupItem5) {
                        return theViewGroupItem5.Position;
                    }
                    if (viewGroupItem is ViewGroupViewModel theViewGroupItem6) {
                        return theViewGroupItem6.Position;
                    }
                    if (viewGroupItem is NavigationBarDialogViewGroupViewModel theViewGroupItem8) {
                        return theViewGroupItem8.Position;
                    }
                    return 0;
                }
                public ReadOnlyObservableCollection<ViewGroupPatternItemViewModel> ChildViewGroupPatternItems { get; private set; }

                public ReadOnlyObservableCollection<ViewGroupLinkItemViewModel> ChildViewGroupLinkItems { get; private set; }

                public ReadOnlyObservableCollection<ViewGroupSeparatorItemViewModel> ChildViewGroupSeparatorItems { get; private set; }

                public ReadOnlyObservableCollection<ViewGroupViewModel> ChildViewGroups { get; private set; }
                /// <summary>
                /// Ignores the depth argument and always asks the base for depth Int16.MaxValue
                /// (32767). refreshLoadedCompleteSubTree and both out results pass through
                /// unchanged.
                /// </summary>
                public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed) {
                    return base.GetRefreshQueryRequest(Int16.MaxValue, refreshLoadedCompleteSubTree, out queryRequest, out viewModelToBeRefreshed);
                }
    }
}
