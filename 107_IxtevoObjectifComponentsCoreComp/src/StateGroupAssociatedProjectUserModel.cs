/*
 * Represents a project user associated with a state group, holding a display name and a login
 * string that mirror StateGroupAssociatedProjectUserData. Both setters ignore unchanged values,
 * otherwise store the value, run Validate for both fields and then raise the change event. Data is
 * copied in through the setters, Name first, and copied out unchanged. Only the view model's own
 * EntityId is observed.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(StateGroupAssociatedProjectUserData))]
    public class StateGroupAssociatedProjectUserModel
        : ValidatingViewModel
    {
        private string _name;
        private string _userLogIn;

        public StateGroupAssociatedProjectUserModel()
        { }

        public string Name
        {
            get { return _name; }

            set
            {
                // Ordinal comparison; a change only in letter case still counts as a change.
                if ( _name != value)
                {
                    string oldValue = _name;

                    _name = value;

                    Validate();

                    FirePropertyChanged( "Name");
                }
            }
        }

        //--------------------------------------------------------------------
        protected override void Validate()
        {
            // The two checks run on every change, Name before UserLogIn.
            ValidateName();
            ValidateUserLogIn();
        }

        //--------------------------------------------------------------------

        
        private void ValidateName()
        {
            string validationError = null;


            SetValidationError( "Name", validationError);
        }



        //--------------------------------------------------------------------


        //--------------------------------------------------------------------

        private void ValidateProjectUserId()
        {
            string validationError = null;


            SetValidationError( "ProjectUserId", validationError);
        }


        //--------------------------------------------------------------------
        // Copy data
        //--------------------------------------------------------------------
        protected override void CopyFromViewData( ViewData viewData)
        {
            StateGroupAssociatedProjectUserData data
                = ( StateGroupAssociatedProjectUserData) viewData;

            
            Name = data.Name;
            // Goes through the setter after Name, so a listener reacting to the Name event still
            // sees the earlier login.
            UserLogIn = data.UserLogIn;
        }

        //--------------------------------------------------------------------
        protected override void CopyToViewData( ViewData viewData)
        {
            StateGroupAssociatedProjectUserData data
                = ( StateGroupAssociatedProjectUserData) viewData;

            
            data.Name = Name;
            data.UserLogIn = UserLogIn;
        }
        //--------------------------------------------------------------------
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing until an EntityId has been assigned.
            if( EntityId != null)
            {
                yield return EntityId;
            }

        }

        //--------------------------------------------------------------------

        public string UserLogIn
        {
            get { return _userLogIn; }

            set
            {
                // Same pattern as Name: equal values return early, otherwise store, validate,
                // notify.
                if ( _userLogIn != value)
                {
                    string oldValue = _userLogIn;

                    _userLogIn = value;

                    Validate();

                    FirePropertyChanged( "UserLogIn");
                }
            }
        }
        
        private void ValidateUserLogIn()
        {
            string validationError = null;


            SetValidationError( "UserLogIn", validationError);
        }
    }
}
