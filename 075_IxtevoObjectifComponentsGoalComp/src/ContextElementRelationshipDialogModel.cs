/*
 * Edit model for one context element relationship in a dialog, mirrored from and to
 * ContextElementRelationshipDialogData. It holds a description, input and output flags, a name, a
 * caption, tab position settings and a nested ElementViewModel. Every public setter except
 * IsReadOnly reruns the whole Validate pass before raising PropertyChanged, so assigning one
 * property refreshes the error for every key. Only the Name rule can produce an error; the other
 * validators clear their keys. CopyFromViewData pulls values in through the setters and then turns
 * a null name into an empty string. CopyToViewData writes the values back and resolves the element
 * through its own view data.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
    /// <summary>
    /// The attribute binds this model to ContextElementRelationshipDialogData, which both copy
    /// methods cast to.
    /// </summary>
    [ViewModelAttribute(typeof(ContextElementRelationshipDialogData))]
    public class ContextElementRelationshipDialogModel : ValidatingViewModel {
        #region Fields

        /// <summary>
        /// Only _element holds a child model; the rest are plain values. _isReadOnly is not copied
        /// to or from the view data.
        /// </summary>
        private string _description;
        private bool _input;
        private bool _output;
        private string _name;
        private ElementViewModel _element;
        private string _caption;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        #endregion

        #region Constructors

        public ContextElementRelationshipDialogModel() {
        }

        #endregion

        #region Properties

        /// <summary>
        /// String inequality compares by value, so assigning an equal string does nothing: no
        /// validation and no event.
        /// </summary>
        public string Description {
            get {
                return _description;
            }
            set {
                if (_description != value) {
                    var oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// The flag changes only on a real flip. Validate runs before the event, so listeners see
        /// errors that are already updated.
        /// </summary>
        public bool Input {
            get {
                return _input;
            }
            set {
                if (_input != value) {
                    var oldValue = _input;
                    _input = value;
                    Validate();
                    FirePropertyChanged("Input");
                }
            }
        }

        public bool Output {
            get {
                return _output;
            }
            set {
                if (_output != value) {
                    var oldValue = _output;
                    _output = value;
                    Validate();
                    FirePropertyChanged("Output");
                }
            }
        }

        public string Name {
            get {
                return _name;
            }
            set {
                if (_name != value) {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Reference comparison. A new non-null element is reparented to this model before
        /// validation runs.
        /// </summary>
        public ElementViewModel Element {
            get {
                return _element;
            }
            set {
                if (_element != value) {
                    _element = value;
                    if (_element != null) {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Calls every field rule in turn. Each rule sets the error for its own key, so the full
        /// set is rewritten on every pass.
        /// </summary>
        protected override void Validate() {
            ValidateDescription();
            ValidateInput();
            ValidateOutput();
            ValidateName();
            ValidateElement();
            ValidateCaption();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Clears the Description key. The pass-through validators for Input, Output, Element,
        /// Caption, TabPositionSettings and IsReadOnly do the same for their keys.
        /// </summary>
        private void ValidateDescription()
        {
            string validationError = null;

            SetValidationError("Description", validationError);
        }

        private void ValidateInput()
        {
            string validationError = null;

            SetValidationError("Input", validationError);
        }

        private void ValidateOutput()
        {
            string validationError = null;

            SetValidationError("Output", validationError);
        }

        /// <summary>
        /// Only null counts as missing, so string.Empty passes. The message is fetched from
        /// LocalizationService by resource key.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;

            if (_name == null)  validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");

            SetValidationError("Name", validationError);
        }

        private void ValidateElement()
        {
            string validationError = null;
            SetValidationError("Element", validationError);
        }

        #endregion

        #region Child handling

        /// <summary>
        /// Adds the element field to the list from the base class; a null field adds a null entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_element);
            return children;
        }

        /// <summary>
        /// The Element key stores the child in the field without going through the setter, so
        /// neither Validate nor PropertyChanged runs. The parent link is still set for every child.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    _element = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        #endregion

        #region Copy From/To ViewData

        /// <summary>
        /// Each assignment goes through its setter, so Validate can run up to seven times here,
        /// once for each property whose value changes. Element comes last and is obtained from
        /// ViewModelFactory.GetOrCreate, with this model passed as the first argument.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData) {
            var contextElementRelationshipDialogData = (ContextElementRelationshipDialogData)viewData;
            Description = contextElementRelationshipDialogData.Description;
            Input = contextElementRelationshipDialogData.Input;
            Output = contextElementRelationshipDialogData.Output;
            Name = contextElementRelationshipDialogData.Name;
            Caption = contextElementRelationshipDialogData.Caption;
            TabPositionSettings = contextElementRelationshipDialogData.TabPositionSettings;
            // Null element data leaves the child null rather than creating an empty model.
            Element = contextElementRelationshipDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, contextElementRelationshipDialogData.Element) : null;

            // A null name from the data becomes empty. It is written to the field directly, so no
            // PropertyChanged is raised for it.
            if (_name == null) _name = string.Empty;
        }

        /// <summary>
        /// Writes back every copied value. The element travels as ElementViewData from the child's
        /// GetViewData, or as null when there is no child.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData) {
            var contextElementRelationshipDialogData = (ContextElementRelationshipDialogData)viewData;
            contextElementRelationshipDialogData.Description = Description;
            contextElementRelationshipDialogData.Input = Input;
            contextElementRelationshipDialogData.Output = Output;
            contextElementRelationshipDialogData.Name = Name;
            contextElementRelationshipDialogData.Caption = Caption;
            contextElementRelationshipDialogData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            contextElementRelationshipDialogData.TabPositionSettings = TabPositionSettings;
        }

        #endregion

        /// <summary>
        /// Reports only this model's own id, when it has one.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            if (EntityId != null) yield return EntityId;
        }
        /// <summary>
        /// Same guard as the other string setters: an equal value is ignored, and a new one
        /// validates and then notifies.
        /// </summary>
        public string Caption {
            get {
                return _caption;
            }
            set {
                if (_caption != value) {
                    var oldValue = _caption;
                    _caption = value;
                    Validate();
                    FirePropertyChanged("Caption");
                }
            }
        }

        private void ValidateCaption()
        {
            string validationError = null;

            SetValidationError("Caption", validationError);
        }
        /// <summary>
        /// Treated as an opaque string here: it is stored, validated by a rule that clears its key,
        /// and copied both ways unchanged.
        /// </summary>
        public string TabPositionSettings {
            get {
                return _tabPositionSettings;
            }
            set {
                if (_tabPositionSettings != value) {
                    var oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string validationError = null;

            SetValidationError("TabPositionSettings", validationError);
        }
        /// <summary>
        /// Raises the change event without validating. The flag lives only in the model.
        /// </summary>
        public bool IsReadOnly {
            get {
                return _isReadOnly;
            }
            set {
                if (_isReadOnly != value) {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError("IsReadOnly", validationError);
        }

    }
}
