/*
 * Holds the current state id of an element together with its state machine child view model, and
 * moves both to and from CurrentElementStateWithStateMachineViewData. Each property setter re-runs
 * Validate over both properties before raising its change notification, so validation has run
 * before listeners react. The state machine is a child in the view model hierarchy. It is created
 * or reused through ViewModelFactory when data is copied in, linked back via SetParentViewModel,
 * and listed by GetChildren so events can propagate through it.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(CurrentElementStateWithStateMachineViewData))]
    public class CurrentElementStateWithStateMachineViewModel
        : ValidatingViewModel
    {
        /// <summary>
        /// Compared version-insensitively in the setter, so a new id that differs only in version
        /// counts as unchanged for notification.
        /// </summary>
        private EntityId _currentStateId;

        public CurrentElementStateWithStateMachineViewModel()
        { }

        public EntityId CurrentStateId
        {
            get { return _currentStateId; }

            set
            {
                // The old value only decides whether a change notification is due; the field is
                // assigned and validated on every call regardless.
                EntityId oldValue = _currentStateId;

                _currentStateId = value;
                Validate();

                // Fires when the id goes from null to non-null, or when the old non-null id
                // differs from the new one ignoring version; null to null fires nothing. Example:
                // old id X at version 1, new X at version 2 gives no event.
                if (    (oldValue  == null && _currentStateId != null)
                     || (oldValue  != null && ! oldValue.EqualsIgnoreVersion( _currentStateId))
                   )
                {
                    FirePropertyChanged( "CurrentStateId");
                }
            }
        }

        private AvailableStateMachineViewModel _stateMachine;

        //--------------------------------------------------------------------
        protected override void Validate()
        {
            // Both checks run on every setter call, whichever property changed.
            ValidateCurrentStateId();
            ValidateStateMachine();
        }

        //--------------------------------------------------------------------

        
        private void ValidateCurrentStateId()
        {
            string validationError = null;


            SetValidationError( "CurrentStateId", validationError);
        }


        //--------------------------------------------------------------------
        // Copy data
        //--------------------------------------------------------------------
        protected override void CopyFromViewData( ViewData viewData)
        {
            CurrentElementStateWithStateMachineViewData data
                = ( CurrentElementStateWithStateMachineViewData) viewData;

            
            // Goes through the setter, so validation and the version-aware change check also apply
            // while loading.
            CurrentStateId = data.CurrentStateId;
            // A non-null data child is resolved through ViewModelFactory.GetOrCreate with this as
            // owner, and null data clears the child; the StateMachine setter then links the parent
            // and notifies only if the reference changed.
            StateMachine
                = data.StateMachine != null ? ViewModelFactory.GetOrCreate<AvailableStateMachineViewModel>(this, data.StateMachine) : null;
        }

        /// <summary>
        /// The active dataflow definition of the current element
        /// </summary>
        public AvailableStateMachineViewModel StateMachine
        {
            get { return _stateMachine; }

            set
            {
                // Reference comparison: assigning the same instance again does nothing, with no
                // validation or notification.
                if ( _stateMachine != value)
                {
                    AvailableStateMachineViewModel oldValue = _stateMachine;

                    _stateMachine = value;
                    if( _stateMachine != null)
                    {
                        // Links the new child back to this view model so hierarchy events reach
                        // it; a previous child is not unlinked here.
                        _stateMachine.SetParentViewModel( this);
                    }
                    Validate();

                    FirePropertyChanged( "StateMachine");
                }
            }
        }
        private void ValidateStateMachine()
        {
            string validationError = null;


            SetValidationError( "StateMachine", validationError);
        }

        //--------------------------------------------------------------------
        protected override void CopyToViewData( ViewData viewData)
        {
            CurrentElementStateWithStateMachineViewData data
                = ( CurrentElementStateWithStateMachineViewData) viewData;

            
            data.CurrentStateId = CurrentStateId;
            // Converts the child back into its own view data type, or writes null when no state
            // machine is set.
            data.StateMachine
                = StateMachine != null ? StateMachine.GetViewData<AvailableStateMachineViewData>() : null;
        }
        //--------------------------------------------------------------------
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observes this element's own id and the current state's id, skipping whichever is
            // null, so zero to two ids are yielded.
            if( EntityId != null)
            {
                yield return EntityId;
            }
            if( CurrentStateId != null)
            {
                yield return CurrentStateId;
            }

        }

        //--------------------------------------------------------------------
        /// <returns>
        /// A list of direct children of this view model object. This is part
        /// of the parent-child relation that is used to propagate events
        /// through the view model hierarchy.
        ///
        /// Return an empty list if the class is not a container and does not
        /// contain any child view model object.
        /// </returns>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            // Appends the state machine field to the children collected by the base class.
            result.Add( _stateMachine);

            return result;
        }
        //--------------------------------------------------------------------
        protected override void AddChild( ViewModel childViewModel, string propertyName)
        {

            // Assigns the field directly rather than through the StateMachine setter, so no
            // validation or change notification runs when the framework attaches this child.
            if( propertyName== "StateMachine")
            {
                _stateMachine = ( AvailableStateMachineViewModel) childViewModel;
            }
            else
            {
                base.AddChild( childViewModel, propertyName);

            }

            // Parent nach allen Modifikationen setzen, damit die Hierarchie
            // auch stimmt, wenn z.B. ein ValueChanged-Event wiederum eine
            // weitere Hierarchieaenderung triggert
            childViewModel.SetParentViewModel( this);
        }
    }
}
