/*
 * Represents a project group associated with a state group: a name, three Guid identifiers and a
 * flag telling whether it is the selected project group, mirroring
 * StateGroupAssociatedProjectGroupData. Each setter ignores an unchanged value, otherwise stores
 * it, runs Validate over all five properties and then raises its change event. CopyFromViewData
 * loads the fields through these setters in a fixed order, and CopyToViewData writes them back
 * unchanged. Only the view model's own EntityId is observed, not the Guids.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(StateGroupAssociatedProjectGroupData))]
    public class StateGroupAssociatedProjectGroupModel
        : ValidatingViewModel
    {
        private string _name;
        /// <summary>
        /// The Guid fields start as Guid.Empty until data is loaded; as value types they are copied
        /// on assignment.
        /// </summary>
        private Guid _uuid;
        private Guid _cuid;
        private bool _isSelectedProjectGroup;
        private Guid _ouid;

        public StateGroupAssociatedProjectGroupModel()
        { }

        public string Name
        {
            get { return _name; }

            set
            {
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
            // All five checks run on any single change, in the order name, Uuid, Cuid, selection
            // flag, Ouid.
            ValidateName();
            ValidateUuid();
            ValidateCuid();
            ValidateIsSelectedProjectGroup();
            ValidateOuid();
        }

        //--------------------------------------------------------------------

        
        private void ValidateName()
        {
            string validationError = null;


            SetValidationError( "Name", validationError);
        }



        //--------------------------------------------------------------------


        //--------------------------------------------------------------------
        // Copy data
        //--------------------------------------------------------------------
        protected override void CopyFromViewData( ViewData viewData)
        {
            StateGroupAssociatedProjectGroupData data
                = ( StateGroupAssociatedProjectGroupData) viewData;

            
            // Order matters for notifications: listeners reacting to Name still see the Guids and
            // the flag holding their earlier values.
            Name = data.Name;
            Uuid = data.Uuid;
            Cuid = data.Cuid;
            IsSelectedProjectGroup = data.IsSelectedProjectGroup;
            Ouid = data.Ouid;
        }

        //--------------------------------------------------------------------
        protected override void CopyToViewData( ViewData viewData)
        {
            StateGroupAssociatedProjectGroupData data
                = ( StateGroupAssociatedProjectGroupData) viewData;

            
            // Fields are written back unchanged, including Guid.Empty for Guids never set.
            data.Name = Name;
            data.Uuid = Uuid;
            data.Cuid = Cuid;
            data.IsSelectedProjectGroup = IsSelectedProjectGroup;
            data.Ouid = Ouid;
        }
        //--------------------------------------------------------------------
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this view model's id when set; the Guid fields are not turned into observed
            // ids.
            if( EntityId != null)
            {
                yield return EntityId;
            }

        }

        //--------------------------------------------------------------------

        public Guid Uuid
        {
            get { return _uuid; }

            set
            {
                // Guid equality compares by value, so assigning an equal Guid from new data does
                // nothing.
                if ( _uuid != value)
                {
                    Guid oldValue = _uuid;

                    _uuid = value;

                    Validate();

                    FirePropertyChanged( "Uuid");
                }
            }
        }

        private void ValidateOuid()
        {
            string validationError = null;


            SetValidationError( "Ouid", validationError);
        }

        public Guid Cuid
        {
            get { return _cuid; }

            set
            {
                if ( _cuid != value)
                {
                    Guid oldValue = _cuid;

                    _cuid = value;

                    Validate();

                    FirePropertyChanged( "Cuid");
                }
            }
        }

        private void ValidateCuid()
        {
            string validationError = null;


            SetValidationError( "Cuid", validationError);
        }

        
        private void ValidateUuid()
        {
            string validationError = null;


            SetValidationError( "Uuid", validationError);
        }



        //--------------------------------------------------------------------


        //--------------------------------------------------------------------

        public bool IsSelectedProjectGroup
        {
            get { return _isSelectedProjectGroup; }

            set
            {
                // Setting the same bool again returns without validating or notifying.
                if ( _isSelectedProjectGroup != value)
                {
                    bool oldValue = _isSelectedProjectGroup;

                    _isSelectedProjectGroup = value;

                    Validate();

                    FirePropertyChanged( "IsSelectedProjectGroup");
                }
            }
        }
        
        private void ValidateIsSelectedProjectGroup()
        {
            string validationError = null;


            SetValidationError( "IsSelectedProjectGroup", validationError);
        }

        //--------------------------------------------------------------------

        public Guid Ouid
        {
            get { return _ouid; }

            set
            {
                // Same pattern as Uuid and Cuid: value comparison, then Validate, then the event.
                if ( _ouid != value)
                {
                    Guid oldValue = _ouid;

                    _ouid = value;

                    Validate();

                    FirePropertyChanged( "Ouid");
                }
            }
        }
    }
}
