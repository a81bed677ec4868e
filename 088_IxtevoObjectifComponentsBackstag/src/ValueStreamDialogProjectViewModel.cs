/*
 * Presents one project in a value stream dialog: short name, note, status, name, stereotype name
 * and id, plus a nested element state child. The scalar properties have internal setters that only
 * store and notify. CopyFromViewData fills them, and CopyToViewData writes back only the element
 * child. StereoTypeId also feeds the observed entity ids and the cached hierarchy lookup behind
 * StereoTypeHierarchyToLocalize.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(ValueStreamDialogProjectViewData))]
    public class ValueStreamDialogProjectViewModel : ValidatingViewModel
    {
        #region Properties and backing fields
        private string _shortName;

        public string ShortName
        {
            get => _shortName;
            // Only code in the same assembly can assign this. Like the other scalar setters here,
            // it raises PropertyChanged on a change and does not call Validate.
            internal set
            {
                if (_shortName != value)
                {
                    var oldValue = _shortName;
                    _shortName = value;
                    FirePropertyChanged(nameof(ShortName));
                }
            }
        }
        private string _note;

        public string Note
        {
            get => _note;
            internal set
            {
                if (_note != value)
                {
                    var oldValue = _note;
                    _note = value;
                    FirePropertyChanged(nameof(Note));
                }
            }
        }
        private ProjectStatusKind _projectStatus;

        public ProjectStatusKind ProjectStatus
        {
            get => _projectStatus;
            internal set
            {
                if (_projectStatus != value)
                {
                    var oldValue = _projectStatus;
                    _projectStatus = value;
                    FirePropertyChanged(nameof(ProjectStatus));
                }
            }
        }
        private string _name;

        public string Name
        {
            get => _name;
            internal set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        private string _stereoTypeName;

        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    var oldValue = _stereoTypeName;
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            // Unlike the other setters, this one always stores the value and guards only the
            // notification, using a comparison that ignores version. Going from null to an id
            // notifies. Replacing an id with the same id at another version is stored without
            // notice, and null to null stays quiet.
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        private ElementStateViewModel _element;

        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Within this class, this is the only setter that calls Validate. It also parents
                // a non-null element to this view model before notifying.
                if (_element != value)
                {
                    _element = value;

                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }
        /// <summary>  
        /// This property is mainly used to get "Program", or "Portfolio", because those two stereotypes are not contained by  
        /// those hierarchy, instead, they have their own stereotype hierarchy.  
        /// </summary>  
        public string StereoTypeHierarchyToLocalize
        {
            get
            {
                // Without a stereotype id, null is returned and the cache is never consulted.
                if (StereoTypeId == null)
                {
                    return null;
                }
                // Reads the hierarchy string for the stereotype's Id from the workspace menu's
                // cache.
                var hierarchy = ApplicationService.WorkspaceMenu.GetStereoTypeHierarchyFromCache(StereoTypeId.Id);
                string[] speciallyTreatedStereoTypes = new[] { "Program", "Portfolio" };
                // The hierarchy is a list separated by '|'. For "A|Program|B" the first specially
                // treated entry, "Program", is returned; for "A|B|C" nothing matches, so the last
                // entry, "C", is returned. Matching is exact and case-sensitive.
                var stereoTypes = hierarchy.Split('|');
                return stereoTypes.FirstOrDefault(s => speciallyTreatedStereoTypes.Contains(s)) ?? stereoTypes.Last();
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// Each validator passes a null message, so no property of this view model reports an
        /// error.
        /// </summary>
        protected override void Validate()
        {
            ValidateShortName();
            ValidateNote();
            ValidateProjectStatus();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateElement();
        }

        private void ValidateShortName()
        {
            string errorMessage = null;

            SetValidationError(nameof(ShortName), errorMessage);
        }

        private void ValidateNote()
        {
            string errorMessage = null;

            SetValidationError(nameof(Note), errorMessage);
        }

        private void ValidateProjectStatus()
        {
            string errorMessage = null;

            SetValidationError(nameof(ProjectStatus), errorMessage);
        }

        private void ValidateName()
        {
            string errorMessage = null;

            SetValidationError(nameof(Name), errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;

            SetValidationError(nameof(StereoTypeName), errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            SetValidationError(nameof(StereoTypeId), errorMessage);
        }

        private void ValidateElement()
        {
            string errorMessage = null;

            SetValidationError(nameof(Element), errorMessage);
        }
        #endregion

        /// <summary>
        /// Appends the element field to the list from the base, read directly rather than through
        /// the property.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_element);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // Stores the element directly in the field, bypassing the setter's Validate and
                // notification. A child of another type makes the cast throw, and other property
                // names go to the base.
                case nameof(Element):
                    _element = (ElementStateViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for both branches, so a child handled by the base is also parented to this view
            // model.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// The internal setters skip unchanged values, and StereoTypeId is compared while ignoring
        /// version. The element comes from the factory with this instance as parent, or is null
        /// when the data has none.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ValueStreamDialogProjectViewData)viewData;

            ShortName = data.ShortName;
            Note = data.Note;
            ProjectStatus = data.ProjectStatus;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;
        }

        /// <summary>
        /// Only the element child's view data is written back. The scalar properties flow one way,
        /// from view data into this view model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((ValueStreamDialogProjectViewData)viewData).Element = Element?.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>();
        }
        /// <summary>
        /// Yields the project's own EntityId and then StereoTypeId, each only when non-null, so the
        /// sequence has zero, one or two ids.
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
    }
}
