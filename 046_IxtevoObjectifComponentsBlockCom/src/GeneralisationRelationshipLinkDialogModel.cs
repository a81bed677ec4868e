/*
 * Wraps a single GeneralisationRelationshipDialogModel as SemanticElement and synchronizes it with
 * GeneralisationRelationshipLinkDialogData. CopyFromViewData builds or reuses the inner model
 * through ViewModelFactory with this object as parent. CopyToViewData serializes it back as
 * GeneralisationRelationshipDialogData. Both the setter and AddChild make this link dialog the
 * inner model's parent.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(GeneralisationRelationshipLinkDialogData))]

    public  class GeneralisationRelationshipLinkDialogModel : ValidatingViewModel
    {
        private GeneralisationRelationshipDialogModel _semanticElement;
        private bool _isReadOnly;
        public GeneralisationRelationshipDialogModel SemanticElement
        {
            get 
            { 
                return _semanticElement; 
            }
            set 
            {
                // An unchanged value is ignored. A new non-null inner model is parented here, then
                // Validate runs, then SemanticElement is announced.
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    if (_semanticElement != null)
                    {
                        _semanticElement.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("SemanticElement");
                }
            }
        }

        /// <summary>
        /// Both checks pass a null error, clearing the entries for "SemanticElement" and
        /// "IsReadOnly".
        /// </summary>
        protected override void Validate()
        {
            ValidateSemanticElement();
            ValidateIsReadOnly();
        }

        private void ValidateSemanticElement()
        {
            string error = null;
            SetValidationError("SemanticElement", error);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The inner model is appended even when it is null.
            children.Add(_semanticElement);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Setting the field directly bypasses the setter, so no validation or PropertyChanged
            // results.
            if (propertyName == "SemanticElement")
            {
                _semanticElement = (GeneralisationRelationshipDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (GeneralisationRelationshipLinkDialogData)viewData;
            // When the nested data is null, SemanticElement becomes null and no model is created.
            SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<GeneralisationRelationshipDialogModel>(this, data.SemanticElement) : null;
        }

        /// <summary>
        /// Writes the inner model's view data, or null when there is no inner model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((GeneralisationRelationshipLinkDialogData)viewData).SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<GeneralisationRelationshipDialogData>(): null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields EntityId only when it is set, so the sequence has zero or one item.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        public GeneralisationRelationshipLinkDialogModel() 
    {
    }
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Changes are stored and announced without re-validation.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }
    }
}
