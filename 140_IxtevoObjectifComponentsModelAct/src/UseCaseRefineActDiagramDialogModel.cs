/*
 * Holds the inputs of a dialog tied to UseCaseRefineActDiagramDialogData: a name, a parent package
 * with its name, an activity diagram name, an owning pattern with its hierarchical id, and an
 * open-diagram flag. Values arrive through the setters in CopyFromViewData, which also sets
 * OpenDiagram to true when Version is 0. Only Name, ActivityDiagramName and ParentPackageId are
 * returned by CopyToViewData. All setters but OpenDiagram rerun Validate, which clears the errors
 * of the seven properties; non-null own, parent package and owning pattern ids are observed.
 */
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(UseCaseRefineActDiagramDialogData))]
    public class UseCaseRefineActDiagramDialogModel : ValidatingViewModel
    {
        public UseCaseRefineActDiagramDialogModel() { }

        private string _name;
        private string _parentPackageName;
        private EntityId _parentPackageId;
        private string _activityDiagramName;
        /// <summary>
        /// Not carried by either copy method; its value is set here or by the version-0 rule in
        /// CopyFromViewData.
        /// </summary>
        private bool _openDiagram;
        private EntityId _owningPatternId;
        private string _owningPatternHierarchicalId;

        public string Name
        {
            get => _name;
            set
            {
                // Compares text by value; an unchanged name triggers neither Validate nor a
                // notification.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public string ParentPackageName
        {
            get => _parentPackageName;
            set
            {
                if (_parentPackageName != value)
                {
                    string oldValue = _parentPackageName;
                    _parentPackageName = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        public EntityId ParentPackageId
        {
            get => _parentPackageId;
            set
            {
                // Validate runs before the comparison. Example: setting package P where null was
                // notifies; setting P again at a new version stays silent, because
                // EqualsIgnoreVersion treats the two as equal.
                EntityId oldValue = _parentPackageId;
                _parentPackageId = value;
                Validate();
                if ((oldValue == null && _parentPackageId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_parentPackageId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        public string ActivityDiagramName
        {
            get => _activityDiagramName;
            set
            {
                if (_activityDiagramName != value)
                {
                    string oldValue = _activityDiagramName;
                    _activityDiagramName = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Each check stores a null error, so the whole pass clears errors for all seven
        /// properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateParentPackageName();
            ValidateParentPackageId();
            ValidateActivityDiagramName();
            ValidateOpenDiagram();
            ValidateOwningPatternId();
            ValidateOwningPatternHierarchicalId();
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateParentPackageName()
        {
            string validationError = null;
            SetValidationError(nameof(ParentPackageName), validationError);
        }

        private void ValidateParentPackageId()
        {
            string validationError = null;
            SetValidationError(nameof(ParentPackageId), validationError);
        }

        private void ValidateActivityDiagramName()
        {
            string validationError = null;
            SetValidationError(nameof(ActivityDiagramName), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if handed any other ViewData type.
            UseCaseRefineActDiagramDialogData data = (UseCaseRefineActDiagramDialogData)viewData;
            Name = data.Name;
            ParentPackageName = data.ParentPackageName;
            ParentPackageId = data.ParentPackageId;
            ActivityDiagramName = data.ActivityDiagramName;
            OwningPatternId = data.OwningPatternId;
            OwningPatternHierarchicalId = data.OwningPatternHierarchicalId;
            // OpenDiagram is forced on only at version 0; at every other version its current value
            // stays, as it is not loaded from the view data.
            if (Version == 0L)
            {
                OpenDiagram = true;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            UseCaseRefineActDiagramDialogData data = (UseCaseRefineActDiagramDialogData)viewData;
            // The parent package name and the two owning-pattern values are not written back.
            data.Name = Name;
            data.ActivityDiagramName = ActivityDiagramName;
            data.ParentPackageId = ParentPackageId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields own id, then parent package id, then owning pattern id, skipping any null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (ParentPackageId != null)
            {
                yield return ParentPackageId;
            }
            if (OwningPatternId != null)
            {
                yield return OwningPatternId;
            }
        }

        public bool OpenDiagram
        {
            get => _openDiagram;
            // Unlike the other setters, this one has no equality check and no Validate, so every
            // assignment notifies.
            set
            {
                _openDiagram = value;
                FirePropertyChanged();
            }
        }

        private void ValidateOpenDiagram()
        {
            string validationError = null;
            SetValidationError(nameof(OpenDiagram), validationError);
        }

        public EntityId OwningPatternId
        {
            get => _owningPatternId;
            set
            {
                // Validate first; a notification follows only when the id goes from null to a
                // value or names a different entity ignoring version.
                EntityId oldValue = _owningPatternId;
                _owningPatternId = value;
                Validate();
                if ((oldValue == null && _owningPatternId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_owningPatternId)))
                {
                    FirePropertyChanged();
                }
            }
        }

        public string OwningPatternHierarchicalId
        {
            get => _owningPatternHierarchicalId;
            set
            {
                // Only a differing string stores the value, reruns Validate and notifies.
                if (_owningPatternHierarchicalId != value)
                {
                    string oldValue = _owningPatternHierarchicalId;
                    _owningPatternHierarchicalId = value;
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        private void ValidateOwningPatternId()
        {
            string validationError = null;
            SetValidationError(nameof(OwningPatternId), validationError);
        }

        private void ValidateOwningPatternHierarchicalId()
        {
            string validationError = null;
            SetValidationError(nameof(OwningPatternHierarchicalId), validationError);
        }
    }
}
