/*
 * Holds a parent view type full name and an extension view type name taken from a
 * ProfileViewTypeExtensionViewData record. Each setter stores a changed value, reruns Validate and
 * then fires a change notification. CopyFromViewData goes through those setters, so loading takes
 * the same path as an edit. Validate sets the error for both properties to null on each run, and
 * GetObservedEntityIds yields the entity id only when one is set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ProfileViewTypeExtensionViewData))]
    public class ProfileViewTypeExtensionViewModel : ValidatingViewModel
    {
        string _parentViewTypeFullName;
        string _extensionViewTypeName;

        protected override bool DisableFirePropertyChanged
        {
            get { return true; }
        }

        public ProfileViewTypeExtensionViewModel()
        {
        }

        /// <summary>
        /// String equality is by value, so writing "A" over "A" or null over null changes nothing
        /// and fires nothing.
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
                    // Validating before notifying means bindings read error state already matching
                    // the stored value.
                    Validate();
                    FirePropertyChanged(nameof(ParentViewTypeFullName));
                }
            }
        }

        public string ExtensionViewTypeName
        {
            get { return _extensionViewTypeName; }

            set
            {
                if (_extensionViewTypeName != value)
                {
                    var oldValue = _extensionViewTypeName;
                    _extensionViewTypeName = value;
                    Validate();
                    FirePropertyChanged(nameof(ExtensionViewTypeName));
                }
            }
        }

        /// <summary>
        /// Any change to either property revalidates both, clearing each property's error.
        /// </summary>
        protected override void Validate()
        {
            ValidateParentViewTypeFullName();
            ValidateExtensionViewTypeName();
        }

        void ValidateParentViewTypeFullName()
        {
            string error = null;
            SetValidationError(nameof(ParentViewTypeFullName), error);
        }

        void ValidateExtensionViewTypeName()
        {
            string error = null;
            SetValidationError(nameof(ExtensionViewTypeName), error);
        }

        /// <summary>
        /// A ViewData of any other type makes the cast throw InvalidCastException before either
        /// property is touched.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var profileViewTypeExtensionViewData = (ProfileViewTypeExtensionViewData)viewData;
            ParentViewTypeFullName = profileViewTypeExtensionViewData.ParentViewTypeFullName;
            ExtensionViewTypeName = profileViewTypeExtensionViewData.ExtensionViewTypeName;
        }

        /// <summary>
        /// The cast throws if the framework passes any other ViewData type.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var profileViewTypeExtensionViewData = (ProfileViewTypeExtensionViewData)viewData;
        }

        /// <summary>
        /// Evaluated lazily when enumerated; a null EntityId yields an empty sequence rather than a
        /// null element.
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
