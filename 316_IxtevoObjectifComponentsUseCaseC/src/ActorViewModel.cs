/*
 * Represents an actor as an item in a tree view: its name, stereotype id, stereotype name and
 * hierarchy, its expansion and sort state, and a composite list of sub-elements. CopyFromViewData
 * fills it from an ActorViewData through the setters, and CopyToViewData sends back only the name
 * and stereotype id. Validate runs one check per property, and none of them sets an error.
 * GetObservedEntityIds returns both the actor's entity and its stereotype's entity for
 * observation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Bound to ActorViewData, the type the copy methods cast to; the command-settings attribute
    /// declares the generic extended command kind.
    /// </summary>
    [ViewModel(typeof(ActorViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ActorViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private TreeViewSortCriteria _subElementsSortCriteria;
        private bool _isExpanded;
        private string _stereoTypeHierarchy;

        public ActorViewModel()
        {
        }

        /// <summary>
        /// The list object is created once and never replaced; the property has no setter, so
        /// callers change the list's contents rather than the reference.
        /// </summary>
        private readonly ObservableCompositeList _subElements = new ObservableCompositeList();
        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                // Tree display state: this setter and IsExpanded only notify and do not
                // re-validate.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // Settable only inside the assembly, and not validated on change.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // Unlike the other setters, this one always stores the value and re-validates, but
            // raises PropertyChanged only when the id really changes. Versions are ignored, so an
            // id that differs from the old one only by version is stored without notification. A
            // first assignment from null to an id does notify.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        #region Validation/Infrastructure

        /// <summary>
        /// Every check sets a null error, so this view model never reports validation errors of its
        /// own.
        /// </summary>
        protected override void Validate()
        {
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();

            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();

        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        #endregion Validation/Infrastructure

        #region Copying

        protected override void CopyFromViewData(ViewData viewData)
        {
            var source = (ActorViewData)viewData;
            Name = source.Name;
            StereoTypeName = source.StereoTypeName;
            StereoTypeId = source.StereoTypeId;
            this.StereoTypeHierarchy = source.StereoTypeHierarchy;
        }

        /// <summary>
        /// Only Name and StereoTypeId are written back; the stereotype name and hierarchy flow in
        /// only from view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var target = (ActorViewData)viewData;
            target.Name = Name;
            target.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Yields nothing for an id that is missing. With both ids set, the actor's entity comes
        /// first and the stereotype's second, so the stereotype is observed alongside the actor.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #endregion Copying

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError(nameof(SubElementsSortCriteria), validationError);
        }

        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError(nameof(IsExpanded), validationError);
        }

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                // Changing the hierarchy re-validates before notifying, unlike StereoTypeName.
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeHierarchy), validationError);
        }
    }
}
