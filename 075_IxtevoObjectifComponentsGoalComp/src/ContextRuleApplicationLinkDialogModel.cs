/*
 * Wraps a ContextRuleApplicationDialogModel as the single child SemanticElement of a link dialog,
 * alongside a read-only flag. CopyFromViewData resolves the nested rule dialog view data into that
 * child model through ViewModelFactory, and CopyToViewData converts the child back with
 * GetViewData. The nested rule dialog carries the name, element and settings itself. Assigning
 * SemanticElement parents the child to this model, runs Validate and then raises the change
 * notification.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    ///   Dialog to set context of the rule with name and element from model
    /// </summary>
    [ViewModel(typeof(ContextRuleApplicationLinkDialogData))]
    public class ContextRuleApplicationLinkDialogModel : ValidatingViewModel
    {
        private ContextRuleApplicationDialogModel _semanticElement;
        private bool _isReadOnly;
        
        public ContextRuleApplicationDialogModel SemanticElement
        {
            get
            {
                return this._semanticElement;
            }
            set
            {
                // Re-assigning the current child does nothing: no relink, validation or event.
                if (this._semanticElement != value)
                {
                    this._semanticElement = value;
                if (this._semanticElement != null)
                {
                    this._semanticElement.SetParentViewModel(this);
                }
                    this.Validate();
                    this.FirePropertyChanged("SemanticElement");
                }
            }
        }

        /// <summary>
        /// Validates only this model's two properties; the nested rule dialog runs its own Validate
        /// from its setters.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateSemanticElement();
            this.ValidateIsReadOnly();
        }
        
        private void ValidateSemanticElement()
        {
            string result = null;
            this.SetValidationError("SemanticElement", result);
        }

        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(this._semanticElement);
            return result;
        }

        /// <summary>
        /// A child named "SemanticElement" is written straight to the field, bypassing the setter,
        /// so no validation or change event occurs. Other names go to the base class, and every
        /// child is parented to this model.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SemanticElement")
            {
                this._semanticElement = (ContextRuleApplicationDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Null nested view data clears SemanticElement. Otherwise GetOrCreate supplies the child,
        /// which the setter parents and validates.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var typedViewData = (ContextRuleApplicationLinkDialogData)viewData;
            this.SemanticElement = typedViewData.SemanticElement == null? null : 
                ViewModelFactory.GetOrCreate<ContextRuleApplicationDialogModel>(this, typedViewData.SemanticElement);
        }

        /// <summary>
        /// Stores the child's ContextRuleApplicationDialogData in the link view data, or null when
        /// SemanticElement is null.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ((ContextRuleApplicationLinkDialogData)viewData).SemanticElement = this.SemanticElement == null? null : this.SemanticElement.GetViewData<ContextRuleApplicationDialogData>();
        }
        
        /// <summary>
        /// Observes just this model's EntityId, yielding nothing while it is null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }
            set
            {
                // Change-checked, but unlike SemanticElement a change here does not call Validate.
                if (this._isReadOnly != value)
                {
                    this._isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }
        
        private void ValidateIsReadOnly()
        {
            string result = null;
            this.SetValidationError("IsReadOnly", result);

        }
    }
}
