/*
 * Holds the display data of a system context rule: its name, stereotype id, stereotype name and
 * stereotype hierarchy. CopyFromViewData loads all four through the setters, while CopyToViewData
 * writes back only Name and StereoTypeId, so the stereotype name and hierarchy flow one way, from
 * view data into this model. A setter that changes a value reruns Validate, which passes a null
 * error for each property, and then raises PropertyChanged. The model observes its own entity and
 * its stereotype entity.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// ViewModel for system context rule.
    /// </summary>
    [ViewModel(typeof(SystemContextRuleViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class SystemContextRuleViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        public SystemContextRuleViewModel()
        {
        }

        /// <summary>
        /// Name of the system context rule.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value, so assigning an equal name neither revalidates nor
                // notifies.
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;

                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Stereotype name Id - that will be read in PIN as Element.StereoType.Name
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Internal setter that skips validation and raises a change event only when the string
            // differs.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Stereotype Id - that will be read in PIN as Element.EntityTypeId
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                // The value is always stored and validated; the notification follows only a real
                // change.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;

                Validate();
                // For example, going from null to an id notifies, while replacing an id with the
                // same entity's id at another version does not.
                if ((oldValue == null && _stereoTypeId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Every setter that changes a value lands here, and each validator writes a null error
        /// under its own property key.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            var validationError = (string)null;

            SetValidationError("Name", validationError);
        }

        private void ValidateStereoTypeName()
        {
            var validationError = (string)null;

            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            var validationError = (string)null;

            SetValidationError("StereoTypeId", validationError);
        }

        /// <summary>
        /// StereoTypeName goes through its internal setter and the others through public ones; each
        /// changed value revalidates and notifies.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SystemContextRuleViewData)viewData;

            Name = data.Name;

            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;

            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Only the name and stereotype id are written to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (SystemContextRuleViewData)viewData;

            data.Name = Name;

            data.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Yields up to two ids and skips any that is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            // Observe changes in the stereo type that affect this view model
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// Kept as a plain string: it is loaded from view data, compared by value, and never
        /// written back.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;

                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            var validationError = (string)null;

            SetValidationError("StereoTypeHierarchy", validationError);
        }
    }
}
