/*
 * Represents one element tile on a kanban board. It holds the name, the stereotype, the current
 * state with its icon and position, the access kind, two tile property values with their unit
 * types, and a child collection of project user view models. CopyFromViewData fills all of these
 * from the element view data, rebuilds the user collection, then derives DominantColor from the
 * state icon. CopyToViewData writes back only the user collection and the current state id.
 * Read-only properties summarise the users for display, and refreshes are routed to the parent
 * view model whenever one exists.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementKanbanBoardPaneElementViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ElementKanbanBoardPaneElementViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Cap used by DisplayedAssociatedProjectUsers and HasTooManyProjectUsersToDisplay. When
        /// the user count exceeds it, one fewer user is shown.
        /// </summary>
        private const int MaxNumberOfDisplayedElementUsers = 8;

        private string _name;
        public string Name 
        {
            get
            {
                return _name;
            }
            // This setter and the other internal ones up to CurrentStateId raise the event on
            // change but skip Validate. The public setters further down call Validate first.
            internal set
            {
                if (_name != value) 
                {
                    _name = value;

                    FirePropertyChanged("Name");
                }
            }
        }
        
        private string _stereoTypeName;
        public string StereoTypeName 
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value) 
                {
                    _stereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }
        
        private byte[] _currentStateIcon;
        public byte[] CurrentStateIcon 
        {
            get
            {
                return _currentStateIcon;
            }
            internal set
            {
                // Arrays compare by reference, so a new array with identical bytes still notifies,
                // while editing the existing array in place does not.
                if (_currentStateIcon != value) 
                {
                    _currentStateIcon = value;

                    FirePropertyChanged("CurrentStateIcon");
                }
            }
        }
        
        private long _currentStatePosition;
        public long CurrentStatePosition 
        {
            get
            {
                return _currentStatePosition;
            }
            internal set
            {
                if (_currentStatePosition != value) 
                {
                    _currentStatePosition = value;

                    FirePropertyChanged("CurrentStatePosition");
                }
            }
        }
        
        private string _currentStateName;
        public string CurrentStateName 
        {
            get
            {
                return _currentStateName;
            }
            internal set
            {
                if (_currentStateName != value) 
                {
                    _currentStateName = value;

                    FirePropertyChanged("CurrentStateName");
                }
            }
        }
        
        private EntityId _stereoTypeId;
        public EntityId StereoTypeId 
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                // Same rule as ProjectUserEntityId: notify on null to non-null or on a different
                // id ignoring version. A change of version only is stored silently.
                if ((oldStereoTypeId == null && _stereoTypeId != null) || 
                    (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }
        
        private EntityId _currentStateId;
        public EntityId CurrentStateId 
        {
            get
            {
                return _currentStateId;
            }
            internal set
            {
                var oldCurrentStateId = _currentStateId;
                _currentStateId = value;
                if ((oldCurrentStateId == null && _currentStateId != null) || 
                    (oldCurrentStateId != null && !oldCurrentStateId.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged("CurrentStateId");
                }
            }
        }
        
        private AccessKind _elementAccessKind;
        public AccessKind ElementAccessKind 
        {
            get
            {
                return _elementAccessKind;
            }
            set
            {
                if (_elementAccessKind != value) 
                {
                    var oldElement__ = _elementAccessKind;
                    _elementAccessKind = value;

                    // Validate runs all fifteen validators, so changing one public property
                    // revalidates the whole tile.
                    Validate();
                    FirePropertyChanged("ElementAccessKind");
                }
            }
        }
        
        private string _tileToolTipPropertyValue;
        public string TileToolTipPropertyValue 
        {
            get
            {
                return _tileToolTipPropertyValue;
            }
            set
            {
                if (_tileToolTipPropertyValue != value) 
                {
                    var oldElement__ = _tileToolTipPropertyValue;
                    _tileToolTipPropertyValue = value;

                    Validate();
                    FirePropertyChanged("TileToolTipPropertyValue");
                }
            }
        }

        private string _tileShortInfoPropertyValue;
        public string TileShortInfoPropertyValue
        {
            get
            {
                return _tileShortInfoPropertyValue;
            }
            set
            {
                if (_tileShortInfoPropertyValue != value)
                {
                    var oldElement__ = _tileShortInfoPropertyValue;
                    _tileShortInfoPropertyValue = value;

                    Validate();
                    FirePropertyChanged("TileShortInfoPropertyValue");
                }
            }
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldElement__ = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;

                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }
        
        /// <summary>
        /// Read-only wrapper over _elementUsers, created in the constructor. It reflects every add
        /// and remove made on the backing collection.
        /// </summary>
        public ReadOnlyObservableCollection<ElementKanbanBoardPaneElementProjectUserViewModel> ElementUsers { get; private set; }

        private readonly ViewModelCollection<ElementKanbanBoardPaneElementProjectUserViewModel> _elementUsers = new ViewModelCollection<ElementKanbanBoardPaneElementProjectUserViewModel>();
        /// <summary>
        /// With localInitialization the child is built here and initialised with this element's
        /// EntityId and this view model as parent. Otherwise ViewModelService creates it for this
        /// parent. Either way it is appended and returned.
        /// </summary>
        public ElementKanbanBoardPaneElementProjectUserViewModel CreateItemInElementUsers(bool localInitialization)
        {
            ElementKanbanBoardPaneElementProjectUserViewModel createdViewModel;
            if (localInitialization)
            {
                createdViewModel = new ElementKanbanBoardPaneElementProjectUserViewModel();
                createdViewModel.InitNew(EntityId, this);
            }
            else
            {
                createdViewModel = ViewModelService.InitViewModel<ElementKanbanBoardPaneElementProjectUserViewModel>(this);
            }
            // The two-argument Add receives this view model as well as the child, unlike the
            // one-argument Add used by AddChild.
            _elementUsers.Add(this, createdViewModel);
            return createdViewModel;
        }

        public void RemoveItemFromElementUsers(ElementKanbanBoardPaneElementProjectUserViewModel item)
        {
           _elementUsers.Remove(item);
        }

        /// <summary>
        /// ElementUsers must be wrapped here, because callers read it as soon as the object exists.
        /// </summary>
        public ElementKanbanBoardPaneElementViewModel()
        {
            ElementUsers = new ReadOnlyObservableCollection<ElementKanbanBoardPaneElementProjectUserViewModel>(_elementUsers);
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateCurrentStateIcon();
            ValidateCurrentStatePosition();
            ValidateCurrentStateName();
            ValidateStereoTypeId();
            ValidateCurrentStateId();
            ValidateElementAccessKind();
            ValidateTileToolTipPropertyValue();
            ValidateTileShortInfoPropertyValue();
            ValidateStereoTypeHierarchy();
            ValidateElementUsers();
            ValidateTileToolTipPropertyRelatedUnitType();
            ValidateTileShortInfoPropertyRelatedUnitType();
            ValidateDominantColor();
        }

        ///<summary>Validates the Name property.</summary>
        private void ValidateName()
		{
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
		}
        
        ///<summary>Validates the StereoTypeName property.</summary>
        private void ValidateStereoTypeName()
		{
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
		}
        
        ///<summary>Validates the CurrentStateIcon property.</summary>
        private void ValidateCurrentStateIcon()
		{
            string errorMessage = null;
            SetValidationError("CurrentStateIcon", errorMessage);
		}
        
        ///<summary>Validates the CurrentStatePosition property.</summary>
        private void ValidateCurrentStatePosition()
		{
            string errorMessage = null;
            SetValidationError("CurrentStatePosition", errorMessage);
		}
        
        ///<summary>Validates the CurrentStateName property.</summary>
        private void ValidateCurrentStateName()
		{
            string errorMessage = null;
            SetValidationError("CurrentStateName", errorMessage);
		}
        
        ///<summary>Validates the StereoTypeId property.</summary>
        private void ValidateStereoTypeId()
		{
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
		}
        
        ///<summary>Validates the CurrentStateId property.</summary>
        private void ValidateCurrentStateId()
		{
            string errorMessage = null;
            SetValidationError("CurrentStateId", errorMessage);
		}
        
        ///<summary>Validates the ElementAccessKind property.</summary>
        private void ValidateElementAccessKind()
		{
            string errorMessage = null;
            SetValidationError("ElementAccessKind", errorMessage);
		}
        
        ///<summary>Validates the TileToolTipPropertyValue property.</summary>
        private void ValidateTileToolTipPropertyValue()
		{
            string errorMessage = null;
            SetValidationError("TileToolTipPropertyValue", errorMessage);
		}

        ///<summary>Validates the TileShortInfoPropertyValue property.</summary>
        private void ValidateTileShortInfoPropertyValue()
        {
            string errorMessage = null;
            SetValidationError("TileShortInfoPropertyValue", errorMessage);
        }

        ///<summary>Validates the StereoTypeHierarchy property.</summary>
        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        ///<summary>Validates the ElementUsers property.</summary>
        private void ValidateElementUsers()
		{
            string errorMessage = null;
            SetValidationError("ElementUsers", errorMessage);
		}

        /// <summary>
        /// Appends the user view models to the base class's children, so they are returned along
        /// with them.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            System.Collections.Generic.List<ViewModel> children = base.GetChildren();
            children.AddRange(_elementUsers);
            return children;
        }

        /// <summary>
        /// Children named "ElementUsers" go into the user collection; the cast throws for any other
        /// type. All other names go to the base class, and the parent link is set last in both
        /// cases.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ElementUsers")
            {
                _elementUsers.Add((ElementKanbanBoardPaneElementProjectUserViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalars are assigned first through their setters, then the user collection is rebuilt
        /// from the view data's users.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (CoreViewDatas.ElementKanbanBoardPaneElementViewData) viewData;
            Name = castedViewData.Name;
            StereoTypeName = castedViewData.StereoTypeName;
            CurrentStateIcon = castedViewData.CurrentStateIcon;
            CurrentStatePosition = castedViewData.CurrentStatePosition;
            CurrentStateName = castedViewData.CurrentStateName;
            StereoTypeId = castedViewData.StereoTypeId;
            CurrentStateId = castedViewData.CurrentStateId;
            ElementAccessKind = castedViewData.ElementAccessKind;
            TileToolTipPropertyValue = castedViewData.TileToolTipPropertyValue;
            TileShortInfoPropertyValue = castedViewData.TileShortInfoPropertyValue;
            StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
            TileToolTipPropertyRelatedUnitType = castedViewData.TileToolTipPropertyRelatedUnitType;
            TileShortInfoPropertyRelatedUnitType = castedViewData.TileShortInfoPropertyRelatedUnitType;

            _elementUsers.CopyFromViewDataCollection<CoreViewDatas.ElementKanbanBoardPaneElementProjectUserViewData>(this, castedViewData.ElementUsers);
            // Must follow the CurrentStateIcon assignment, because the colour is computed from the
            // icon just stored.
            DominantColor = ImageService.GetDominantColorBitwise(CurrentStateIcon);
        }

        /// <summary>
        /// Only ElementUsers and CurrentStateId are written back. The other fields of the view data
        /// keep whatever they held before.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var castedViewData = (CoreViewDatas.ElementKanbanBoardPaneElementViewData) viewData;
            castedViewData.ElementUsers = _elementUsers.GetViewDataCollection<CoreViewDatas.ElementKanbanBoardPaneElementProjectUserViewData>();
            castedViewData.CurrentStateId = CurrentStateId;
            }

        /// <summary>
        /// Yields each non-null id among the element, its stereotype and its current state, so zero
        /// to three ids.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
               
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
               
            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }

        /// <summary>
        /// Returns list of associated project users which contains first 8 positions. If there is set for example 20 associated users with current user,
        /// this property will include only 8 users including current user. It has been done due to performance reasons.
        /// </summary>
        public ReadOnlyObservableCollection<ElementKanbanBoardPaneElementProjectUserViewModel> DisplayedAssociatedProjectUsers
        {
            get
            {
                // With 20 users the overflow flag is true and 7 are taken. With exactly 8 it is
                // false and all 8 are taken.
                int maxUsersCount = HasTooManyProjectUsersToDisplay ? MaxNumberOfDisplayedElementUsers - 1 : MaxNumberOfDisplayedElementUsers;
                // Users linked to the active user sort first (true before false), then by
                // TrimmedName. A new collection is built on every read, so the result is a
                // snapshot that later changes to ElementUsers do not update.
                return new ReadOnlyObservableCollection<ElementKanbanBoardPaneElementProjectUserViewModel> (new ObservableCollection<ElementKanbanBoardPaneElementProjectUserViewModel>(ElementUsers
                    .OrderByDescending(u => u.IsCurrentUserAssociated)
                    .ThenBy(u => u.TrimmedName)
                    .Take(maxUsersCount)));
            }
        }

        /// <summary>
        /// False whenever the element has no id. Otherwise the answer comes from the id itself.
        /// </summary>
        public override bool HasChangeStateAccessKind => EntityId != null && EntityId.HasChangeStateAccessKind();

        /// <summary>
        /// True only above the cap, so 9 users give true and 8 give false.
        /// </summary>
        public bool HasTooManyProjectUsersToDisplay => ElementUsers.Count > MaxNumberOfDisplayedElementUsers;
        /// <summary>
        /// Sorts the full names and joins them with ", ", so names "b" and "a" give "a, b". No
        /// users give an empty string.
        /// </summary>
        public string AssociatedProjectUsersFormatted => string.Join(", ", _elementUsers.Select(user => user.FullName).OrderBy(u => u));
        /// <summary>
        /// True if any user's id matches the active user's id ignoring version, whatever
        /// IsCurrentUser says.
        /// </summary>
        public bool IsCurrentUserAssociated => ElementUsers.Any(user => user.IsCurrentUserAssociated);

        /// <summary>
        /// Refreshes the parent when one exists, otherwise this tile, always at depth
        /// short.MaxValue.
        /// </summary>
        public override void Refresh(bool executeAsync)
        {
            ViewModelService.RefreshViewModel(ParentViewModel ?? this, depth: short.MaxValue, executeAsync);
        }

        public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out QueryRequest queryRequest,
            out ViewModel viewModelToBeRefreshed)
        {
            // A tile without a parent builds its own request with the depth and subtree flag it
            // was given.
            if (ParentViewModel == null)
            {
                return base.GetRefreshQueryRequest(depth, refreshLoadedCompleteSubTree, out queryRequest, out viewModelToBeRefreshed);
            }
            // With a parent, the given depth and flag are ignored and the parent's request is
            // built for its full loaded subtree.
            return ParentViewModel.GetRefreshQueryRequest(depth: short.MaxValue, refreshLoadedCompleteSubTree: true, out queryRequest, out viewModelToBeRefreshed);
        }

        private string _tileToolTipPropertyRelatedUnitType;
        public string TileToolTipPropertyRelatedUnitType
        {
            get
            {
                return _tileToolTipPropertyRelatedUnitType;
            }
            set
            {
                if (_tileToolTipPropertyRelatedUnitType != value)
                {
                    var oldElement__ = _tileToolTipPropertyRelatedUnitType;
                    _tileToolTipPropertyRelatedUnitType = value;

                    Validate();
                    FirePropertyChanged("TileToolTipPropertyRelatedUnitType");
                }
            }
        }

        private string _tileShortInfoPropertyRelatedUnitType;
        public string TileShortInfoPropertyRelatedUnitType
        {
            get
            {
                return _tileShortInfoPropertyRelatedUnitType;
            }
            set
            {
                if (_tileShortInfoPropertyRelatedUnitType != value)
                {
                    var oldElement__ = _tileShortInfoPropertyRelatedUnitType;
                    _tileShortInfoPropertyRelatedUnitType = value;

                    Validate();
                    FirePropertyChanged("TileShortInfoPropertyRelatedUnitType");
                }
            }
        }

        ///<summary>Validates the TileShortInfoPropertyRelatedUnitType property.</summary>
        private void ValidateTileShortInfoPropertyRelatedUnitType()
        {
            string errorMessage = null;
            SetValidationError("TileShortInfoPropertyRelatedUnitType", errorMessage);
        }

        ///<summary>Validates the TileToolTipPropertyRelatedUnitType property.</summary>
        private void ValidateTileToolTipPropertyRelatedUnitType()
        {
            string errorMessage = null;
            SetValidationError("TileToolTipPropertyRelatedUnitType", errorMessage);
        }

        private Color? _dominantColor;
        public Color DominantColor
        {
            // Reads White until a colour has been assigned.
            get { return _dominantColor ?? System.Drawing.Color.White; }
            set
            {
                Color? oldValue = this._dominantColor;
                // Compares the stored nullable with the new value, so the first assignment always
                // notifies, even of White.
                if (oldValue == value)
                {
                    return;
                }

                this._dominantColor = value;
                this.FirePropertyChanged("DominantColor");
            }
        }

        private void ValidateDominantColor()
        {
            string errorMessage = null;
            this.SetValidationError("DominantColor", errorMessage);
        }
    }
}
