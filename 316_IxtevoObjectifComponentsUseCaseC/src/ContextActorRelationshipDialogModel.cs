/*
 * Holds a relationship dialog's caption, description, name, tab position settings and read-only
 * flag, plus a nested ElementViewModel, and converts them to and from a
 * ContextActorRelationshipDialogData. CopyFromViewData pushes each field through its setter and
 * gets the nested model from ViewModelFactory. CopyToViewData writes the fields back and asks the
 * nested model for its ElementViewData. Setters skip unchanged values, rerun Validate and raise
 * PropertyChanged, except IsReadOnly, which only notifies. The read-only flag is not exchanged
 * with the view data in this class.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
// USING_DIRECTIVES_SECTION_BEGIN

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

// USING_DIRECTIVES_SECTION_END
// NAMESPACE_SECTION_BEGIN
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    /// <summary>
    /// A association between actor and use case.
    /// </summary>
    [ViewModel(typeof(ContextActorRelationshipDialogData))]
    public class ContextActorRelationshipDialogModel : ValidatingViewModel
    {
        private string _caption;
        private string _description;
        private string _name;
        private ElementViewModel _element;
        private string _tabPositionSettings;
        /// <summary>
        /// Changed only through IsReadOnly; the link dialog model's IsReadOnly reads it through its
        /// SemanticElement.
        /// </summary>
        private bool _isReadOnly;

        public ContextActorRelationshipDialogModel()
        {
        }

        public string Caption
        {
            get { return _caption; }
            set
            {
                // String == compares contents, so an equal caption skips validation and
                // notification; Description, Name and TabPositionSettings behave the same way.
                if (_caption == value) return;
                _caption = value;
                Validate();
                FirePropertyChanged("Caption");
            } // Set
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value) return;
                _description = value;
                Validate();
                FirePropertyChanged("Description");
            } // Set
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value) return;
                _name = value;
                Validate();
                FirePropertyChanged("Name");
            } // Set
        }

        /// <summary>
        /// Holds a <see cref="ElementViewModel"/>.
        /// <para/>Contains all data of an element.
        /// </summary>
        public ElementViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Identity comparison: the same element instance is ignored, and a new one gets
                // this dialog model as parent before Validate and PropertyChanged.
                if (ReferenceEquals(_element, value))
                {
                    return;
                }
                _element = value;
                if(_element != null)
                {
                    _element.SetParentViewModel(this);
                }
                Validate();
                FirePropertyChanged("Element");
            }
        }

        /// <summary>
        /// Calls six checks, each passing a null error text under its property name. IsReadOnly is
        /// included even though its own setter never calls Validate.
        /// </summary>
        protected override void Validate()
        {
            ValidateCaption();
            ValidateDescription();
            ValidateName();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        private void ValidateCaption()
        {
            const string errorText = default(string);
            SetValidationError("Caption", errorText);
        }

        private void ValidateDescription()
        {
            const string errorText = default(string);
            SetValidationError("Description", errorText);
        }

        private void ValidateName()
        {
            const string errorText = default(string);
            SetValidationError("Name", errorText);
        }

        private void ValidateElement()
        {
            const string errorText = default(string);
            SetValidationError("Element", errorText);
        }


        /// <summary>
        /// Adds the element field to the base list as it stands, whether or not it has been set.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.Add(_element);
            return result;
        }

        /// <summary>
        /// Assigns the field directly, so no Validate pass and no PropertyChanged occur. Other
        /// names go to the base class, and every child from any branch gets this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                case "Element":
                    _element = (ElementViewModel) childViewModel;
                        break;
                default:
                    base.AddChild(childViewModel, propertyName);
                        break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type. The four strings go
        /// through their setters, each change running Validate, and the element is resolved last
        /// through ViewModelFactory; a null element in the data clears the child.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedData = (ContextActorRelationshipDialogData)viewData;
            Caption = typedData.Caption;
            Description = typedData.Description;
            Name = typedData.Name;
            TabPositionSettings = typedData.TabPositionSettings;
            Element = typedData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedData.Element) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var typedData = (ContextActorRelationshipDialogData)viewData;
            typedData.Caption = Caption;
            typedData.Description = Description;
            typedData.Name = Name;
            // The element's data comes from its own GetViewData, or is null when no element is
            // set.
            typedData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            typedData.TabPositionSettings = TabPositionSettings;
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

        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings == value) return;
                _tabPositionSettings = value;
                Validate();
                FirePropertyChanged("TabPositionSettings");
            } // Set
        }

        private void ValidateTabPositionSettings()
        {
            const string errorText = default(string);
            SetValidationError("TabPositionSettings", errorText);
        }

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // There is no Validate call here, so toggling the flag only raises PropertyChanged for
            // this model. The link dialog's derived IsReadOnly gets no notification from this
            // setter.
            set
            {
                if (_isReadOnly == value) return;
                _isReadOnly = value;
                FirePropertyChanged("IsReadOnly");
            } // Set
        }

        private void ValidateIsReadOnly()
        {
            const string errorText = default(string);
            SetValidationError("IsReadOnly", errorText);
        }
    }
}
// NAMESPACE_SECTION_END
