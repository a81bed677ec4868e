/*
 * Models the dialog that edits a user board tile: its name, custom color and target element. It
 * also holds two child collections, the view types that can be chosen and the content the tile
 * already shows. CopyFromViewData loads the scalar values and both collections, then ticks every
 * available view type whose uuid matches an existing content entry. CopyToViewData sends back the
 * scalars and the available view types with their IsChecked flags; the existing content list is
 * not written back. Each scalar setter runs the whole Validate pass before notifying.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(UserBoardTileDialogData))]
    public class UserBoardTileDialogModel : ValidatingViewModel
    {
        string _name = null;
        /// <summary>
        /// These private mutable collections back the read-only wrappers created in the
        /// constructor. Changes go through CreateItemInAvailableViewTypes,
        /// RemoveItemFromAvailableViewTypes and AddChild.
        /// </summary>
        readonly ViewModelCollection<UserBoardViewTypeViewModel> _availableViewTypes = new ViewModelCollection<UserBoardViewTypeViewModel>();
        readonly ViewModelCollection<UserBoardTileContentInfoViewModel> _existingUserBoardTileContentInfo = new ViewModelCollection<UserBoardTileContentInfoViewModel>();
        /// <summary>
        /// 0 means no custom color; IsCustomColorSet depends on this.
        /// </summary>
        long _customColor = 0;
        string _elementName = null;
        EntityId _elementId = null;

        public UserBoardTileDialogModel()
        {
            // Read-only wrappers let bindings observe the lists while callers outside the class
            // cannot add or remove items directly.
            AvailableViewTypes = new ReadOnlyObservableCollection<UserBoardViewTypeViewModel>(_availableViewTypes);
            ExistingUserBoardTileContentInfo = new ReadOnlyObservableCollection<UserBoardTileContentInfoViewModel>(_existingUserBoardTileContentInfo);
            // Only the existing-content collection is passed to ObserveChildren, not the available
            // view types.
            ObserveChildren(_existingUserBoardTileContentInfo);
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // Validation runs before the notification, so listeners see validation errors
                    // that already match the new value.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Runs one check per property, seven in all, for every change to any validated property.
        /// Each check currently reports a null error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateAvailableViewTypes();
            ValidateExistingUserBoardTileContentInfo();
            ValidateCustomColor();
            ValidateIsCustomColorSet();
            ValidateElementName();
            ValidateElementId();
        }

        void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        /// <summary>
        /// The collections are loaded after the scalars, and the synchronization must run last
        /// because it reads both collections.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (UserBoardTileDialogData)viewData;
            Name = data.Name;
            CustomColor = data.CustomColor;
            ElementName = data.ElementName;
            ElementId = data.ElementId;
            _availableViewTypes.CopyFromViewDataCollection(this, data.AvailableViewTypes);
            _existingUserBoardTileContentInfo.CopyFromViewDataCollection(this, data.ExistingUserBoardTileContentInfo);
            SynchronizeAvailableViewTypesWithExistingTileContent();
         }

        /// <summary>
        /// For each existing content entry, this finds the first available view type whose Guid
        /// string equals the entry's ViewTypeUuid and sets IsChecked to true. Guid.ToString() gives
        /// the lowercase hyphenated form, and == compares strings case-sensitively. So "3f2a…"
        /// matches, but an uppercase or braced string does not. Types that have no match are left
        /// as loaded, because this method never unticks anything.
        /// </summary>
        void SynchronizeAvailableViewTypesWithExistingTileContent()
        {
            foreach (var existingTileContent in ExistingUserBoardTileContentInfo)
            {
                UserBoardViewTypeViewModel availableViewType = AvailableViewTypes.FirstOrDefault(cur => (cur.ViewUuid.ToString() == existingTileContent.ViewTypeUuid));
                if (availableViewType != null)
                    availableViewType.IsChecked = true;
            }
        }

        /// <summary>
        /// Only AvailableViewTypes is written back among the collections, so the IsChecked choices
        /// reach the data, while ExistingUserBoardTileContentInfo does not.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (UserBoardTileDialogData)viewData;
            data.Name = Name;
            data.CustomColor = CustomColor;
            data.ElementName = ElementName;
            data.ElementId = ElementId;
            data.AvailableViewTypes = _availableViewTypes.GetViewDataCollection<UserBoardViewTypeViewData>();
        }

        /// <summary>
        /// Observes this model's own entity and, when set, the element the tile points at, so
        /// changes to either can reach this dialog.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
                yield return this.EntityId;

            if (ElementId != null)
                yield return ElementId;
        }

        #region AvailableViewTypes
        public ReadOnlyObservableCollection<UserBoardViewTypeViewModel> AvailableViewTypes { get; private set; }

        /// <summary>
        /// With localInitialization, the item is created directly under this model's EntityId.
        /// Otherwise ViewModelService initializes it. In both cases it is then added to the backing
        /// list under this parent.
        /// </summary>
        public UserBoardViewTypeViewModel CreateItemInAvailableViewTypes(bool localInitialization)
        {
            UserBoardViewTypeViewModel item;
            if (localInitialization)
            {
                item = new UserBoardViewTypeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<UserBoardViewTypeViewModel>(this);
            }
            _availableViewTypes.Add(this, item);

            return item;
        }

        public void RemoveItemFromAvailableViewTypes(UserBoardViewTypeViewModel item)
        {
            _availableViewTypes.Remove(item);
        }

        #endregion
        #region ExistingUserBoardTileContentInfo
        /// <summary>
        /// Children are the available view types followed by the existing content entries, after
        /// the base children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_availableViewTypes);
            children.AddRange(_existingUserBoardTileContentInfo);

            return children;
        }

        /// <summary>
        /// Routes a child into the matching backing list by property name, or else to the base. The
        /// child is then attached to this parent in every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "AvailableViewTypes")
            {
                _availableViewTypes.Add((UserBoardViewTypeViewModel)childViewModel);
            }
            else if (propertyName == "ExistingUserBoardTileContentInfo")
            {
                _existingUserBoardTileContentInfo.Add((UserBoardTileContentInfoViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        public ReadOnlyObservableCollection<UserBoardTileContentInfoViewModel> ExistingUserBoardTileContentInfo { get; private set; }

        void ValidateAvailableViewTypes()
        {
            string validationError = null;
            SetValidationError("AvailableViewTypes", validationError);
        }

        void ValidateExistingUserBoardTileContentInfo()
        {
            string validationError = null;
            SetValidationError("ExistingUserBoardTileContentInfo", validationError);
        }
        #endregion
        #region CustomColor
        public long CustomColor
        {
            get { return _customColor; }
            set
            {
                if (_customColor != value)
                {
                    long oldValue = _customColor;
                    _customColor = value;
                    Validate();
                    FirePropertyChanged("CustomColor");
                }
            }
        }

        void ValidateCustomColor()
        {
            string validationError = null;
            SetValidationError("CustomColor", validationError);
        }
        #endregion
        #region IsCustomColorSet
        /// <summary>
        /// The value is derived from CustomColor: 0 gives false and any other value, for example
        /// 0xFF0000, gives true. The private setter stores nothing.
        /// </summary>
        public bool IsCustomColorSet
        {
            get { return CustomColor != 0; }
            private set
            {
            }
        }
        #endregion
        #region ElementName
        public string ElementName
        {
            get { return _elementName; }
            set
            {
                if (_elementName != value)
                {
                    string oldValue = _elementName;
                    _elementName = value;
                    Validate();
                    FirePropertyChanged("ElementName");
                }
            }
        }
        #endregion
        #region ElementId
        public EntityId ElementId
        {
            get { return _elementId; }
            // Unlike the other setters, this one always stores the value and validates, even when
            // the value is unchanged. It notifies when the id goes from null to non-null, or when
            // the old id is not equal to the new one with versions ignored. Null to null, or a
            // change in version only, raises nothing.
            set
            {
                EntityId oldValue = _elementId;
                _elementId = value;
                Validate();
                if ((oldValue == null && _elementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
                    FirePropertyChanged("ElementId");
            }
        }

        void ValidateIsCustomColorSet()
        {
            string validationError = null;
            SetValidationError("IsCustomColorSet", validationError);
        }

        void ValidateElementName()
        {
            string validationError = null;
            SetValidationError("ElementName", validationError);
        }

        void ValidateElementId()
        {
            string validationError = null;
            SetValidationError("ElementId", validationError);
        }
        #endregion
    }
}
