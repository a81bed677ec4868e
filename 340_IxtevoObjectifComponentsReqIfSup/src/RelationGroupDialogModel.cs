/*
 * Holds the state behind a relation group dialog: its name, description, tab positions, an element
 * state child, source and target specification ids and names, a list of spec relation references
 * and the dialog settings. CopyFromViewData fills the model from a RelationGroupDialogData and
 * CopyToViewData writes it back. A setter that changes a value reruns Validate, which recomputes
 * the error of every validated property and not only the one that changed. Child view models come
 * in through AddChild, the Element and DialogSettings setters or
 * CreateItemInSpecRelationReferences, and each is given this model as parent; GetChildren hands
 * them back to the base class. GetObservedEntityIds reports the model's own entity and both
 * specification ids, and the DialogSettings size backs the resizable dialog interface.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    /// RelationGroupDialog View's view model class.
    /// </summary>
    [ViewModel(typeof(RelationGroupDialogData))]
	public class RelationGroupDialogModel : ValidatingViewModel,IResizableDialogModel
    {

        #region Methods
        
        #region Fields/Properties


        /// <summary>
        /// A plain auto-property: setting it raises no change notification, does not rerun Validate
        /// and is never copied to or from view data, and ValidateSelectedRelationship always passes
        /// a null message for it.
        /// </summary>
        public ViewModel SelectedRelationship {get; set;}

        private bool _isReadOnly;
        /// <summary>
        /// Sets the relation group editability.
        /// </summary>
        public bool IsReadOnly
        {
            get 
            { 
                return this._isReadOnly; 
            }
            set
            {
                // Unlike the other editable values, this setter does not call Validate; it raises
                // IsReadOnly only when the flag actually flips.
                if((this._isReadOnly != value))
                {
                    this._isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private string _description;
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    string oldValue = _description;
                    _description = value;
                    // Errors are recomputed before the notification fires, so when Description is
                    // raised the validation state already reflects the new text.
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }
        
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Strings compare by value, so assigning the same text again neither validates nor
                // notifies; a null or empty name makes ValidateName record the name-is-empty
                // message.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _tabPositionSettings;
        public string TabPositionSettings
        {
            get
            {
                return _tabPositionSettings;
            }
            set
            {
                if (_tabPositionSettings != value)
                {
                    string oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private ElementStateViewModel _element;
        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Comparison is by reference; a newly assigned element gets this model as parent,
                // while assigning null skips that call and leaves Validate to report the missing
                // stereotype.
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
        #endregion

        public RelationGroupDialogModel()
        {
            // The read-only wrapper sits over the same private collection, so items added through
            // CreateItemInSpecRelationReferences, AddChild or CopyFromViewData show up in
            // SpecRelationReferences without copying, while outside code cannot add or remove.
            SpecRelationReferences = new ReadOnlyObservableCollection<SpecRelationReferenceViewModel>(_specRelationReferences);
            ObserveChildren(_specRelationReferences);
        }
        
        #region Validations
        
        //BEGIN_EXCLUDE_CODE
        protected override void Validate()
        {
            // Every validator runs on each call, whichever property changed, so all errors are
            // refreshed together; only Name, Element, SourceSpecificationId and
            // TargetSpecificationId can yield a message, the others always pass null.
            ValidateDescription();
            ValidateName();
            ValidateTabPositionSettings();
            ValidateElement();
            ValidateIsReadOnly();
            ValidateSourceSpecificationId();
            ValidateSourceSpecificationName();
            ValidateTargetSpecificationName();
            ValidateTargetSpecificationId();
            ValidateSpecRelationReferences();
            ValidateSelectedRelationship();
            ValidateDialogSettings();
        }
        
        private void ValidateDescription()
        {
            string validationMessage = null;
    
            string propertyName= "Description";
              SetValidationError(propertyName, validationMessage);
        }

        private void ValidateName()
        {
            string validationMessage = null;
            // IsNullOrEmpty lets whitespace through: a name of "  " raises no error, while "" or
            // null does.
            if (string.IsNullOrEmpty(_name))
            {
                validationMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            
            string propertyName= "Name";
            SetValidationError(propertyName, validationMessage);
        }

        private void ValidateTabPositionSettings()
        {
            string validationMessage = null;
    
            string propertyName= "TabPositionSettings";
            SetValidationError(propertyName, validationMessage);
        }

        private void ValidateElement()
        {
            string validationMessage = null;
            // The null check comes first and short-circuits, so a missing element and an element
            // without a stereotype id both end in the same message without dereferencing null.
            if (_element == null || _element.StereoTypeId == null)
            {
                validationMessage = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }
    
            string propertyName= "Element";
            SetValidationError(propertyName, validationMessage);
        }

        //END_EXCLUDE_CODE

        protected override List<ViewModel> GetChildren()
        {
            // The two single children are added as they are, so while Element or DialogSettings is
            // unset the list holds a null entry in its place.
            var children = base.GetChildren();
            children.Add(_element);
            children.AddRange(_specRelationReferences);
            children.Add(_dialogSettings);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Fields are assigned directly, bypassing the setters, so a child added here triggers
            // neither Validate nor a property change; a child of the wrong type makes the cast
            // throw.
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else if (propertyName == "SpecRelationReferences")
            {
                _specRelationReferences.Add((SpecRelationReferenceViewModel)childViewModel);
            }
            else if(propertyName == "DialogSettings")
            {
                 _dialogSettings = (DialogSettingsViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, including children handed on to the base class, so each child
            // ends up with this model as parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if any other view data type is passed. Each assignment below goes
            // through its setter, so Validate runs repeatedly on a partly filled model and only
            // the state after the last line counts.
            var viewDataTyped = (RelationGroupDialogData)viewData;

            Description = viewDataTyped.Description;
            Name = viewDataTyped.Name;
            TabPositionSettings = viewDataTyped.TabPositionSettings;
            // The two id setters validate on every assignment, even when the same id is set again.
            SourceSpecificationId = viewDataTyped.SourceSpecificationId;
            SourceSpecificationName = viewDataTyped.SourceSpecificationName;
            TargetSpecificationName = viewDataTyped.TargetSpecificationName;
            TargetSpecificationId = viewDataTyped.TargetSpecificationId;
            // Element and DialogSettings are obtained from ViewModelFactory with this model as
            // owner, or set to null when the view data has none.
            Element = viewDataTyped.Element != null ? ViewModelFactory.GetOrCreate<Objectif.Components.CoreComponent.CoreViewModels.ElementStateViewModel>(this, viewDataTyped.Element) : null;

            // The references are filled through the collection helper rather than a setter, so
            // this step alone does not rerun Validate.
            _specRelationReferences.CopyFromViewDataCollection<Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.SpecRelationReferenceViewData>(this, viewDataTyped.SpecRelationReferences);
            DialogSettings = viewDataTyped.DialogSettings != null ? ViewModelFactory.GetOrCreate<Objectif.Components.CoreComponent.CoreViewModels.DialogSettingsViewModel>(this, viewDataTyped.DialogSettings) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (RelationGroupDialogData)viewData;

            viewDataTyped.Description = Description;
            viewDataTyped.Name = Name;
            // Child view models are turned back into their own view data types, and a missing
            // child becomes null in the view data.
            viewDataTyped.Element = Element != null ? Element.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>() : null ;

            viewDataTyped.SpecRelationReferences = _specRelationReferences.GetViewDataCollection<Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas.SpecRelationReferenceViewData>();
            viewDataTyped.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<Objectif.Components.CoreComponent.CoreViewDatas.DialogSettingsViewData>() : null;
            viewDataTyped.TabPositionSettings = TabPositionSettings;
            viewDataTyped.SourceSpecificationId = SourceSpecificationId;
            viewDataTyped.TargetSpecificationId = TargetSpecificationId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so a dialog with only a source specification set yields its
            // own EntityId (when present) and that source id.
            if(EntityId != null)
            {
                yield return EntityId;
            }
            if (SourceSpecificationId != null)
            {
                yield return SourceSpecificationId;
            }
            if (TargetSpecificationId != null)
            {
                yield return TargetSpecificationId;
            }

        }
        
        private void ValidateIsReadOnly()
        {
            string validationMessage = null;
    
            string propertyName= "IsReadOnly";
            this.SetValidationError(propertyName, validationMessage);
        }
        private EntityId _sourceSpecificationId;
        public EntityId SourceSpecificationId
        {
            get
            {
                return _sourceSpecificationId;
            }
            set
            {
                // Unlike the string setters, assignment and Validate happen on every call; only
                // the notification depends on whether the id really changed.
                EntityId oldValue = _sourceSpecificationId;
                _sourceSpecificationId = value;
                Validate();

                // The notification compares ids without their version: null to an id fires; an id
                // to the same id at another version does not; null to null does not.
                if ((oldValue == null && _sourceSpecificationId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceSpecificationId)))
                {
                    FirePropertyChanged("SourceSpecificationId");
                }
            }
        }

        private string _sourceSpecificationName;
        public string SourceSpecificationName
        {
            get
            {
                return _sourceSpecificationName;
            }
            set
            {
                if (_sourceSpecificationName != value)
                {
                    string oldValue = _sourceSpecificationName;
                    _sourceSpecificationName = value;
                    Validate();
                    FirePropertyChanged("SourceSpecificationName");
                }
            }
        }

        private string _targetSpecificationName;
        public string TargetSpecificationName
        {
            get
            {
                return _targetSpecificationName;
            }
            set
            {
                if (_targetSpecificationName != value)
                {
                    string oldValue = _targetSpecificationName;
                    _targetSpecificationName = value;
                    Validate();
                    FirePropertyChanged("TargetSpecificationName");
                }
            }
        }

        private EntityId _targetSpecificationId;
        public EntityId TargetSpecificationId
        {
            get
            {
                return _targetSpecificationId;
            }
            set
            {
                EntityId oldValue = _targetSpecificationId;
                _targetSpecificationId = value;
                Validate();

                if ((oldValue == null && _targetSpecificationId != null) || 
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetSpecificationId)))
                {
                    FirePropertyChanged("TargetSpecificationId");
                }
            }
        }

      private void ValidateSourceSpecificationId()
      {

         string validationMessage = null;
         // A missing source specification is the one rule here; its name carries no rule.
         if (_sourceSpecificationId == null)
         {
            validationMessage = LocalizationService.Localize("RelationGroupDialogModel_Validation_SourceSpecificationIsMandatory");
         }

         string propertyName = "SourceSpecificationId";
         SetValidationError(propertyName, validationMessage);
      }

      private void ValidateSourceSpecificationName()
      {

         string validationMessage = null;

         string propertyName = "SourceSpecificationName";
         SetValidationError(propertyName, validationMessage);
      }

      private void ValidateTargetSpecificationName()
      {

         string validationMessage = null;

         string propertyName = "TargetSpecificationName";
         SetValidationError(propertyName, validationMessage);
      }

      private void ValidateTargetSpecificationId()
      {

         string validationMessage = null;
         // Mirrors the source rule: the target id must be set, and a null id records the
         // target-is-mandatory message.
         if (_targetSpecificationId == null)
         {
            validationMessage = LocalizationService.Localize("RelationGroupDialogModel_Validation_TargetSpecificationIsMandatory");
         }

         string propertyName = "TargetSpecificationId";
         SetValidationError(propertyName, validationMessage);
      }

      /// <summary>
      /// The only mutable store for the references; SpecRelationReferences wraps it read-only.
      /// </summary>
      private readonly ViewModelCollection<SpecRelationReferenceViewModel> _specRelationReferences = new ViewModelCollection<SpecRelationReferenceViewModel>();
      public ReadOnlyObservableCollection<SpecRelationReferenceViewModel> SpecRelationReferences { get; private set; }
      /// <summary>
      /// When localInitialization is true the item is built here and initialised with this model's
      /// EntityId and this model as parent; otherwise the base class's InitViewModel creates it.
      /// Either way it is appended and returned, without rerunning Validate.
      /// </summary>
      public SpecRelationReferenceViewModel CreateItemInSpecRelationReferences(bool localInitialization)
      {
          SpecRelationReferenceViewModel newItem;
		  if (localInitialization)
          {
              newItem = new SpecRelationReferenceViewModel();
              newItem.InitNew(EntityId, this);
          }
          else
          {
              newItem = this.InitViewModel<SpecRelationReferenceViewModel>();
          }
          _specRelationReferences.Add(this, newItem);
          return newItem;
      }

      /// <summary>
      /// Removes the item from the backing list; the read-only wrapper reflects the removal.
      /// </summary>
      public void RemoveItemFromSpecRelationReferences(SpecRelationReferenceViewModel item)
      {
          _specRelationReferences.Remove(item);
      }
      
      private void ValidateSpecRelationReferences()
      {

         string validationMessage = null;

         string propertyName = "SpecRelationReferences";
         SetValidationError(propertyName, validationMessage);
      }

      private void ValidateSelectedRelationship()
      {

         string validationMessage = null;

         string propertyName = "SelectedRelationship";
         SetValidationError(propertyName, validationMessage);
      }

      private DialogSettingsViewModel _dialogSettings;
        public DialogSettingsViewModel DialogSettings
        {
            get
            {
                return _dialogSettings;
            }
            set
            {
                // Works like the Element setter: reference comparison, parenting of a non-null
                // value, then Validate, although no rule ever yields a message for DialogSettings.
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

        private void ValidateDialogSettings()
        {
            string validationMessage = null;
    
            string propertyName= "DialogSettings";
            SetValidationError(propertyName, validationMessage);
         }

        public long GetCustomWidth()
        {
            // Returns 0 when no DialogSettings are set, so callers get 0 rather than a null
            // reference error.
            return DialogSettings?.Width ?? default(long);
        }

        public long GetCustomHeight()
        {
            // Same rule as GetCustomWidth: 0 when DialogSettings is null.
            return DialogSettings?.Height ?? default(long);
        }

        #endregion
        #endregion

    }

}
