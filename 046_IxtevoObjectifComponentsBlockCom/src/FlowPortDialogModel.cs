/*
 * Backs the dialog for editing a flow port: it holds the direction flags, conjugation, name,
 * description, atomic flag, tab position data, the port type as both a name and an id, and two
 * child models for the element and the dialog settings. CopyFromViewData fills the model from a
 * FlowPortDialogData through the property setters, and CopyToViewData writes the current state
 * back into one. Every setter except IsReadOnly runs Validate, which re-runs all per-property
 * checks before the property-changed event fires. Direction is not stored; it is derived from the
 * In and Out flags. Child models are linked to this model as their parent both by their setters
 * and by AddChild.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Dialog-Model zur Steuerung des Dialog für Schnittstellen
    /// </summary>   
    [ViewModel(typeof(FlowPortDialogData))]  
    public class FlowPortDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        /// <summary>
        /// Backing flags for the direction. Direction combines them, and its getter may force _in
        /// to true.
        /// </summary>
        private Boolean _in;
        private Boolean _out;
        private Boolean _isConjugated;
        private String _name;
        private String _typeName;
        /// <summary>
        /// Id of the port type. The TypeId setter compares it with EqualsIgnoreVersion, and
        /// GetObservedEntityIds reports it next to the model's own id.
        /// </summary>
        private EntityId _typeId;
        private ElementViewModel _element;
        private String _description;
        private Boolean _isAtomic;
        private String _tabPositionSettings;
        private Boolean _isReadOnly;
        
        /// <summary>
        /// Source of the custom dialog width and height. While it is null, GetCustomWidth and
        /// GetCustomHeight both return 0.
        /// </summary>
        private DialogSettingsViewModel _dialogSettings;   
        
        /// <summary>
        /// Eine Aktion, welche nach Erfolg des Dialogs ausgeführt soll.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }
    
        public FlowPortDialogModel()  { }
        
        /// <summary>
        /// Berechnete Eigenschaft
        /// </summary>
        public FlowDirectionKind Direction
        {
            // Derived from the flags in this order: both set gives Inout, only Out gives Out, and
            // anything else gives In. When neither flag is set the getter assigns In = true as a
            // side effect, so reading Direction can change state. For example, with In=false and
            // Out=false the getter returns In, leaves In=true, runs Validate and raises the change
            // event for In.
            get
            {
                if (In && Out)
                {
                    return FlowDirectionKind.Inout;
                }
                if (Out)
                {
                    return FlowDirectionKind.Out;
                }
                if (!In)
                {
                    // Beide Eigenschaften sind auf false gesetzt oder noch nicht initialisiert.
                    // Das ist fachlich nicht gültig, daher wird die Schnittstelle als eingehend markiert.
                    In = true;
                }
                return FlowDirectionKind.In;
            }
            // Writes both flags through their setters, so change events go out for In and Out,
            // never for Direction. Any value other than the three named kinds leaves both flags as
            // they are.
            set
            {
                if (value == FlowDirectionKind.Inout)
                {
                    In = true;
                    Out = true;
                }
                else if (value == FlowDirectionKind.In)
                {
                    In = true;
                    Out = false;
                }
                else if (value == FlowDirectionKind.Out)
                {
                    Out = true;
                    In = false;
                }
            }
        }

        /// <summary>
        /// Datenfluss hat die Richtung "Eingehend"
        /// </summary>
        public Boolean In
        {
           get { return _in; }
           set {
                // The guard skips validation and the event when the value is unchanged. All the
                // simple setters in this model use the same pattern.
                if (_in != value)
                {
                    Boolean oldValue = _in;
                    _in = value;
                    // Validation runs before the change event, so listeners reacting to the event
                    // already see the updated error state.
                    Validate();
                    FirePropertyChanged("In");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft In
          /// </summary>
         private void ValidateIn()
         {
            String error = null;
            
            // The error is always null, so In never gets an error from this check.
            SetValidationError("In", error);
         }

        /// <summary>
        /// Datenfluss hat die Richtung "Ausgehend"
        /// </summary>
        public Boolean Out
        {
           get { return _out; }
           set {
                if (_out != value)
                {
                    Boolean oldValue = _out;
                    _out = value;
                    Validate();
                    FirePropertyChanged("Out");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft Out
          /// </summary>
         private void ValidateOut()
         {
            String error = null;
            
            SetValidationError("Out", error);
         }

        /// <summary>
        /// Kennzeichnet konjugierte Datenflüsse
        /// </summary>
        public Boolean IsConjugated
        {
           get { return _isConjugated; }
           set {
                if (_isConjugated != value)
                {
                    Boolean oldValue = _isConjugated;
                    _isConjugated = value;
                    Validate();
                    FirePropertyChanged("IsConjugated");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft IsConjugated
          /// </summary>
         private void ValidateIsConjugated()
         {
            String error = null;
            
            SetValidationError("IsConjugated", error);
         }

        /// <summary>
        /// Der Name des semantischen Elements
        /// </summary>
        public String Name
        {
           get { return _name; }
           set {
                if (_name != value)
                {
                    String oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
           }
         }

         /// <summary>
         /// Führt alle Validierungen dieses ViewModels aus
         /// </summary>
         protected override void Validate()
         {
             // Runs every check on each call, so a change to any one property re-evaluates all of
             // them. Only ValidateName and ValidateElement can produce an error, and both depend
             // solely on _name. An empty name therefore flags both the Name entry and the Element
             // entry.
             ValidateIn();
             ValidateOut();
             ValidateIsConjugated();
             ValidateName();
             ValidateTypeName();
             ValidateTypeId();
             ValidateElement();
             ValidateDirection();
             ValidateDescription();
             ValidateIsAtomic();
             ValidateTabPositionSettings();
             ValidateIsReadOnly();
             ValidateProcessResultAction();
             ValidateDialogSettings();
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft Name
          /// </summary>
         private void ValidateName()
         {
             String error = null;

             // Null and empty names fail, but a name made only of spaces passes. For example, Name
             // = "" records the localized message under the key Name.
             if (String.IsNullOrEmpty(_name))
             {
                 error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
             }

             SetValidationError("Name", error);
         }
	     /// <summary>
         /// Überschreibt Methode CopyFromViewData von Basisklasse ValidatingViewModel
         /// </summary>
         /// <param name="viewData">Datenquelle</param>
         protected override void CopyFromViewData(ViewData viewData)
         {
            // The cast throws InvalidCastException if this method is given any other ViewData
            // type.
            FlowPortDialogData myViewData = (FlowPortDialogData) viewData;

            // Values go through the setters, so each value that differs from the current state
            // runs Validate and raises its change event. In is assigned before Out, and Direction
            // then follows from both flags.
            In = myViewData.In;
            Out = myViewData.Out;
            IsConjugated = myViewData.IsConjugated;
            Name = myViewData.Name;
            Description = myViewData.Description;
            IsAtomic = myViewData.IsAtomic;
            TabPositionSettings = myViewData.TabPositionSettings;
            TypeName = myViewData.TypeName;
            // The TypeId setter has no equality guard, so this assignment always runs Validate,
            // even when the id is unchanged.
            TypeId = myViewData.TypeId;

            // Nested element data becomes a child model through ViewModelFactory.GetOrCreate, with
            // this model passed in. Null data clears the child.
            Element = myViewData.Element != null
                ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, myViewData.Element)
                : null;
            // Dialog settings follow the same rule as the element. A null here makes
            // GetCustomWidth and GetCustomHeight return 0.
            DialogSettings = myViewData.DialogSettings != null
                ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, myViewData.DialogSettings)
                : null;
         }

         /// <summary>
         /// Überschreibt Methode CopyToViewData von Basisklasse ValidatingViewModel
         /// </summary>
         /// <param name="viewData">Ziel für das Kopieren</param>
         protected override void CopyToViewData(ViewData viewData)
         {
            // The cast throws InvalidCastException if the target is not a FlowPortDialogData.
            FlowPortDialogData myViewData = (FlowPortDialogData) viewData;

            // Direction is not written as its own value; it travels only as the In and Out flags.
            myViewData.In = In;
            myViewData.Out = Out;
            myViewData.IsConjugated = IsConjugated;
            myViewData.Name = Name;
            myViewData.Description = Description;
            myViewData.IsAtomic = IsAtomic;
            myViewData.TypeName = TypeName;
            myViewData.TypeId = TypeId;
            // Child models are turned back into view data through GetViewData. A missing child
            // gives null data.
            myViewData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            myViewData.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            myViewData.TabPositionSettings = TabPositionSettings;
         }
        
        /// <summary>
        /// Entity-Id für diese ViewModelklasse
        /// </summary>
        /// <returns>EntityIds</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
           // Yields the model's own id and the port type's id, skipping whichever is null. The
           // result can therefore hold two, one or no ids.
           if(EntityId != null) yield return EntityId;
           if(TypeId != null) yield return TypeId;
        }

        /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft TypeName
          /// </summary>
        private void ValidateTypeName()
         {
             String error = null;
             
             SetValidationError("TypeName", error);
         }
        /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft TypeId
          /// </summary>
         private void ValidateTypeId()
         {
             String error = null;
             
             SetValidationError("TypeId", error);
         }
         
        /// <summary>
        /// Display name of the port type, kept apart from TypeId. It is also set through
        /// SetTypeName.
        /// </summary>
        public String TypeName {
           get { return _typeName; }
           set {
                if (_typeName != value) {
                    String oldValue = _typeName;
                    _typeName = value;
                    Validate();
                    FirePropertyChanged("TypeName");
                }
           }
         }
       
        /// <summary>
        ///   Die EntityId des Schnittstellentyps.
        /// </summary>
        public EntityId TypeId {
           get { return _typeId; }
           set {
                // Unlike the other setters, this one has no early exit: the field is replaced and
                // Validate runs on every assignment, even with an equal value.
                EntityId oldValue = _typeId;
                _typeId = value;
                Validate();
                // The event fires when an id appears where there was none, or when the old id
                // differs from the new one by EqualsIgnoreVersion. Two ids that differ only in
                // their version therefore raise no event.
                if((oldValue == null && _typeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_typeId)))
                {
                    FirePropertyChanged("TypeId");
                }
           }
         }

        [PublicAPI]
        internal void SetTypeName(String name)
        {
            // Assigns through the property, so the usual guard, validation and change event apply.
            TypeName = name;
            
            // Invokes only local Validate-function

            Validate();
        }

        /// <summary>
        ///  Das semantische Element der Schnittstelle.
        /// </summary>
        public ElementViewModel Element
        {
           get { return _element; }
           set {
                // Compares references, so assigning the same instance again does nothing.
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
                        // Links the new child back to this model before validation and
                        // notification.
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft Element
          /// </summary>
         private void ValidateElement()
         {
             String error = null;
             
             if (String.IsNullOrEmpty(_name))
             {
                 error = "Der Name ist erforderlich.";
             }

             SetValidationError("Element", error);
         }
	     /// <summary>
         /// Ermittelt und erzeugt a) alle Child-ViewModelInstanzen dieses ViewModels und b) deren Child-Instanzen (rekursiv)
         /// </summary>
         /// <returns>Liste aller Child-ViewModelInstanzen</returns>
         protected override List<ViewModel> GetChildren()
         {
             // Appends the element field and the dialog settings field, as they currently are, to
             // the list from the base class.
             var children = base.GetChildren();
             children.Add(_element);
             children.Add(_dialogSettings);
             return children;
         }
         
         /// <summary>
         /// Fügt eine Child-Instanz zu dem semantischen Modell hinzu
         /// </summary>
         /// <param name="childViewModel">Das Child-ViewModel</param>
         /// <param name="propertyName">Der komplexe Eigenschaftsname</param>
         protected override void AddChild(ViewModel childViewModel, string propertyName)
         {
             // Writes the backing field directly instead of going through the property, so
             // attaching a child here runs no validation and raises no change event.
             switch (propertyName)
             {
                 case "Element":
                     _element = (ElementViewModel)childViewModel;
                     break;
                 case "DialogSettings":
                     _dialogSettings = (DialogSettingsViewModel)childViewModel;
                     break;
                 default:
                     // Property names other than Element and DialogSettings are handled by the
                     // base class.
                     base.AddChild(childViewModel, propertyName);
                     break;
             }
             // Every child gets this model as its parent, including children handled by the base
             // class.
             childViewModel.SetParentViewModel(this);
         }
        /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft Direction
          /// </summary>
         private void ValidateDirection()
         {
             String error = null;
             
             SetValidationError("Direction", error);
         }

        /// <summary>
        /// Die ausführliche Beschreibung.
        /// </summary>
        public String Description
        {
           get { return _description; }
           set {
                if (_description != value)
                {
                    String oldValue = _description;
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft Description
          /// </summary>
         private void ValidateDescription()
         {
             String error = null;
             
             SetValidationError("Description", error);
         }
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft IsFlowDirectionEnabled
          /// </summary>
         private void ValidateIsFlowDirectionEnabled()
         {
            String error = null;
            
            SetValidationError("IsFlowDirectionEnabled", error);
         }
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft IsConjugatedEnabled
          /// </summary>
         private void ValidateIsConjugatedEnabled()
         {
            String error = null;
            
            SetValidationError("IsConjugatedEnabled", error);
         }

        /// <summary>
        /// Macht die Schnittstelle atomar, bei Schnittstellen-Lifelines ist der Wert immer true
        /// und somit atomar nicht editierbar.
        /// </summary>
        public Boolean IsAtomic
        {
           get { return _isAtomic; }
           set {
                if (_isAtomic != value)
                {
                    Boolean oldValue = _isAtomic;
                    _isAtomic = value;
                    Validate();
                    FirePropertyChanged("IsAtomic");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft IsAtomic
          /// </summary>
         private void ValidateIsAtomic()
         {
            String error = null;
            
            SetValidationError("IsAtomic", error);
         }

        /// <summary>
        /// Serialisierten Zusatzinformation zur Sortierung gemischte Nutzung eingehender
        /// und ausgehender Datenflüsse auf der rechten Tab-Eite des Rahmens für Blöcke
        /// </summary>
        public String TabPositionSettings
        {
           get { return _tabPositionSettings; }
           set {
                if (_tabPositionSettings != value)
                {
                    String oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft TabPositionSettings
          /// </summary>
         private void ValidateTabPositionSettings()
         {
             String error = null;
             
             SetValidationError("TabPositionSettings", error);
         }

        /// <summary>
        /// Minimiert die öffnenden Popups, sowie Schaltflächen werden ausgeblendet
        /// </summary>
        public Boolean IsReadOnly
        {
           get { return _isReadOnly; }
           set {
                // Unlike the other setters, this one does not run Validate; it only raises the
                // change event.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft IsReadOnly
          /// </summary>
         private void ValidateIsReadOnly()
         {
             String error = null;
             
             SetValidationError("IsReadOnly", error);
         }
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft ProcessResultAction
          /// </summary>
         private void ValidateProcessResultAction()
         {
             String error = null;
             
             // The error is always null, so ProcessResultAction never gets an error from this
             // check.
             SetValidationError("ProcessResultAction", error);
         }

        /// <summary>
        /// Dialog-Einstellungen
        /// </summary>
        public DialogSettingsViewModel DialogSettings
        {
           get { return _dialogSettings; }
           set {
                if (_dialogSettings != value)
                {
                    _dialogSettings = value;
                    if (_dialogSettings != null)
                    {
                        _dialogSettings.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("DialogSettings");
                }
           }
         }
        
         /// <summary>
          /// Ausgeerbeitete Validierung für Zuweisung an Eigenschaft DialogSettings
          /// </summary>
         private void ValidateDialogSettings()
         {
             String error = null;
             
             SetValidationError("DialogSettings", error);
         }

        /// <summary>
        /// Returns the width saved in the dialog settings, or 0 when no settings child is attached.
        /// For example, a model loaded from data without DialogSettings reports 0.
        /// </summary>
        [PublicAPI]
        public long GetCustomWidth() => _dialogSettings?.Width ?? 0;

        /// <summary>
        /// Returns the height from the dialog settings, with the same fallback to 0 when no
        /// settings are attached.
        /// </summary>
        [PublicAPI]
        public long GetCustomHeight() => _dialogSettings?.Height ?? 0;
    }
}
