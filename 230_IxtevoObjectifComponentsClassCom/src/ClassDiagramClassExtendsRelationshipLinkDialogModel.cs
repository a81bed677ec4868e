/*
 * Holds one child dialog model for an extends relationship and keeps it in step with the view
 * data. CopyFromViewData gets or creates the child from the incoming data and assigns it through
 * the SemanticElement setter. That setter links the child to this parent, revalidates and raises a
 * change notice. CopyToViewData writes the child's own view data back, or null when there is no
 * child. GetChildren reports the child, and AddChild can attach it directly without going through
 * the setter.
 */
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// ClassDiagramClassExtendsRelationshipLink Dialog
    /// </summary>
    [ViewModel(typeof(ClassDiagramClassExtendsRelationshipLinkDialogData))]
    public class ClassDiagramClassExtendsRelationshipLinkDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// The single child model; it stays null when the view data carries no semantic element.
        /// </summary>
        private ClassDiagramClassExtendsRelationshipDialogModel _semanticElement;
        private bool _isReadOnly;

        /// <summary>
        /// SemanticElement
        /// </summary>
        public ClassDiagramClassExtendsRelationshipDialogModel SemanticElement
        {
            get => _semanticElement;
            set
            {
                // This is a reference comparison, so assigning the instance already held does
                // nothing: no parent link, no validation and no notice.
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    // Clearing to null skips the parent link but still revalidates and notifies.
                    if (_semanticElement != null)
                    {
                        _semanticElement.SetParentViewModel(this);
                    }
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
            // Both validators report a null error, so neither property is ever flagged by this
            // model.
            ValidateSemanticElement();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Validate property 'SemanticElement'
        /// </summary>
        private void ValidateSemanticElement()
        {
            string error = null;
            SetValidationError("SemanticElement", error);
        }

        /// <summary>
        /// Get the children.
        /// </summary>
        /// <returns>A List containing the children of this view model.</returns>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            System.Collections.Generic.List<ViewModel> children = base.GetChildren();
            // The field is added as it is, so when no element is set the list carries a null
            // entry.
            children.Add(_semanticElement);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SemanticElement")
            {
                // The field is stored directly, bypassing the setter, so no validation or change
                // notice happens here; the parent link below is set for every child, including
                // those handed to the base class.
                _semanticElement = (ClassDiagramClassExtendsRelationshipDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // A view data of any other type makes this cast throw InvalidCastException.
            var classDiagramClassExtendsRelationshipLinkDialogData = (ClassDiagramClassExtendsRelationshipLinkDialogData)viewData;
            SemanticElement = classDiagramClassExtendsRelationshipLinkDialogData.SemanticElement != null
                ? ViewModelFactory.GetOrCreate<ClassDiagramClassExtendsRelationshipDialogModel>(this, classDiagramClassExtendsRelationshipLinkDialogData.SemanticElement)
                : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var classDiagramClassExtendsRelationshipLinkDialogData = (ClassDiagramClassExtendsRelationshipLinkDialogData)viewData;
            // Conversion is delegated to the child's GetViewData; with no child, the data's
            // SemanticElement is set to null.
            classDiagramClassExtendsRelationshipLinkDialogData.SemanticElement = SemanticElement != null
                ? SemanticElement.GetViewData<ClassDiagramClassExtendsRelationshipDialogData>()
                : null;
        }

        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when this model has no EntityId, otherwise exactly that one id.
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
                // Unlike SemanticElement, changing this flag raises a notice but does not
                // revalidate.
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
