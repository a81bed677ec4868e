/*
 * Wraps a ContextElementRuleApplicationDialogModel as the single child SemanticElement of a link
 * dialog, alongside a read-only flag. CopyFromViewData turns the nested dialog view data into that
 * child model through ViewModelFactory, and CopyToViewData converts the child back with
 * GetViewData. The nested dialog keeps its own name, element and settings, while this model holds
 * only the reference. Setting SemanticElement links the child to this model as parent, reruns
 * Validate and then raises the change notification.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    ///   Dialog to set context element for the rule with name and element from model
    /// </summary>
    [ViewModel(typeof(ContextElementRuleApplicationLinkDialogData))]
    public class ContextElementRuleApplicationLinkDialogModel : ValidatingViewModel
    {
        private ContextElementRuleApplicationDialogModel _semanticElement;
        private bool _isReadOnly;
        
        public ContextElementRuleApplicationDialogModel SemanticElement
        {
            get
            {
                return this._semanticElement;
            }
            set
            {
                // Assigning the same instance again is ignored, so there is no parent relink,
                // validation or event.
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
        /// Covers only SemanticElement and IsReadOnly. The nested dialog's own properties are
        /// checked by that child's Validate, which its setters call.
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
        /// Attaching under "SemanticElement" writes the field directly and bypasses the setter, so
        /// neither Validate nor the change event runs. Any other name goes to the base class, and
        /// either way the child gets this model as parent.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SemanticElement")
            {
                this._semanticElement = (ContextElementRuleApplicationDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// A null nested view data clears SemanticElement. Otherwise GetOrCreate supplies the child
        /// model, which the setter then parents to this dialog and validates.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var typedViewData = (ContextElementRuleApplicationLinkDialogData)viewData;
            this.SemanticElement = typedViewData.SemanticElement == null? null : 
                ViewModelFactory.GetOrCreate<ContextElementRuleApplicationDialogModel>(this, typedViewData.SemanticElement);
        }

        /// <summary>
        /// Casts the target to the link view data and stores the child's
        /// ContextElementRuleApplicationDialogData in it, or null when there is no child.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ((ContextElementRuleApplicationLinkDialogData)viewData).SemanticElement = this.SemanticElement == null? null : this.SemanticElement.GetViewData<ContextElementRuleApplicationDialogData>();
        }
        
        /// <summary>
        /// Observes only this model's EntityId and yields nothing when it is null.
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
                // Change-checked like SemanticElement, but no Validate call follows a change.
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
