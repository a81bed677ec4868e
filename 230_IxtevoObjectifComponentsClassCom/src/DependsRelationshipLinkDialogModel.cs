/*
 * Holds one child dependency relationship dialog model and keeps it in step with the view data.
 * Loading gets or creates the child from the incoming data and assigns it through the
 * DependsRelationship setter. That setter links the child to this parent, revalidates and raises a
 * change notice. Saving writes the child's own view data back, or null when there is no child.
 * AddChild attaches the child without the setter's validation, and GetChildren reports it.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// DependsRelationshipLink Dialog
    /// </summary>
    [ViewModel(typeof(DependsRelationshipLinkDialogData))]
    public class DependsRelationshipLinkDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Stays null when the incoming data has no dependency relationship.
        /// </summary>
        private DependsRelationshipDialogModel _dependsRelationship;
        private bool _isReadOnly;

        /// <summary>
        /// DependsRelationship
        /// </summary>
        public DependsRelationshipDialogModel DependsRelationship
        {
            get => _dependsRelationship;
            set
            {
                // This is a reference comparison, so assigning the instance already held does
                // nothing.
                if (_dependsRelationship != value)
                {
                    _dependsRelationship = value;
                    if (_dependsRelationship != null)
                    {
                        _dependsRelationship.SetParentViewModel(this);
                    }
                    // Validation and the notice run even when the value was cleared to null.
                    Validate();
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Validate
        /// </summary>
        protected override void Validate()
        {
            // Both validators report a null error, so neither property is ever flagged.
            ValidateDependsRelationship();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Validate property 'DependsRelationship'
        /// </summary>
        private void ValidateDependsRelationship()
        {
            string error = null;
            SetValidationError("DependsRelationship", error);
        }

        /// <summary>
        /// Get the children.
        /// </summary>
        /// <returns>A List containing the children of this view model.</returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Added even when null, in which case the list carries a null entry.
            children.Add(_dependsRelationship);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "DependsRelationship")
            {
                // The field is stored directly, bypassing validation and notice; the parent link
                // below covers every child.
                _dependsRelationship = (DependsRelationshipDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var dependsRelationshipLinkDialogData = (DependsRelationshipLinkDialogData)viewData;
            // A null relationship in the data clears the property rather than keeping the previous
            // one.
            DependsRelationship = dependsRelationshipLinkDialogData.DependsRelationship != null
                ? ViewModelFactory.GetOrCreate<DependsRelationshipDialogModel>(this, dependsRelationshipLinkDialogData.DependsRelationship)
                : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var dependsRelationshipLinkDialogData = (DependsRelationshipLinkDialogData)viewData;
            // Conversion is delegated to the child, which writes its own fields, including its
            // element's view data.
            dependsRelationshipLinkDialogData.DependsRelationship = DependsRelationship != null
                ? DependsRelationship.GetViewData<DependsRelationshipDialogData>()
                : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only this model's EntityId, or nothing when it is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// IsReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                // Changing the flag notifies without revalidating.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Validate property 'IsReadOnly'
        /// </summary>
        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }
    }
}
