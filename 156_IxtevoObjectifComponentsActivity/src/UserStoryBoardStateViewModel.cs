/*
 * Read-only presentation model for one state on a user story board, filled from
 * UserStoryBoardStateViewData. CopyFromViewData copies the icon, note, state machine name and id,
 * the name, position and uuid through internal setters that notify bindings only on real changes.
 * There is no copy back to view data. IsPinned, IsAvailable and SortExpressions are set outside
 * that copy and survive later reloads. The observed ids tie the model to its own entity and its
 * state machine.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(UserStoryBoardStateViewData))]
    public class UserStoryBoardStateViewModel : ViewModel
    {
        /// <summary>
        /// Backing field for IsAvailable; it is public, so writing it directly skips the change
        /// notification.
        /// </summary>
        public bool isAvailable = false;
        
        private byte[] _icon;
        
        private string _note;
        
        private string _stateMachineName;
        
        private string _name;
        
        private EntityId _stateMachineId;
        
        private long _position;
        
        private bool _isPinned;
        
        private Guid _uuid;
        
        #region Attributes
        
        /// <summary>
        /// The byte array is compared by reference, so a reload that delivers a new array with the
        /// same bytes still raises a notification.
        /// </summary>
        public byte[] Icon
        {
            get { return _icon; }
            internal set
            {
                if (!ReferenceEquals(_icon, value))
                {
                    _icon = value;
                    FirePropertyChanged("Icon");
                }
            }
        }
        
        public string Note
        {
            get { return _note; }
            internal set
            {
                if (_note != value)
                {
                    _note = value;
                    FirePropertyChanged("Note");
                }
            }
        }
        
        public string StateMachineName
        {
            get { return _stateMachineName; }
            internal set
            {
                if (_stateMachineName != value)
                {
                    _stateMachineName = value;
                    FirePropertyChanged("StateMachineName");
                }
            }
        }
        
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
        
        #endregion

        #region Relations
        
        /// <summary>
        /// Notifies when the id goes from null to non-null or changes apart from its version; the
        /// value is stored in every case.
        /// </summary>
        public EntityId StateMachineId
        {
            get { return _stateMachineId; }
            internal set
            {
                EntityId oldValue = _stateMachineId;
                _stateMachineId = value;
                if ((oldValue == null && _stateMachineId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stateMachineId)))
                {
                    FirePropertyChanged("StateMachineId");
                }
            }
        }
        
        #endregion
        
        /// <summary>
        /// Fills every view-data property but leaves IsPinned and IsAvailable alone, so they keep
        /// their values across reloads.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            UserStoryBoardStateViewData userStoryBoardStateViewData = (UserStoryBoardStateViewData) viewData;
            Icon = userStoryBoardStateViewData.Icon;
            Note = userStoryBoardStateViewData.Note;
            StateMachineName = userStoryBoardStateViewData.StateMachineName;
            Name = userStoryBoardStateViewData.Name;
            StateMachineId = userStoryBoardStateViewData.StateMachineId;
            Position = userStoryBoardStateViewData.Position;
            Uuid = userStoryBoardStateViewData.Uuid;

            // Creates the dictionary only on the first load; later loads keep the same instance
            // and its entries.
            if (SortExpressions == null)
            {
                SortExpressions = new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// Yields the model's own id and then the state machine id, each only when it is not null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if(StateMachineId != null)
            {
                yield return StateMachineId;
            }
        }

        /// <summary>
        /// Sort position of the state, taken from the view data; a notification fires only when the
        /// number differs.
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

        public UserStoryBoardStateViewModel()
        {
        }

        /// <summary>
        /// Not in the view data; this is local UI state that only a direct set changes.
        /// </summary>
        public bool IsPinned
        {
            get { return _isPinned; }
            set
            {
                if (_isPinned != value)
                {
                    _isPinned = value;
                    FirePropertyChanged("IsPinned");
                }
            }
        }

        public Guid Uuid
        {
            get { return _uuid; }
            internal set
            {
                if (_uuid != value)
                {
                    _uuid = value;
                    FirePropertyChanged("Uuid");
                }
            }
        }
        /// <summary>
        /// The setter has no equality check and raises a notification on every assignment, even
        /// when the value is the same.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return isAvailable;
            }
            set
            {
                isAvailable = value;
                FirePropertyChanged("IsAvailable");
            }
        }
        public Dictionary<string, string> SortExpressions { get; set; }
    }
}
