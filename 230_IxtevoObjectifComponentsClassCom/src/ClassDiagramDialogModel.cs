using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// Model that contains information about the ClassDiagramDialog
    /// It is used as DataModel for the data table ClassDiagramDialog
    /// </summary>
    [ViewModel(typeof(ClassDiagramDialogData))]
    public class ClassDiagramDialogModel : ValidatingViewModel, IDialogModel
   {
        private String _name;
        private Boolean _openDiagram;
        private String _diagramDescription;
        private String _tabPositionSettings;
        private Boolean _isReadOnly;
        /// <summary>
        /// Diagram can be placed on any number of so called diagram contexts.
        /// Utilization examples: Activity Diagram could be placed along an Operation. Relation Diagram could be placed along a Class, etc.
        /// Casually, a diagram of any type can be put to selected Diagram Context. Diagram context is not a unique attribute of a diagram: the same diagram can appear simultaneously on more than one context.
        /// </summary>
        private EntityId _diagramContextId;
        private String _diagramContextName;
        private ElementStateViewModel _element;
        
        /// <summary>
        /// Defines what happens when the user confirms the dialog.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }

        /// <summary>
        /// Tell the model, that validation occurs now
        /// </summary>
        public ClassDiagramDialogModel()
        {
            // Runs every rule once at construction, so a fresh dialog already reports the empty
            // name and the missing stereotype before any property is set.
            this.Validate();
        }

        /// <summary>
        /// stores the name of the DiagramClass
        /// </summary>
        public String Name
        {
            get { return _name; }
            set
            {
                if (this._name != value)
                {
                    this._name = value;
                    // Validation runs before the change notification, so bindings that react to
                    // "Name" already see the updated error state.
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }

        public ElementStateViewModel Element
        {
            get { return _element; }
            set
            {
                if (this._element != value)
                {
                    this._element = value;
                    // The parent link is set only for a non-null element; assigning null just
                    // drops the reference, and validation then reports the missing stereotype.
                    if(_element != null) this._element.SetParentViewModel(this);
                    this.Validate();
                    this.FirePropertyChanged("Element");
                }
            }
        }

        /// <summary>
        /// Performs the data validation for all properties
        /// </summary>
        protected override void Validate()
        {
            // Each helper replaces the error for its own property key, so running all of them
            // after any change also clears errors that no longer apply.
            this.ValidateName();
            this.ValidateElement();
            // The checks from ValidateOpenDiagram down always set a null error, so only Name and
            // Element can ever block the dialog.
            this.ValidateOpenDiagram();
            this.ValidateDiagramDescription();
            this.ValidateTabPositionSettings();
            this.ValidateIsReadOnly();
            this.ValidateProcessResultAction();
            this.ValidateDiagramContextId();
            this.ValidateDiagramContextName();
        }

        /// <summary>
        /// Performs the data validation for Name
        /// </summary>
        private void ValidateName()
        {
            String name = null;
            // Null and "" are treated alike, so a name must have at least one character;
            // whitespace alone passes this check.
            if (String.IsNullOrEmpty(_name))
            {
                name = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            this.SetValidationError("Name", name);
        }

        /// <summary>
        /// Performs the data validation for Element
        /// </summary>
        private void ValidateElement()
        {
            String element = null;
            // Both an absent element and an element without a stereotype id give the same message,
            // keyed to "Element".
            if (_element == null || _element.StereoTypeId == null)
            {
                element = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }
            this.SetValidationError("Element", element);
        }

        
        #region ViewModel
        /// <summary>
        /// Returns the children of this parent ViewModel
        /// </summary>
        /// <returns>List of child ViewModels</returns>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // _element is added even when null, so the returned list can contain a null entry.
            children.Add(_element);
            return children;
        }

        /// <summary>
        /// Add a child (single out of a list)
        /// to the viewmodel with given property name
        /// </summary>
        /// <param name="childViewModel">the child ViewModel to add</param>
        /// <param name="propertyName">the property it is mapped to</param>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    // Assigns the field directly, so no validation and no change notification
                    // happen here, unlike the Element setter.
                    _element = (ElementStateViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs for every property name, including the ones handed to the base class.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copy the values from the view data into this model.
        /// </summary>
        /// <param name="viewData">Source data for the view model</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ClassDiagramDialogData instance = (ClassDiagramDialogData)viewData;

            // Each setter here runs Validate, so loading the data revalidates several times; only
            // the state after the last assignment matters.
            this.Name = instance.Name;
            this.DiagramDescription = instance.DiagramDescription;
            this.TabPositionSettings = instance.TabPositionSettings;
            this.DiagramContextName = instance.DiagramContextName;
            this.DiagramContextId = instance.DiagramContextId;
            // GetOrCreate is used rather than a new model, so a model that already exists for this
            // element data is reused under this parent.
            this.Element = instance.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, instance.Element) : null;
        
            // Version 0 marks a model that has never been loaded before, so the open-after-create
            // option defaults to true only on first load. A reload never forces it back on, and it
            // never turns it off.
            if (Version == 0)
            {
                this.OpenDiagram = true;
            }
        }

        /// <summary>
        /// Copies the content of the view model into the view data
        /// </summary>
        /// <param name="viewData">Destination data for the view model</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            ClassDiagramDialogData instance = (ClassDiagramDialogData)viewData;

            instance.Name = this.Name;
            instance.DiagramDescription = this.DiagramDescription;
            // OpenDiagram and IsReadOnly are not written back; they live only in the model.
            instance.DiagramContextName = this.DiagramContextName;
            instance.DiagramContextId = this.DiagramContextId;
            instance.Element = this.Element?.GetViewData<ElementStateViewData>();
            instance.TabPositionSettings = this.TabPositionSettings;
        }


        /// <summary>
        /// Both this entity and the context entity are observed, so a change to either one can
        /// refresh the dialog.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (DiagramContextId != null)
            {
                yield return DiagramContextId;
            }
        }

        #endregion

        /// <summary>
        /// open the diagram after creating it
        /// </summary>
        public bool OpenDiagram
        {
            get
            {
                return _openDiagram;
            }
            set
            {
                // The value is stored with no equality check and no validation, so every
                // assignment raises the change event, even with the same value.
                this._openDiagram = value;
                this.FirePropertyChanged("OpenDiagram");
            }
        }

        /// <summary>
        /// Performs the data validation for OpenDiagram
        /// </summary>
        private void ValidateOpenDiagram()
        {
            String openDiagram = null;
            this.SetValidationError("OpenDiagram", openDiagram);
        }

        /// <summary>
        /// Description of the DiagramController (displayed in DiagramController header)
        /// </summary>
        public String DiagramDescription
        {
            get
            {
                return _diagramDescription;
            }
            set
            {
                if (_diagramDescription != value)
                {
                    _diagramDescription = value;
                    this.Validate();
                    this.FirePropertyChanged("DiagramDescription");
                }
            }
        }

        /// <summary>
        /// Performs the data validation for DiagramDescription
        /// </summary>
        private void ValidateDiagramDescription()
        {
            String diagramDescription = null;
            this.SetValidationError("DiagramDescription", diagramDescription);
        }

        public String TabPositionSettings
        {
            get
            {
                return _tabPositionSettings;
            }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value; 
                    this.Validate();
                    this.FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        /// <summary>
        /// Performs the data validation for TabPositionSettings
        /// </summary>
        private void ValidateTabPositionSettings()
        {
            String tabPositionSettings = null;
            this.SetValidationError("TabPositionSettings", tabPositionSettings);
        }

        public Boolean IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Changing this flag never triggers validation.
                if (_isReadOnly != value)
                {
                    this._isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Performs the data validation for IsReadOnly
        /// </summary>
        private void ValidateIsReadOnly()
        {
            String isReadOnly = null;
            this.SetValidationError("IsReadOnly", isReadOnly);
        }

        /// <summary>
        /// Performs the data validation for ProcessResultAction
        /// </summary>
        private void ValidateProcessResultAction()
        {
            String processResultAction = null;
            this.SetValidationError("ProcessResultAction", processResultAction);
        }

        /// <summary>
        /// Diagram can be placed on any number of so called diagram contexts. Utilization examples: Activity Diagram could be placed along an Operation. Relation Diagram could be placed along a Class, etc. Casually, a diagram of any type can be put to selected Diagram Context. Diagram context is not a unique attribute of a diagram: the same diagram can appear simultaneously on more than one context.
        /// </summary>
        public EntityId DiagramContextId
        {
            get
            {
                return _diagramContextId;
            }
            set
            {
                EntityId oldVal = this._diagramContextId;
                // Validation always runs, but the change event is raised only when the id really
                // differs, ignoring its version. For example, a new version of the same id is
                // silent, and null to non-null fires.
                this._diagramContextId = value;
                this.Validate();
                // When oldVal is null and the new value is also null, no event is raised. Any
                // non-null old value is compared through EqualsIgnoreVersion, with null as the
                // argument.
                if (oldVal == null && _diagramContextId != null || oldVal != null && !oldVal.EqualsIgnoreVersion(_diagramContextId))
                {
                    this.FirePropertyChanged("DiagramContextId");
                }
            }
        }

        public String DiagramContextName
        {
            get
            {
                return _diagramContextName;
            }
            set
            {
                if (_diagramContextName != value)
                {
                    _diagramContextName = value; 
                    this.Validate();
                    this.FirePropertyChanged("DiagramContextName");
                }
            }
        }

        /// <summary>
        /// Performs the data validation for DiagramContextId
        /// </summary>
        private void ValidateDiagramContextId()
        {
            String diagramContextId = null;
            this.SetValidationError("DiagramContextId", diagramContextId);
        }

        /// <summary>
        /// Performs the data validation for DiagramContextName
        /// </summary>
        private void ValidateDiagramContextName()
        {
            String diagramContextName = null;
            this.SetValidationError("DiagramContextName", diagramContextName);
        }

    }
}
