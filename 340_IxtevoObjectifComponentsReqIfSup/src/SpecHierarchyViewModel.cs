using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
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
    ///     View model to display and edit the data of a specification.
    /// </summary>
    [ViewModel(typeof(SpecHierarchyViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class SpecHierarchyViewModel : ViewModel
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
        /// The current state is resolved in the context of the linked requirement rather than this
        /// hierarchy entry, and this is null while no requirement is linked.
        /// </summary>
        public EntityId CurrentStateContextEntityId
        {
            get { return RequirementId; }
        }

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

        #region Description

        /// <summary>
        ///     The value of Description.
        /// </summary>
        private string _description;

        /// <summary>
        ///     Gets or sets the value of Description.
        /// </summary>
        public string Description
        {
            get { return _description; }
            internal set
            {
                if (_description != value)
                {
                    _description = value;
                    this.FirePropertyChanged("Description");
                }
            }
        }

        #endregion
        #region RequirementName

        /// <summary>
        ///     The value of RequirementName.
        /// </summary>
        private string _requirementName;

        /// <summary>
        ///     Gets or sets the value of RequirementName.
        /// </summary>
        public string RequirementName
        {
            get { return _requirementName; }
            internal set
            {
                if (_requirementName != value)
                {
                    _requirementName = value;
                    this.FirePropertyChanged("RequirementName");
                }
            }
        }

        #endregion

        /// <summary>
        /// Deviance commands act on the linked requirement; without one, no context IDs are
        /// yielded.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (this.RequirementId != null)
            {
                yield return this.RequirementId;
            }
        }

        #region RequirementId

        /// <summary>
        ///     The value of RequirementId.
        /// </summary>
        private EntityId _requirementId;

        /// <summary>
        ///     Gets or sets the value of RequirementId.
        /// </summary>
        public EntityId RequirementId
        {
            get { return _requirementId; }
            internal set
            {
                // The old value is kept because the field is overwritten before the comparison.
                var oldValue = _requirementId;
                _requirementId = value;

                // IDs are compared ignoring their version, so a version-only change stores the new
                // ID silently. Going from a value back to null is handed to EqualsIgnoreVersion
                // with a null argument.
                if ((oldValue == null && _requirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
                {
                    this.FirePropertyChanged("RequirementId");
                }
            }
        }

        #endregion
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
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        #endregion
        /// <summary>
        ///     The collection of requirement/specification hierarchies that are linked from the specification.
        /// </summary>
        public ReadOnlyObservableCollection<SpecHierarchyViewModel> SpecHierarchies { get; private set; }

        /// <summary>
        ///     The columns of the grid of sub specification hierarchies.
        /// </summary>
        public ReadOnlyObservableCollection<GridColumnViewModel> GridColumns
        {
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
        ///     Initializes a new instance of the <see cref="SpecHierarchyViewModel" /> class.
        /// </summary>
        public SpecHierarchyViewModel()
        {
            // This wrapper must be created before InitSubElements, which builds the composite list
            // over SpecHierarchies.
            this.SpecHierarchies = new ReadOnlyObservableCollection<SpecHierarchyViewModel>(_specHierarchies);
            this.InitSubElements();
            this.InitGridColumns();
        }

        /// <summary>
        /// Initializes the grid columns.
        /// </summary>
        private void InitGridColumns()
        {
            // Each column name must match a property of this class for the grid to bind it; the
            // header keys are shared with the specification pane.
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
            _gridColumns.Add(
                new GridColumnViewModel(
                    "CurrentStateIcon",
                    typeof (byte[]).FullName,
                    string.Empty,
                    true,
                    true
                    )
                );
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
            if (propertyName == "SpecHierarchies")
            {
                _specHierarchies.Add((SpecHierarchyViewModel) childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        ///     Copies the properties of the view data to the view model.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Scalar fields are copied first, so Position is already set on each child before the
            // parent sorts its own list by it.
            var specHierarchyViewData = (SpecHierarchyViewData) viewData;
            this.Description = specHierarchyViewData.Description;
            this.Name = specHierarchyViewData.Name;
            this.RequirementName = specHierarchyViewData.RequirementName;
            this.RequirementStereoTypeName = specHierarchyViewData.RequirementStereoTypeName;
            this.RequirementId = specHierarchyViewData.RequirementId;
            this.CurrentStateIcon = specHierarchyViewData.CurrentStateIcon;
            this.CurrentStateName = specHierarchyViewData.CurrentStateName;
            this.StereoTypeHierarchy = specHierarchyViewData.StereoTypeHierarchy;
            // Sibling ordering depends on this value; the parent sorts by Position after copying
            // its children.
            this.Position = specHierarchyViewData.Position;
            this.ElementPositionId = specHierarchyViewData.ElementPositionId;
            _specHierarchies.CopyFromViewDataCollection(this, specHierarchyViewData.SpecHierarchies);
            // The ascending sort by Position keeps nested levels in the same order as the top
            // level of the pane.
            _specHierarchies.Sort((x, y) => x.Position.CompareTo(y.Position));
            FirePropertyChanged("SpecHierarchies");
        }
        #region RequirementStereoTypeName

        /// <summary>
        ///     The value of RequirementStereoTypeName.
        /// </summary>
        private string _requirementStereoTypeName;

        /// <summary>
        ///     Gets or sets the value of RequirementStereoTypeName.
        /// </summary>
        public string RequirementStereoTypeName
        {
            get { return _requirementStereoTypeName; }
            internal set
            {
                if (_requirementStereoTypeName != value)
                {
                    _requirementStereoTypeName = value;
                    FirePropertyChanged("RequirementStereoTypeName");
                }
            }
        }

        #endregion;

        /// <summary>
        ///     Gets the entity IDs observed by this view model.
        /// </summary>
        /// <returns>The entity IDs observed by this view model.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            // The requirement and the position element are observed as well, so changes to the
            // linked requirement or its position reach this entry.
            if (this.RequirementId != null)
            {
                yield return this.RequirementId;
            }
            if (this.ElementPositionId != null)
            {
                yield return this.ElementPositionId;
            }
        }
        #region CurrentStateIcon

        /// <summary>
        ///     The value of CurrentStateIcon.
        /// </summary>
        private byte[] _currentStateIcon;

        /// <summary>
        ///     Gets or sets the value of CurrentStateIcon.
        /// </summary>
        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            internal set
            {
                // Arrays are compared by reference, so an icon with identical bytes in a new array
                // still raises a change notification.
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;
                    FirePropertyChanged("CurrentStateIcon");
                }
            }
        }

        #endregion;
        #region CurrentStateName

        /// <summary>
        ///     The value of CurrentStateName.
        /// </summary>
        private string _currentStateName;

        /// <summary>
        ///     Gets or sets the value of CurrentStateName.
        /// </summary>
        public string CurrentStateName
        {
            get { return _currentStateName; }
            internal set
            {
                if (_currentStateName != value)
                {
                    _currentStateName = value;
                    FirePropertyChanged("CurrentStateName");
                }
            }
        }

        #endregion;
        #region StereoTypeHierarchy

        /// <summary>
        ///     The value of StereoTypeHierarchy.
        /// </summary>
        private string _stereoTypeHierarchy;

        /// <summary>
        ///     Gets or sets the value of StereoTypeHierarchy.
        /// </summary>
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

        #endregion;
        #region Position

        /// <summary>
        ///     The value of Position.
        /// </summary>
        private long _position;

        /// <summary>
        ///     Gets or sets the value of Position.
        /// </summary>
        public long Position
        {
            get { return _position; }
            internal set
            {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged("Position");
                }
            }
        }

        #endregion;
        #region ElementPositionId

        /// <summary>
        ///     The value of ElementPositionId.
        /// </summary>
        private EntityId _elementPositionId;

        /// <summary>
        ///     Gets or sets the value of ElementPositionId.
        /// </summary>
        public EntityId ElementPositionId
        {
            get { return _elementPositionId; }
            internal set
            {
                var oldValue = _elementPositionId;
                _elementPositionId = value;

                // Version-insensitive comparison, as for RequirementId; a change that only affects
                // the version is stored without notification.
                if ((oldValue == null && _elementPositionId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId)))
                {
                    this.FirePropertyChanged("ElementPositionId");
                }
            }
        }

        #endregion


        /// <summary>
        /// This is true only when a requirement is linked and its ID reports change-state access; a
        /// null ID gives false.
        /// </summary>
        public override bool HasChangeStateAccessKind => RequirementId?.HasChangeStateAccessKind() == true;
    }
}
