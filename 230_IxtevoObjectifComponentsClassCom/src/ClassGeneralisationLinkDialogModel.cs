/*
 * View model for a class generalisation link dialog, holding a read-only flag and one child, a
 * ClassGeneralizationDialogModel. CopyFromViewData fills the child from
 * ClassGeneralisationLinkDialogData and CopyToViewData writes it back, while IsReadOnly is copied
 * in neither direction. Validate passes a null message for both properties.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ClassGeneralisationLinkDialogData))]
    public class ClassGeneralisationLinkDialogModel : ValidatingViewModel
    {
        private ClassGeneralizationDialogModel _semanticElement;
        private bool _isReadOnly;

        public ClassGeneralisationLinkDialogModel()
        {
        }

        public ClassGeneralizationDialogModel SemanticElement
        {
            get
            {
                return _semanticElement;
            }
            // On change, a non-null child gets this dialog as parent, then Validate runs and the
            // notification fires; assigning the same instance does nothing.
            set
            {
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

        protected override void Validate()
        {
            ValidateSemanticElement();
            ValidateIsReadOnly();
        }

        private void ValidateSemanticElement()
        {
            const string result = null;
            SetValidationError("SemanticElement", result);
        }

        protected override List<ViewModel> GetChildren()
        {
            var childlist = base.GetChildren();
            // The field is appended as stored, after the base children.
            childlist.Add(_semanticElement);
            return childlist;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SemanticElement")
            {
                // Direct field assignment that skips the setter, so neither Validate nor the
                // SemanticElement notification runs on this path.
                _semanticElement = (ClassGeneralizationDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassGeneralisationLinkDialogData)viewData;
            // A null child in the view data clears the property; otherwise GetOrCreate supplies
            // the view model for that data, and the setter parents it.
            SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<ClassGeneralizationDialogModel>(this, data.SemanticElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ClassGeneralisationLinkDialogData)viewData;
            // The child's own view data is stored back, or null when no child is set.
            data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<ClassGeneralizationDialogData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                // Unlike SemanticElement, a change here does not call Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            const string result = null;
            SetValidationError("IsReadOnly", result);
        }
    }
}
