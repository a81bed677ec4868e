/*
 * Models one selectable section in a requirements import, with a name and a selection flag. Both
 * setters skip equal values, otherwise store, rerun Validate and raise a change event. Both checks
 * store null errors, and the copy methods move the two values to and from
 * ImportRequirementsFromWordSectionViewData.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModelAttribute(typeof(ImportRequirementsFromWordSectionViewData))]
    public class ImportRequirementsFromWordSectionViewModel : ValidatingViewModel
    {
        private string _name;

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (this._name != value)
                {
                    string oldValue = this._name;
                    this._name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                // Writing the current flag again raises no event and skips validation.
                if (this._isSelected != value)
                {
                    bool oldValue = this._isSelected;
                    this._isSelected = value;
                    this.Validate();
                    this.FirePropertyChanged("IsSelected");
                }
            }
        }
                

        /// <summary>
        /// Clears the errors of both properties on every change.
        /// </summary>
        protected override void Validate()
        {
            
            this.ValidateName();
            this.ValidateIsSelected();
        }

        private void ValidateName()
        {
            string validationResult = null;
            this.SetValidationError("Name", validationResult);
        }

        private void ValidateIsSelected()
        {
            string validationResult = null;
            this.SetValidationError("IsSelected", validationResult);
        }        
        
        /// <summary>
        /// Name is assigned before IsSelected, so when both differ listeners see the name event
        /// first.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataLocal = ((ImportRequirementsFromWordSectionViewData)(viewData));
            this.Name = viewDataLocal.Name;
            this.IsSelected = viewDataLocal.IsSelected;            
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataLocal = ((ImportRequirementsFromWordSectionViewData)(viewData));
            viewDataLocal.Name = this.Name;
            viewDataLocal.IsSelected = this.IsSelected;
        }

        /// <summary>
        /// A section observes only its own entity id, and nothing when that id is null.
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
