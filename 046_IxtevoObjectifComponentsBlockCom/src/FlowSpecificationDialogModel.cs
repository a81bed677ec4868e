/*
 * Backs the dialog for editing a flow specification, holding its name, description and tab
 * position data, plus an element state child model and a dialog settings child model. The model is
 * filled from a FlowSpecificationDialogData through its setters and written back by
 * CopyToViewData. Child models are created through ViewModelFactory and turned back into data with
 * GetViewData. Every setter except IsReadOnly runs Validate, which repeats all checks, and only
 * the name check can produce an error. The custom dialog width and height come from the dialog
 * settings child and default to 0.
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
    /// Dialogmodell eines Datenflusses
    /// </summary>   
    [ViewModel(typeof(FlowSpecificationDialogData))]  
    public class FlowSpecificationDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel
    {
        private string _name;
        private string _description;
        private string _tabPositionSettings;
        /// <summary>
        /// Child holding the element state. The Element setter, AddChild and CopyFromViewData
        /// assign it, and GetChildren reports it.
        /// </summary>
        private ElementStateViewModel _element;
        private Boolean _isReadOnly;
        
        /// <summary>
        /// Source of the custom dialog width and height. While it is null, both getters at the end
        /// of the class return 0.
        /// </summary>
        private DialogSettingsViewModel _dialogSettings;   
        
        /// <summary>
        /// Eine Aktion, welche nach Erfolg des Dialogs ausgeführt soll.
        /// </summary>
        public Action<ViewModel> ProcessResultAction { get; set; }
    
        public FlowSpecificationDialogModel()  { }

        /// <summary>
        /// Der Name des semantischen Elements
        /// </summary>
        public String Name
        {
           get { return _name; }
           set {
                // The guard skips validation and the event when the name is unchanged.
                if (_name != value)
                {
                    String oldValue = _name;
                    _name = value;
                    // Validation runs before the change event, so listeners reacting to the event
                    // already see the updated name error.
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
             // Runs all checks on every change. Only ValidateName depends on state; the other
             // checks always pass null.
             ValidateName();
             ValidateElement();
             ValidateDescription();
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
             // = null records the localized message under the key Name.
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
            FlowSpecificationDialogData myViewData = (FlowSpecificationDialogData) viewData;

            // Values go through the setters, so each value that differs from the current state
            // runs Validate and raises its change event.
            Name = myViewData.Name;
            Description = myViewData.Description;
            TabPositionSettings = myViewData.TabPositionSettings;
            // Nested element data becomes an ElementStateViewModel through
            // ViewModelFactory.GetOrCreate, with this model passed in. Null data clears the child.
            Element = myViewData.Element != null
                ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, myViewData.Element)
                : null;
            // Dialog settings are handled the same way. A null here makes the custom width and
            // height fall back to 0.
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
            // The cast throws InvalidCastException if the target is not a
            // FlowSpecificationDialogData.
            FlowSpecificationDialogData myViewData = (FlowSpecificationDialogData) viewData;

            // Writes back every field that CopyFromViewData reads. IsReadOnly is in neither
            // method.
            myViewData.Name = Name;
            myViewData.Description = Description;
            // Child models are turned back into view data through GetViewData. A missing child
            // gives null data.
            myViewData.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            myViewData.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
            myViewData.TabPositionSettings = TabPositionSettings;
         }
        
        /// <summary>
        /// Entity-Id für diese ViewModelklasse
        /// </summary>
        /// <returns>EntityIds</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
           // Only the model's own id is reported, and only when it is set.
           if(EntityId != null) yield return EntityId;
        }

       /// <summary>
        ///  Das Element.
        /// </summary>
        public ElementStateViewModel Element
        {
           get { return _element; }
           set {
                // Compares references. A new instance is given this model as its parent before
                // validation and notification.
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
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
             
             // The error is always null, so the Element entry never gets an error in this model.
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
             // Writes the backing fields directly, so attaching a child here runs no validation
             // and raises no change event.
             switch (propertyName)
             {
                 case "Element":
                     _element = (ElementStateViewModel)childViewModel;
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
        /// Die ausführliche Beschreibung.
        /// </summary>
        public String Description
        {
           get { return _description; }
           set {
                // Same guard as Name: an unchanged description causes no validation and no event.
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
             
             SetValidationError("ProcessResultAction", error);
         }

        /// <summary>
        /// Dialog-Einstellungen
        /// </summary>
        public DialogSettingsViewModel DialogSettings
        {
           get { return _dialogSettings; }
           set {
                // Compares references. A new settings instance is linked to this model as its
                // parent, and the custom size getters read from it from then on.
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
        /// Returns the width saved in the dialog settings, or 0 when no settings are attached.
        /// </summary>
        [PublicAPI]
        public long GetCustomWidth() => _dialogSettings?.Width ?? 0;

        /// <summary>
        /// Returns the height from the dialog settings, with the same fallback to 0.
        /// </summary>
        [PublicAPI]
        public long GetCustomHeight() => _dialogSettings?.Height ?? 0;
    }
}
