/*
 * Represents one entry in a list of imports offered for a requirements import, carrying a name, a
 * description and two flags for selection and expansion. Every setter ignores equal values,
 * otherwise stores the value, reruns Validate across all four properties and then raises its
 * change event. The copy methods move all four values between this model and
 * ImportRequirementsFromWordAvailableImportViewData.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Links this model to its view data type, the one the copy methods cast to.
    /// </summary>
    [ViewModelAttribute(typeof(ImportRequirementsFromWordAvailableImportViewData))]
    public class ImportRequirementsFromWordAvailableImportViewModel : ValidatingViewModel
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

        private string _description;

        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                if (this._description != value)
                {
                    string oldValue = this._description;
                    this._description = value;
                    this.Validate();
                    this.FirePropertyChanged("Description");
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
                // Bool comparison means writing the current flag again stores nothing and raises
                // no event.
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
        /// IsExpanded is checked here too, although its member is declared further down; all four
        /// checks store null errors, so nothing here marks the entry invalid.
        /// </summary>
        protected override void Validate()
        {
            
            this.ValidateName();
            this.ValidateDescription();
            this.ValidateIsSelected();
            this.ValidateIsExpanded();
        }

        private void ValidateName()
        {
            string validationResult = null;
            this.SetValidationError("Name", validationResult);
        }

        private void ValidateDescription()
        {
            string validationResult = null;
            this.SetValidationError("Description", validationResult);
        }

        private void ValidateIsSelected()
        {
            string validationResult = null;
            this.SetValidationError("IsSelected", validationResult);
        }        
        
        /// <summary>
        /// Assignment order is the order in which listeners see change events, each preceded by a
        /// full Validate.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataLocal = ((ImportRequirementsFromWordAvailableImportViewData)(viewData));
            this.Name = viewDataLocal.Name;
            this.Description = viewDataLocal.Description;
            this.IsSelected = viewDataLocal.IsSelected;
            this.IsExpanded = viewDataLocal.IsExpanded;            
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataLocal = ((ImportRequirementsFromWordAvailableImportViewData)(viewData));
            viewDataLocal.Name = this.Name;
            viewDataLocal.Description = this.Description;
            viewDataLocal.IsSelected = this.IsSelected;
            viewDataLocal.IsExpanded = this.IsExpanded;
        }

        /// <summary>
        /// Only the entry's own id is observed; it references no other entities.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Carried in both copy directions, so the expanded state survives a round trip through
        /// view data.
        /// </summary>
        private bool _isExpanded;

        public bool IsExpanded
        {
            get
            {
                return this._isExpanded;
            }
            set
            {
                if (this._isExpanded != value)
                {
                    bool oldValue = this._isExpanded;
                    this._isExpanded = value;
                    this.Validate();
                    this.FirePropertyChanged("IsExpanded");
                }
            }
        }
        
        private void ValidateIsExpanded()
        {
            string validationResult = null;
            this.SetValidationError("IsExpanded", validationResult);
        }        
    }
}
