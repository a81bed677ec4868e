/*
 * Holds the state shown for an accepted activity port: the name, entity id and icon of a state
 * element. It is filled either from its view data through CopyFromViewData or directly through
 * Init, and both go through the same property setters so change notifications fire. StateElementId
 * and Icon revalidate on every assignment. Only StateElementId is written back in CopyToViewData.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    [ViewModel(typeof(AcceptedActivityPortStateViewData))]
    public class AcceptedActivityPortStateViewModel : ValidatingViewModel
    {
        #region StateElementName

        private string _stateElementName;

        /// <summary>
        /// The setter is internal, so outside the assembly the name can only arrive through view
        /// data or Init. Unlike the other two setters, it does not call Validate.
        /// </summary>
        public string StateElementName
        {
            get { return _stateElementName; }
            internal set
            {
                if (_stateElementName != value)
                {
                    _stateElementName = value;
                    FirePropertyChanged("StateElementName");
                }
            }
        }

        private void ValidateStateElementName()
        {
            string error = null;
            
            SetValidationError("StateElementName", error);
        }

        #endregion StateElementName

        #region StateElementId

        private EntityId _stateElementId;

        public EntityId StateElementId
        {
            get { return _stateElementId; }
            // Validate runs on every assignment, even when the id is unchanged. The change event
            // compares ids with EqualsIgnoreVersion, so an id that differs only in version fires
            // nothing. Going from null to null also fires nothing.
            set
            {
                var oldValue = _stateElementId;
                _stateElementId = value;
                Validate();

                if (((oldValue == null) && (_stateElementId != null)) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stateElementId)))
                {
                    FirePropertyChanged("StateElementId");
                }
            }
        }

        private void ValidateStateElementId()
        {
            string error = null;
            
            SetValidationError("StateElementId", error);
        }

        #endregion StateElementId

        #region Icon

        private byte[] _icon;

        public byte[] Icon
        {
            get
            {
                return _icon;
            }
            set
            {
                // This is a reference comparison. A new array holding the same bytes still counts
                // as a change and fires the event.
                if (_icon != value)
                {
                    byte[] oldValue = _icon;
                    _icon = value;
                    Validate();
                    FirePropertyChanged("Icon");
                }
            }
        }

        private void ValidateIcon()
        {
            string error = null;
            
            SetValidationError("Icon", error);
        }

        #endregion Icon

        protected override void Validate()
        {
            ValidateStateElementName();
            ValidateStateElementId();
            ValidateIcon();
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            AcceptedActivityPortStateViewData aViewData = (AcceptedActivityPortStateViewData)viewData;

            StateElementName = aViewData.StateElementName;
            StateElementId = aViewData.StateElementId;
            Icon = aViewData.Icon;
        }

        /// <summary>
        /// The name and icon are read from the view data but never written back. Only the id goes
        /// back to it.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            AcceptedActivityPortStateViewData aViewData = (AcceptedActivityPortStateViewData)viewData;
            aViewData.StateElementId = StateElementId;
        }

        /// <summary>
        /// Yields between zero and two ids, skipping whichever is null, so a change to either
        /// entity can reach this model.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StateElementId != null)
            {
                yield return StateElementId;
            }
        }

        /// <summary>
        /// Assigns in the same order as CopyFromViewData and goes through the setters, so each
        /// changed value raises its event.
        /// </summary>
        internal void Init(string stateElementName, EntityId stateElementId, byte[] icon)
        {
            StateElementName = stateElementName;
            StateElementId = stateElementId;
            Icon = icon;
        }
    }
}
