/*
 * Represents one package node in a value-stream creation dialog. Each node is loaded from
 * CreateValueStreamsDialogPackageViewData and can hold nested packages of the same type.
 * CopyFromViewData fills the scalar fields and syncs the child list, AddChild attaches children
 * given under the "Packages" key, and GetChildren hands those children to the base view model.
 * Selecting a node triggers a handler set up in the constructor, which clears the selection in
 * every other value stream under the same backlog-assignment ancestor. ObserveChildPackages lets
 * an outer view model watch chosen properties across the whole subtree, including packages added
 * later.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Pairs this view model with its view data type; CopyFromViewData casts to that type, so other
    /// data would throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(CreateValueStreamsDialogPackageViewData))]
    public class CreateValueStreamsDialogPackageViewModel : ViewModel
    {
        #region private fields

        private string _name;

        private string _stereoTypeName;
        private EntityId _stereoTypeId;

        private string _stereoTypeHierarchy;
        private string _ownerPath;
        private bool _isExpanded;

        #endregion

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                }
            }
        }

        #region public Name
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion public Name

        #region public StereoTypeName

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        #endregion public StereoTypeName

        #region public StereoTypeId
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Assigns first and notifies only on a real change: null to non-null notifies,
                // null to null does not, and two ids that differ only by version count as equal.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        #endregion public StereoTypeId

        #region public StereoTypeHierarchy
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        #endregion public StereoTypeHierarchy

        #region public OwnerPath
        public string OwnerPath
        {
            get { return _ownerPath; }
            internal set
            {
                if (_ownerPath != value)
                {
                    _ownerPath = value;
                    FirePropertyChanged("OwnerPath");
                }
            }
        }
        #endregion public OwnerPath
        #region public Packages

        /// <summary>
        /// Read-only wrapper created in the constructor over _packages; outside code cannot add or
        /// remove, and changes go through _packages inside this class.
        /// </summary>
        public ReadOnlyObservableCollection<CreateValueStreamsDialogPackageViewModel> Packages { get; private set; }

        /// <summary>
        /// Appends the nested packages to the base children, so the base view model treats them as
        /// children of this node.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_packages);
            return result;
        }
        private readonly ViewModelCollection<CreateValueStreamsDialogPackageViewModel> _packages = new ViewModelCollection<CreateValueStreamsDialogPackageViewModel>();
        #endregion public Packages

        public CreateValueStreamsDialogPackageViewModel()
        {
            this.Packages = new ReadOnlyObservableCollection<CreateValueStreamsDialogPackageViewModel>(this._packages);
            // Reacts only when IsSelected turns true; setting IsSelected to false on packages
            // elsewhere never re-enters the deselect path, so there is no loop.
            this.PropertyChanged += ((s, e) =>
            {
                if (e.PropertyName == nameof(IsSelected) && IsSelected)
                {
                    DeselectAllPackagesOfOtherValueStreams();
                }
            });
        }

        /// <summary>
        /// Only the "Packages" key is handled here and anything else goes to the base; the parent
        /// link is set in both cases, which DeselectAllPackagesOfOtherValueStreams relies on to
        /// find its ancestors.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case ("Packages"):
                    this._packages.Add((CreateValueStreamsDialogPackageViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Goes through the internal setters, so each property raises a change only when the loaded
        /// value differs from the current one.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var modelData = (CreateValueStreamsDialogPackageViewData)viewData;

            Name = modelData.Name;
            StereoTypeName = modelData.StereoTypeName;
            StereoTypeId = modelData.StereoTypeId;
            StereoTypeHierarchy = modelData.StereoTypeHierarchy;
            OwnerPath = modelData.OwnerPath;
            this._packages.CopyFromViewDataCollection(this, modelData.Packages);
        }

        /// <summary>
        /// Yields at most two ids and skips nulls, so an unset stereotype adds nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Needs a source value stream ancestor and a backlog-assignment ancestor. Example: with
        /// streams A, B and C and a package in B selected, every backlog and package of A and C,
        /// nested ones from WithChildren included, gets IsSelected false, while B is left as it is.
        /// </summary>
        public void DeselectAllPackagesOfOtherValueStreams()
        {
            var parentValueStream = this.GetParentViewModel<CreateValueStreamsDialogSourceValueStreamViewModel>();
            foreach (var valueStream in GetParentViewModel<CreateValueStreamsDialogBacklogAssignmentViewModel>().ValueStreams.Except(new[] { parentValueStream }))
            {
                // Union merges the backlogs with the flattened packages and drops duplicates, so
                // each item is cleared once.
                foreach (var package in valueStream.ProjectBacklogs.Union(valueStream.ProjectPackages.WithChildren(vm => vm.Packages)))
                {
                    package.IsSelected = false;
                }
            }
        }
        /// <summary>
        /// Wires the same observer into every level: Observe on the direct children, recursion into
        /// each existing child, and a CollectionChanged handler for children added later. Each call
        /// adds a new handler on every node, so a second call on the same tree registers everything
        /// again.
        /// </summary>
        internal void ObserveChildPackages(ViewModel viewModelToNotify, Action action, params string[] propertyNamesToObserve)
        {
            this._packages.Observe(viewModelToNotify, action, propertyNamesToObserve);
            foreach (var childValueStream in this._packages)
            {
                childValueStream.ObserveChildPackages(viewModelToNotify, action, propertyNamesToObserve);
            }

            this._packages.CollectionChanged += (s, e) =>
            {
                // NewItems is null for removals and resets, so only added packages get wired up.
                if (e.NewItems != null)
                {
                    foreach (CreateValueStreamsDialogPackageViewModel i in e.NewItems)
                    {
                        i.ObserveChildPackages(viewModelToNotify, action, propertyNamesToObserve);
                    }
                }
            };
        }
    }
}
