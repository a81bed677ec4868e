/*
 * View model for the logged-in user's name and stereotype hierarchy text, mirroring
 * LoggedInUserViewData. Each setter ignores an unchanged value, otherwise stores it, re-runs
 * Validate for both fields and then raises the change event, so listeners see validation already
 * updated. CopyFromViewData routes data through those setters, CopyToViewData writes the fields
 * back, and only the view model's own EntityId is reported for observation.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(LoggedInUserViewData))]
    public class LoggedInUserViewModel
        : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeHierarchy;

        public LoggedInUserViewModel()
        { }

        public string Name
        {
            get { return _name; }

            set
            {
                // Ordinal, case-sensitive comparison; setting the same text again does nothing.
                if ( _name != value)
                {
                    string oldValue = _name;

                    _name = value;

                    Validate();

                    FirePropertyChanged( "Name");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }

            set
            {
                if ( _stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;

                    _stereoTypeHierarchy = value;

                    // Runs the checks for both fields before the notification below, so a bound
                    // view reads current errors when it refreshes.
                    Validate();

                    FirePropertyChanged( "StereoTypeHierarchy");
                }
            }
        }

        //--------------------------------------------------------------------
        protected override void Validate()
        {
            // Called from every setter; the Name check runs before the StereoTypeHierarchy check.
            ValidateName();
            ValidateStereoTypeHierarchy();
        }

        //--------------------------------------------------------------------

        
        private void ValidateName()
        {
            string validationError = null;


            SetValidationError( "Name", validationError);
        }



        //--------------------------------------------------------------------


        //--------------------------------------------------------------------

        
        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;


            SetValidationError( "StereoTypeHierarchy", validationError);
        }


        //--------------------------------------------------------------------
        // Copy data
        //--------------------------------------------------------------------
        protected override void CopyFromViewData( ViewData viewData)
        {
            LoggedInUserViewData data
                = ( LoggedInUserViewData) viewData;

            
            // Name is loaded first, so its validation and event happen before StereoTypeHierarchy
            // is updated.
            Name = data.Name;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        //--------------------------------------------------------------------
        protected override void CopyToViewData( ViewData viewData)
        {
            LoggedInUserViewData data
                = ( LoggedInUserViewData) viewData;

            
            // Values are written back exactly as held, including null.
            data.Name = Name;
            data.StereoTypeHierarchy = StereoTypeHierarchy;
        }
        //--------------------------------------------------------------------
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Nothing is yielded until an EntityId is assigned.
            if( EntityId != null)
            {
                yield return EntityId;
            }

        }
    }
}
