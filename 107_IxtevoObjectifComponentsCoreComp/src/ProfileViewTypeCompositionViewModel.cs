/*
 * Holds a parent view type full name and a child role name taken from a
 * ProfileViewTypeCompositionViewData record. CopyFromViewData loads both values through the
 * property setters, so loading takes the same path as a user edit: compare, store, rerun Validate,
 * then fire the change notification. Validate clears the error for both properties on each run,
 * and GetObservedEntityIds reports at most one entity id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ProfileViewTypeCompositionViewData))]
    public class ProfileViewTypeCompositionViewModel : ValidatingViewModel
    {
        string _parentViewTypeFullName;
        string _childRoleName;

        protected override bool DisableFirePropertyChanged
        {
            get { return true; }
        }

        public ProfileViewTypeCompositionViewModel()
        {
        }

        /// <summary>
        /// The setter uses string value equality, so assigning an equal string, or null over null,
        /// skips both validation and notification.
        /// </summary>
        public string ParentViewTypeFullName
        {
            get { return _parentViewTypeFullName; }

            set
            {
                if (_parentViewTypeFullName != value)
                {
                    var oldValue = _parentViewTypeFullName;
                    _parentViewTypeFullName = value;
                    // Validation runs before the notification, so listeners see error state that
                    // already matches the new value.
                    Validate();
                    FirePropertyChanged(nameof(ParentViewTypeFullName));
                }
            }
        }

        public string ChildRoleName
        {
            get { return _childRoleName; }

            set
            {
                if (_childRoleName != value)
                {
                    var oldValue = _childRoleName;
                    _childRoleName = value;
                    Validate();
                    FirePropertyChanged(nameof(ChildRoleName));
                }
            }
        }

        /// <summary>
        /// Both checks run on every change to either property and set each error to null.
        /// </summary>
        protected override void Validate()
        {
            ValidateParentViewTypeFullName();
            ValidateChildRoleName();
        }

        void ValidateParentViewTypeFullName()
        {
            string error = null;
            SetValidationError(nameof(ParentViewTypeFullName), error);
        }

        void ValidateChildRoleName()
        {
            string error = null;
            SetValidationError(nameof(ChildRoleName), error);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the framework passes any other ViewData type.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var profileViewTypeCompositionViewData = (ProfileViewTypeCompositionViewData)viewData;
            ParentViewTypeFullName = profileViewTypeCompositionViewData.ParentViewTypeFullName;
            ChildRoleName = profileViewTypeCompositionViewData.ChildRoleName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var profileViewTypeCompositionViewData = (ProfileViewTypeCompositionViewData)viewData;
        }

        /// <summary>
        /// The iterator runs lazily, so EntityId is read when the caller enumerates; a null id
        /// gives an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
