/*
 * View model for an entity's name and key, kept in step with EntityNameViewData. Both setters skip
 * unchanged strings, otherwise run Validate over both properties and raise a change notification.
 * The copy methods pass each field through the setters or straight into the data object, and only
 * the view model's own EntityId is observed.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(EntityNameViewData))]
    public class EntityNameViewModel
        : ValidatingViewModel
    {
        private string _name;
        private string _key;

        public EntityNameViewModel()
        { }

        public string Name
        {
            get { return _name; }

            set
            {
                // Ordinal string comparison: a value differing only in letter case counts as a
                // change, while null to null does not.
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
            // Both checks run whichever property changed, Name first.
            ValidateName();
            ValidateKey();
        }

        //--------------------------------------------------------------------

        
        private void ValidateName()
        {
            string validationError = null;


            SetValidationError( "Name", validationError);
        }


        //--------------------------------------------------------------------
        // Copy data
        //--------------------------------------------------------------------
        protected override void CopyFromViewData( ViewData viewData)
        {
            EntityNameViewData data
                = ( EntityNameViewData) viewData;

            
            // Assigning through the setters means loading validates and notifies once per changed
            // field, with Name handled before Key.
            Name = data.Name;
            Key = data.Key;
        }

        //--------------------------------------------------------------------
        protected override void CopyToViewData( ViewData viewData)
        {
            EntityNameViewData data
                = ( EntityNameViewData) viewData;

            
            // Copies the current values out as they are, without consulting validation state.
            data.Name = Name;
            data.Key = Key;
        }
        //--------------------------------------------------------------------
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most one id, and nothing while this view model has no EntityId.
            if( EntityId != null)
            {
                yield return EntityId;
            }

        }

        //--------------------------------------------------------------------

        public string Key
        {
            get { return _key; }

            set
            {
                if ( _key != value)
                {
                    string oldValue = _key;

                    _key = value;

                    // Same pattern as Name: equal values return early, otherwise store, validate,
                    // then notify.
                    Validate();

                    FirePropertyChanged( "Key");
                }
            }
        }
        
        private void ValidateKey()
        {
            string validationError = null;


            SetValidationError( "Key", validationError);
        }
    }
}
