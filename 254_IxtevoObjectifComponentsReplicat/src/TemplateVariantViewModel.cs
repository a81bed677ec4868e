/*
 * Edit model for one template variant, holding Name, ProjectKind and ShortName and copying them to
 * and from a TemplateVariantViewData. Each setter acts only when the value differs: it stores the
 * value, reruns Validate over all three properties, then raises the change notification. Loading
 * from view data goes through these setters, so it triggers the same validation and notifications.
 */
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(TemplateVariantViewData))]
    public class TemplateVariantViewModel : ValidatingViewModel
    {
        private string _name;
        private ProjectKind _projectKind;
        private string _shortName;

        public TemplateVariantViewModel()
        {
        }

        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // String != compares text, so assigning equal text again does nothing.
                if (_name != value)
                {
                    _name = value;
                    // Validation runs before the notification, so the errors are already set when
                    // the change is announced.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Each validator passes a null error; none of the three properties has a rule.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateProjectKind();
            ValidateShortName();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        public ProjectKind ProjectKind
        {
            get
            {
                return _projectKind;
            }

            set
            {
                // Enum comparison; reassigning the same kind neither validates nor notifies.
                if (_projectKind != value)
                {
                    _projectKind = value;
                    Validate();
                    FirePropertyChanged(nameof(ProjectKind));
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (TemplateVariantViewData)viewData;

            // Going through the properties instead of the fields means a load with three changed
            // values runs Validate three times and raises three notifications.
            Name = typedViewData.Name;
            ProjectKind = typedViewData.ProjectKind;
            ShortName = typedViewData.ShortName;
        }

        public string ShortName
        {
            get
            {
                return _shortName;
            }

            set
            {
                // Same guard as Name: an unchanged short name is ignored.
                if (_shortName != value)
                {
                    _shortName = value;
                    Validate();
                    FirePropertyChanged(nameof(ShortName));
                }
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (TemplateVariantViewData)viewData;

            // Writes all three current values back, so a save carries exactly what a load brought
            // in plus any edits.
            typedViewData.Name = Name;
            typedViewData.ProjectKind = ProjectKind;
            typedViewData.ShortName = ShortName;
        }

        private void ValidateProjectKind()
        {
            string validationError = null;
            SetValidationError(nameof(ProjectKind), validationError);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this model's own id, or nothing when it has none.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private void ValidateShortName()
        {
            string validationError = null;
            SetValidationError(nameof(ShortName), validationError);
        }
    }
}
