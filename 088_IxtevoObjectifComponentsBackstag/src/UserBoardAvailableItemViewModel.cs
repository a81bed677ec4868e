/*
 * Holds one entry of items that can be placed on a user board, filled from
 * UserBoardAvailableItemViewData through CopyFromViewData. Each property has an internal setter
 * that stores the value and raises a change notification only when the value differs from the old
 * one, so reloading identical data stays quiet. Besides its own EntityId, the model reports the id
 * of its current state for observation.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(UserBoardAvailableItemViewData))]
    public class UserBoardAvailableItemViewModel : ViewModel
    {
        private string _name;
        private UserBoardTileContentKind _contentKind;
        private bool _isUserBoardTile;
        private bool _isDeleted;
        private string _elementOwnerPath;
        private byte[] _currentStateIcon;
        private string _currentStateName;
        private EntityId _currentStateId;
        private bool _isArchivedProject;
        private long _tileOrProjectCustomColor;

        public UserBoardAvailableItemViewModel()
        {
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                // Strings compare by value here, so the same text in a new string instance raises
                // no notification.
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Copies every field through its setter, so each field gets its own change check and only
        /// fields that really changed raise notifications. CurrentStateId is assigned like the
        /// others, but it decides for itself whether to notify.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (UserBoardAvailableItemViewData)viewData;

            Name = typedViewData.Name;
            IsUserBoardTile = typedViewData.IsUserBoardTile;
            ContentKind = typedViewData.ContentKind;
            IsDeleted = typedViewData.IsDeleted;
            ElementOwnerPath = typedViewData.ElementOwnerPath;
            CurrentStateIcon = typedViewData.CurrentStateIcon;
            CurrentStateName = typedViewData.CurrentStateName;
            CurrentStateId = typedViewData.CurrentStateId;
            IsArchivedProject = typedViewData.IsArchivedProject;
            TileOrProjectCustomColor = typedViewData.TileOrProjectCustomColor;
        }

        /// <summary>
        /// Yields zero, one or two ids: EntityId when it is set, then CurrentStateId when it is
        /// set. For example, an item with no current state yields only its own id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (CurrentStateId != null)
            {
                yield return CurrentStateId;
            }
        }

        public UserBoardTileContentKind ContentKind
        {
            get { return _contentKind; }
            internal set
            {

                if (_contentKind != value)
                {
                    _contentKind = value;

                    FirePropertyChanged(nameof(ContentKind));
                }
            }
        }

        public bool IsUserBoardTile
        {
            get { return _isUserBoardTile; }
            internal set
            {

                if (_isUserBoardTile != value)
                {
                    _isUserBoardTile = value;

                    FirePropertyChanged(nameof(IsUserBoardTile));
                }
            }
        }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            internal set
            {

                if (_isDeleted != value)
                {
                    _isDeleted = value;

                    FirePropertyChanged(nameof(IsDeleted));
                }
            }
        }

        public string ElementOwnerPath
        {
            get { return _elementOwnerPath; }
            internal set
            {

                if (_elementOwnerPath != value)
                {
                    _elementOwnerPath = value;

                    FirePropertyChanged(nameof(ElementOwnerPath));
                }
            }
        }

        public byte[] CurrentStateIcon
        {
            get { return _currentStateIcon; }
            internal set
            {

                // Arrays compare by reference, so a new array holding the same bytes still counts
                // as a change and raises a notification.
                if (_currentStateIcon != value)
                {
                    _currentStateIcon = value;

                    FirePropertyChanged(nameof(CurrentStateIcon));
                }
            }
        }

        public string CurrentStateName
        {
            get { return _currentStateName; }
            internal set
            {

                if (_currentStateName != value)
                {
                    _currentStateName = value;

                    FirePropertyChanged(nameof(CurrentStateName));
                }
            }
        }

        public EntityId CurrentStateId
        {
            get { return _currentStateId; }
            internal set
            {
                // The field is always overwritten, even when no notification follows, so the
                // stored id carries the newest version.
                var oldValue = _currentStateId;
                _currentStateId = value;

                // Notifies when the id goes from null to a value, or when the old id differs from
                // the new one ignoring version. Null to null stays quiet, and an id that differs
                // only in version updates the field without notifying.
                if ((oldValue == null && _currentStateId != null)
                  || (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentStateId)))
                {
                    FirePropertyChanged(nameof(CurrentStateId));
                }
            }
        }

        public bool IsArchivedProject
        {
            get { return _isArchivedProject; }
            internal set
            {

                if (_isArchivedProject != value)
                {
                    _isArchivedProject = value;

                    FirePropertyChanged(nameof(IsArchivedProject));
                }
            }
        }

        /// <summary>
        /// Passed through unchanged from the view data as a long and announced only when the number
        /// changes.
        /// </summary>
        public long TileOrProjectCustomColor
        {
            get { return _tileOrProjectCustomColor; }
            internal set
            {
                if (_tileOrProjectCustomColor != value)
                {
                    _tileOrProjectCustomColor = value;

                    FirePropertyChanged(nameof(TileOrProjectCustomColor));
                }
            }
        }
    }
}
