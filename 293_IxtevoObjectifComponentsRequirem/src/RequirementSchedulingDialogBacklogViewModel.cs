/*
 * Models a backlog entry inside a scheduling activity, holding a package name and a package id. It
 * copies both to and from RequirementSchedulingDialogBacklogViewData. Each setter re-validates
 * before notifying, and the package id is reported as an observed entity next to the model's own
 * id.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(RequirementSchedulingDialogBacklogViewData))]
    public class RequirementSchedulingDialogBacklogViewModel : ValidatingViewModel
    {
        private string _packageName;

        public string PackageName
        {
            get => _packageName;
            set
            {
                // Skips validation and notification when the name is unchanged.
                if (_packageName != value)
                {
                    _packageName = value;
                    Validate();
                    FirePropertyChanged(nameof(PackageName));
                }
            }
        }

        private EntityId _packageId;
        public EntityId PackageId
        {
            get => _packageId;
            set
            {
                // The id is stored and validated on every assignment, but PackageId is announced
                // only for null to non-null, or when EqualsIgnoreVersion reports a difference.
                var oldValue = _packageId;
                _packageId = value;
                Validate();
                if ((oldValue == null && _packageId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_packageId)))
                {
                    FirePropertyChanged(nameof(PackageId));
                }
            }
        }

        public RequirementSchedulingDialogBacklogViewModel()
        {
        }

        protected override void Validate()
        {
            ValidatePackageName();
            ValidatePackageId();
        }

        private void ValidatePackageName()
        {
            string validationMessage = null;
            SetValidationError(nameof(PackageName), validationMessage);
        }

        private void ValidatePackageId()
        {
            string validationMessage = null;
            SetValidationError(nameof(PackageId), validationMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the data is not RequirementSchedulingDialogBacklogViewData. Both
            // values pass through their setters, so each one triggers Validate.
            var data = (RequirementSchedulingDialogBacklogViewData)viewData;
            PackageName = data.PackageName;
            PackageId = data.PackageId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (RequirementSchedulingDialogBacklogViewData)viewData;
            data.PackageName = PackageName;
            data.PackageId = PackageId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the own id and then the package id, skipping whichever is null.
            if (EntityId != null)
                yield return EntityId;

            if (PackageId != null)
                yield return PackageId;
        }
    }
}
