/*
 * Backs a link dialog with a name and one nested relationship dialog model, converting both to and
 * from a ContextActorLinkDialogData. CopyFromViewData fills the properties through their setters
 * and gets the nested model from ViewModelFactory. CopyToViewData writes the name back and asks
 * the nested model for its own view data. The nested model is kept as a child: it gets this object
 * as parent when assigned, GetChildren lists it, and it supplies the IsReadOnly answer.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
// USING_DIRECTIVES_SECTION_BEGIN

// USING_DIRECTIVES_SECTION_END
// NAMESPACE_SECTION_BEGIN
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// Link Dialog model
    /// </summary>
    [ViewModel(typeof(ContextActorLinkDialogData))]
    public class ContextActorLinkDialogModel : ValidatingViewModel
    {
        private string _name;
        private ContextActorRelationshipDialogModel _semanticElement;

        public ContextActorLinkDialogModel()
        {
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // String == compares by value, so assigning an equal name returns before Validate
                // and PropertyChanged run.
                if (_name == value) return;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            } // Set
        }

        /// <summary>
        /// Holds a <see cref="ContextActorRelationshipDialogModel"/>.
        /// <para/>Description is unknown.
        /// </summary>
        public ContextActorRelationshipDialogModel SemanticElement
        {
            get
            {
                return _semanticElement;
            }
            set
            {
                // Identity check: the same instance is ignored, but a distinct instance with equal
                // contents is still stored, parented and announced.
                if (ReferenceEquals(_semanticElement, value))
                {
                    return;
                }
                _semanticElement = value;
                if(_semanticElement != null)
                {
                    _semanticElement.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("SemanticElement");
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Derived on each read, never stored: false while no nested model is set,
                // otherwise the nested model's own flag. No PropertyChanged is raised for it here.
                return SemanticElement != null && SemanticElement.IsReadOnly;
            }
        }

        /// <summary>
        /// Both checks pass a null error text, so every setter that calls Validate calls
        /// SetValidationError for both properties, not only its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateSemanticElement();
        }

        private void ValidateName()
        {
            const string errorText = default(string);
            SetValidationError("Name", errorText);
        }

        private void ValidateSemanticElement()
        {
            const string errorText = default(string);
            SetValidationError("SemanticElement", errorText);
        }


        /// <summary>
        /// Adds the nested model to the base list as the field stands, whether or not it has been
        /// set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.Add(_semanticElement);
            return result;
        }

        /// <summary>
        /// Writes the field directly instead of using the property, so no Validate pass and no
        /// PropertyChanged occur. Other property names go to the base class, and every child from
        /// any branch gets this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                case "SemanticElement":
                    _semanticElement = (ContextActorRelationshipDialogModel) childViewModel;
                        break;
                default:
                    base.AddChild(childViewModel, propertyName);
                        break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedData = (ContextActorLinkDialogData)viewData;
            Name = typedData.Name;
            // The data's nested object is turned into a view model by ViewModelFactory with this
            // as owner; a null in the data clears the child.
            SemanticElement = typedData.SemanticElement != null ? ViewModelFactory.GetOrCreate<ContextActorRelationshipDialogModel>(this, typedData.SemanticElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedData = (ContextActorLinkDialogData)viewData;
            typedData.Name = Name;
            typedData.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<ContextActorRelationshipDialogData>() : null;
        }

        /// <summary>
        /// Iterator: EntityId is read when the sequence is enumerated, and yields nothing while it
        /// is null.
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
// NAMESPACE_SECTION_END
