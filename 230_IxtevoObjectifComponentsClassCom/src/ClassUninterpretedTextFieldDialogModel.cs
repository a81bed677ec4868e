/*
 * Backs a dialog for one uninterpreted text field of a class: its name, text, a read-only flag and
 * a child ElementViewModel. The ElementView setter makes this model the child's parent, AddChild
 * does the same when a child is attached by property name, and GetChildren appends the child to
 * the base list. CopyFromViewData obtains the child through ViewModelFactory.GetOrCreate, and
 * CopyToViewData turns it back into ElementViewData. IsReadOnly is not part of either copy.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using Ixtevo.RiaFramework.RiaViewData;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    [ViewModel(typeof(ClassUninterpretedTextFieldDialogData))]
    public class ClassUninterpretedTextFieldDialogModel : ValidatingViewModel
    {
        public ClassUninterpretedTextFieldDialogModel()
        {
        }


        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }


        private ElementViewModel _elementView;
        /// <summary>
        /// A new non-null element gets this model as its parent before Validate and the change
        /// event run; assigning null just clears the field.
        /// </summary>
        public ElementViewModel ElementView
        {
            get { return _elementView; }
            set
            {
                if (_elementView != value)
                {
                    _elementView = value;
                    if (_elementView != null)
                    {
                        _elementView.SetParentViewModel(this);
                    }
                    Validate();
                    this.FirePropertyChanged("ElementView");
                }
            }
        }

        /// <summary>
        /// Validate both own and children.
        /// </summary>
        protected override void Validate()
        {
            // Calls one null-message validator per property, Text and IsReadOnly included, so none
            // carries an error message afterwards.
            ValidateName();
            ValidateElementView();
            ValidateText();
            ValidateIsReadOnly();
        }

        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        private void ValidateElementView()
        {
            string errorMessage = null;
            SetValidationError("ElementView", errorMessage);
        }

        /// <summary>
        /// Starts from the base list and appends the element view, so it comes after any base
        /// children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_elementView);
            return children;
        }

        /// <summary>
        /// The ElementView case writes the field directly, skipping the setter's Validate and
        /// change event; any other property name goes to the base. Either way this model becomes
        /// the child's parent afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ElementView":
                    _elementView = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }


        /// <summary>
        /// Text is set before ElementView; the element view model comes from
        /// ViewModelFactory.GetOrCreate with this as the first argument, and a null ElementView in
        /// the data clears the property.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassUninterpretedTextFieldDialogData)viewData;
            Name = data.Name;
            Text = data.Text;
            ElementView = data.ElementView != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.ElementView) : null;
        }

        /// <summary>
        /// ViewData may not be in final editable state - this method should copy from view-model to view-data.
        /// Implement according to changes of ViewData in CopyFromViewData"/>
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // The element is converted back through GetViewData<ElementViewData>, or null when no
            // element is set; IsReadOnly is not copied.
            var data = (ClassUninterpretedTextFieldDialogData)viewData;
            data.Name = Name;
            data.ElementView = ElementView != null ? ElementView.GetViewData<ElementViewData>() : null;
            data.Text = Text;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }



        private string _text;
        public string Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    var oldValue = _text;
                    _text = value;
                    Validate();
                    this.FirePropertyChanged("Text");
                }
            }
        }

        private void ValidateText()
        {
            string errorMessage = null;
            SetValidationError("Text", errorMessage);
        }


        private bool _isReadOnly;
        /// <summary>
        /// View-only flag: it notifies on change but, unlike the other setters, skips Validate, and
        /// neither copy method touches it.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string errorMessage = null;
            SetValidationError("IsReadOnly", errorMessage);
        }
    }
}
