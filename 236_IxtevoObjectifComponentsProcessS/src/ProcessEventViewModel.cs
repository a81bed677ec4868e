/*
 * View model for the event that fires a process transition, with a name, a built-in flag and a
 * context name. Each setter does nothing when the value is unchanged. Otherwise it stores the
 * value, re-runs Validate and raises a change notification. A name change also makes a
 * ProcessTransitionDialogModel parent revalidate, because that parent reports the empty-name
 * error. The three property validators here each clear their own error. CopyToViewData writes back
 * only Name.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
    ///<summary>ViewModel class for ProcessEventViewModel</summary>
    [ViewModel(typeof(ProcessEventViewData))]
    public class ProcessEventViewModel : ValidatingViewModel
    {
        private string _name;
        private bool _isBuildIn;
        private string _contextName;

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // The parent's check reads this Name, so the field must already hold the new
                    // value. The parent is revalidated before this object's own Validate and the
                    // notification run.
                    if( ParentViewModel is ProcessTransitionDialogModel )
                        ( ParentViewModel as ProcessTransitionDialogModel ).Revalidate();
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        ///<summary/>
        protected override void Validate()
        {
            // This always clears the errors for Name, IsBuildIn and ContextName. The empty-name
            // error is raised on the parent's "Event" property instead.
            ValidateName();
            ValidateIsBuildIn();
            ValidateContextName();
        }

        ///<summary/>
        private void ValidateName()
        {
            string error = null;
            SetValidationError( "Name", error );
        }

        ///<summary/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var eventData = (ProcessEventViewData) viewData;
            // Copying through the setters means each changed value triggers Validate and a
            // notification. A ProcessTransitionDialogModel parent is revalidated when the name
            // differs.
            Name = eventData.Name;
            IsBuildIn = eventData.IsBuildIn;
            ContextName = eventData.ContextName;
        }

        ///<summary/>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((ProcessEventViewData)viewData).Name = Name;
        }

        ///<summary/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Nothing is yielded when EntityId is null.
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Is built in
        /// </summary>
        public bool IsBuildIn
        {
            get { return _isBuildIn; }
            set
            {
                if (_isBuildIn != value)
                {
                    _isBuildIn = value;
                    // Validation runs before the notification, so listeners see errors that are
                    // already updated.
                    Validate();
                    FirePropertyChanged("IsBuildIn");
                }
            }
        }

        /// <summary>
        /// Context name
        /// </summary>
        public string ContextName
        {
            get { return _contextName; }
            set
            {
                if (_contextName != value)
                {
                    _contextName = value;
                    // Changing the context name does not touch the parent dialog's validation.
                    Validate();
                    FirePropertyChanged("ContextName");
                }
            }
        }

        ///<summary/>
        private void ValidateIsBuildIn()
        {
            string error = null;
            SetValidationError( "IsBuildIn", error );
        }

        ///<summary/>
        private void ValidateContextName()
        {
            string error = null;
            SetValidationError( "ContextName", error );
        }
    }
}
