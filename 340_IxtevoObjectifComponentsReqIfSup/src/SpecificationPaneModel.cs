using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    ///     View model to display and edit the data of a specification pane.
    /// </summary>
    [ViewModel(typeof (SpecificationPaneData))]
    public class SpecificationPaneModel : ViewModel
    {
        /// <summary>
        ///     The sub elements as stored.
        /// </summary>
        private ObservableCompositeList _subElements;

        /// <summary>
        ///     Backing field for the sort criteria of the UI component.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        /// <summary>
        ///     Initializes the sub elements composite list.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(this.SpecHierarchies);
        }

        /// <summary>
        ///     Gets the elements, which are sub-ordinate to this one.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        ///     Gets or sets the sort criteria for the tree view.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    this.FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        /// <summary>
        ///     The collection of requirement/specification hierarchies that are linked from the specification.
        /// </summary>
        public ReadOnlyObservableCollection<SpecHierarchyViewModel> SpecHierarchies { get; private set; }

        /// <summary>
        ///     The columns of the grid of sub specification hierarchies.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
            // A new read-only wrapper is returned on every read, so callers comparing references
            // between reads never see the same instance, although all wrappers share one backing
            // collection.
            get { return new ReadOnlyObservableCollection<GridColumnViewModel>(_gridColumns); }
        }

        /// <summary>
        ///     View model collection of requirement/specification hierarchies hierarchies that are linked from the specification hierarchy.
        /// </summary>
        private readonly ViewModelCollection<SpecHierarchyViewModel> _specHierarchies =
            new ViewModelCollection<SpecHierarchyViewModel>();

        /// <summary>
        ///     The columns of the grid of sub specification hierarchies.
        /// </summary>
        private readonly ViewModelCollection<GridColumnViewModel> _gridColumns = new ViewModelCollection<GridColumnViewModel>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="SpecificationPaneModel" /> class.
        /// </summary>
        public SpecificationPaneModel()
        {
            // The read-only wrapper must exist before InitSubElements runs, because the composite
            // list is built over SpecHierarchies and would otherwise receive null.
            this.SpecHierarchies = new ReadOnlyObservableCollection<SpecHierarchyViewModel>(_specHierarchies);
            // The composite list wraps the live collection, so later additions and the sort in
            // CopyFromViewData show up in SubElements without rebuilding it.
            this.InitSubElements();
            this.InitGridColumns();
        }

        /// <summary>
        /// Initializes the grid columns.
        /// </summary>
        private void InitGridColumns()
        {
            // Columns appear in the order they are added here; the first argument must match a
            // property name on SpecHierarchyViewModel, such as Name or RequirementName, for the
            // grid to bind to it.
            _gridColumns.Add(
                new GridColumnViewModel(
                    "Name",
                    typeof (string).FullName,
                    LocalizationManager.Instance.LocalizeString("SpecificationPane_GridColumnHeader_Name"),
                    true,
                    true
                    )
                );
            _gridColumns.Add(
                new GridColumnViewModel(
                    "RequirementName",
                    typeof (string).FullName,
                    LocalizationManager.Instance.LocalizeString("SpecificationPane_GridColumnHeader_RequirementName"),
                    true,
                    true
                    )
                );
            _gridColumns.Add(
                new GridColumnViewModel(
                    "RequirementStereoTypeName",
                    typeof (string).FullName,
                    LocalizationManager.Instance.LocalizeString("SpecificationPane_GridColumnHeader_RequirementStereotype"),
                    true,
                    true
                    )
                );
            // The state icon column has an empty header and carries raw bytes rather than text, so
            // it has no localization key.
            _gridColumns.Add(
                new GridColumnViewModel(
                    "CurrentStateIcon",
                    typeof (byte[]).FullName,
                    string.Empty,
                    true,
                    true
                    )
                );
            // This is the only column whose fourth argument is false, which sets it apart from the
            // other four.
            _gridColumns.Add(
                new GridColumnViewModel(
                    "CurrentStateName",
                    typeof (string).FullName,
                    LocalizationManager.Instance.LocalizeString("SpecificationPane_GridColumnHeader_CurrentStateName"),
                    false,
                    true
                    )
                );
        }

        /// <summary>
        ///     Gets the children view models.
        /// </summary>
        /// <returns>The list of children view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            // Entries of the hierarchy collection are reported as children in addition to whatever
            // the base class already tracks.
            list.AddRange(_specHierarchies.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        ///     Adds a child view model to the instance.
        /// </summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">The property name of the property that defines the hierarchy relation.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only children registered under the property name "SpecHierarchies" land in the local
            // collection; any other name is handled by the base class.
            if (propertyName == "SpecHierarchies")
            {
                _specHierarchies.Add((SpecHierarchyViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent link is set for every child, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        ///     Copies the properties of the view data to the view model.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificationPaneViewData = (SpecificationPaneData) viewData;
            this.Name = specificationPaneViewData.Name;
            // Entries arrive in the order of the view data and are reordered by Position straight
            // afterwards.
            _specHierarchies.CopyFromViewDataCollection(this, specificationPaneViewData.SpecHierarchies);
            // Sorting ascends by Position; entries with equal positions have no guaranteed
            // relative order.
            _specHierarchies.Sort((x, y) => x.Position.CompareTo(y.Position));
            // Both notifications are raised even though the collection instances stay the same, so
            // bindings that read the whole list refresh after the bulk copy and sort.
            FirePropertyChanged("SpecHierarchies");
            FirePropertyChanged("SubElements");
        }

        /// <summary>
        ///     Gets the entity IDs observed by this view model.
        /// </summary>
        /// <returns>The entity IDs observed by this view model.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A pane without an entity ID observes nothing, so it receives no change
            // notifications.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        #region Name

        /// <summary>
        ///     The value of Name.
        /// </summary>
        private string _name;

        /// <summary>
        ///     Gets or sets the value of Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            // The setter is internal, so views can display the name but cannot change it.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        #endregion
    }
}
