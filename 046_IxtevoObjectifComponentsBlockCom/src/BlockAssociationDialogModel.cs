/*
 * Holds the editable state of a dialog for an association between two blocks: each end's
 * cardinality, role name and navigability, plus a name, a description and tab settings. It also
 * carries block names and ids that are read in, and a nested ElementViewModel. CopyFromViewData
 * fills the properties through the public setters, so each changed value runs Validate and raises
 * a change notification; CopyToViewData writes the editable values back. Through the setters, the
 * two navigability flags are never both true, because turning one on clears the other.
 * GetObservedEntityIds reports the ids this model watches.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   /// <summary>
   /// The attribute pairs this model with BlockAssociationDialogData, the type that both view data
   /// copy methods cast to.
   /// </summary>
   [ViewModel(typeof(BlockAssociationDialogData))]
   public class BlockAssociationDialogModel : ValidatingViewModel
   {
      private string _firstCardinality;
      private string _firstRoleName;
      private bool _firstEndIsNavigable;
      private string _secondCardinality;
      private string _secondRoleName;
      private bool _secondEndIsNavigable;
      private string _firstBlockName;
      private string _secondBlockName;
      private string _name;
      private EntityId _firstBlockId;
      private EntityId _secondBlockId;
      private ElementViewModel _element;

      public BlockAssociationDialogModel()
      {
      }

      public string FirstCardinality
      {
         get
         {
            return _firstCardinality;
         }

         set
         {
            // String != compares contents, so assigning an equal string does nothing: no
            // validation runs and no event fires.
            if (_firstCardinality != value)
            {
               string oldValue = _firstCardinality; 
               _firstCardinality = value;
               // Validation runs before the change event, so a handler of that event already sees
               // the refreshed validation errors.
               Validate();
               FirePropertyChanged("FirstCardinality");
            }
         }
      }

      public string FirstRoleName
      {
         get
         {
            return _firstRoleName;
         }

         set
         {
            if (_firstRoleName != value)
            {
               string oldValue = _firstRoleName; 
               _firstRoleName = value;
               Validate();
               FirePropertyChanged("FirstRoleName");
            }
         }
      }

      public bool FirstEndIsNavigable
      {
         get
         {
            return _firstEndIsNavigable;
         }

         set
         {
            if (_firstEndIsNavigable != value)
            {
               bool oldValue = _firstEndIsNavigable;
               _firstEndIsNavigable = value;

               // The field is written first so that the getter here reads the new value. Example:
               // First false, Second true, then set First = true. Second is set to false and
               // raises SecondEndIsNavigable, then FirstEndIsNavigable is raised. The nested call
               // cannot come back here, because it writes false and so fails its own both-true
               // test.
               if (FirstEndIsNavigable && SecondEndIsNavigable)
               {
                  SecondEndIsNavigable = false;
               }

               Validate();
               FirePropertyChanged("FirstEndIsNavigable");
            }
         }
      }

      public string SecondCardinality
      {
         get
         {
            return _secondCardinality;
         }

         set
         {
            if (_secondCardinality != value)
            {
               string oldValue = _secondCardinality; 
               _secondCardinality = value;
               Validate();
               FirePropertyChanged("SecondCardinality");
            }
         }
      }

      public string SecondRoleName
      {
         get
         {
            return _secondRoleName;
         }

         set
         {
            if (_secondRoleName != value)
            {
               string oldValue = _secondRoleName; 
               _secondRoleName = value;
               Validate();
               FirePropertyChanged("SecondRoleName");
            }
         }
      }

      public bool SecondEndIsNavigable
      {
         get
         {
            return _secondEndIsNavigable;
         }

         set
         {
            if (_secondEndIsNavigable != value)
            {
               bool oldValue = _secondEndIsNavigable;
               _secondEndIsNavigable = value;

               // Mirrors the rule in FirstEndIsNavigable, so the end that was set true last stays
               // navigable.
               if (SecondEndIsNavigable && FirstEndIsNavigable)
               {
                  FirstEndIsNavigable = false;
               }

               Validate();
               FirePropertyChanged("SecondEndIsNavigable");
            }
         }
      }

      /// <summary>
      /// The block names have internal setters that skip Validate. They are filled by
      /// CopyFromViewData and are not written back by CopyToViewData.
      /// </summary>
      public string FirstBlockName
      {
         get
         {
            return _firstBlockName;
         }

         internal set
         {
            if (_firstBlockName != value)
            {
               _firstBlockName = value;
               FirePropertyChanged("FirstBlockName");
            }
         }
      }

      public string SecondBlockName
      {
         get
         {
            return _secondBlockName;
         }

         internal set
         {
            if (_secondBlockName != value)
            {
               _secondBlockName = value;
               FirePropertyChanged("SecondBlockName");
            }
         }
      }

      public string Name
      {
         get
         {
            return _name;
         }

         set
         {
            if (_name != value)
            {
               string oldValue = _name; 
               _name = value;
               Validate();
               FirePropertyChanged("Name");
            }
         }
      }

      public EntityId FirstBlockId
      {
         get
         {
            return _firstBlockId;
         }

         internal set
         {
            // The field is always overwritten, even when no event follows, and no Validate runs
            // here.
            EntityId oldValue = _firstBlockId; 
            _firstBlockId = value;
            // The event fires when the id goes from null to non-null, or when the old id differs
            // from the new one ignoring version. Replacing an id with the same id under another
            // version updates the field without an event.
            if (oldValue == null && _firstBlockId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_firstBlockId))
            {
               FirePropertyChanged("FirstBlockId");
            }
         }
      }

      public EntityId SecondBlockId
      {
         get
         {
            return _secondBlockId;
         }

         internal set
         {
            EntityId oldValue = _secondBlockId; 
            _secondBlockId = value;
            // Uses the same change test as FirstBlockId.
            if (oldValue == null && _secondBlockId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_secondBlockId))
            {
               FirePropertyChanged("SecondBlockId");
            }
         }
      }

      public ElementViewModel Element
      {
         get
         {
            return _element;
         }

         set
         {
            // Compares references, so a different instance counts as a change even if it holds
            // equal data.
            if (!ReferenceEquals(_element, value))
            {
               _element = value;
               // A null element is stored without parent linking; a non-null one is adopted as a
               // child of this model.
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
      /// Runs each per-property check in a fixed order. Each check records a null error under its
      /// property name, so a call clears any error stored for those names.
      /// </summary>
      protected override void Validate()
      {
         ValidateFirstCardinality();
         ValidateFirstRoleName();
         ValidateFirstEndIsNavigable();
         ValidateSecondCardinality();
         ValidateSecondRoleName();
         ValidateSecondEndIsNavigable();
         ValidateFirstBlockName();
         ValidateSecondBlockName();
         ValidateName();
         ValidateFirstBlockId();
         ValidateSecondBlockId();
         ValidateElement();
         ValidateDescription();
         ValidateTabPositionSettings();
         ValidateIsReadOnly();
      }

      private void ValidateFirstCardinality()
      {
         string error = null;
         SetValidationError("FirstCardinality", error);
      }

      private void ValidateFirstRoleName()
      {
         string error = null;
         SetValidationError("FirstRoleName", error);
      }

      private void ValidateFirstEndIsNavigable()
      {
         string error = null;
         SetValidationError("FirstEndIsNavigable", error);
      }

      private void ValidateSecondCardinality()
      {
         string error = null;
         SetValidationError("SecondCardinality", error);
      }

      private void ValidateSecondRoleName()
      {
         string error = null;
         SetValidationError("SecondRoleName", error);
      }

      private void ValidateSecondEndIsNavigable()
      {
         string error = null;
         SetValidationError("SecondEndIsNavigable", error);
      }

      private void ValidateFirstBlockName()
      {
         string error = null;
         SetValidationError("FirstBlockName", error);
      }

      private void ValidateSecondBlockName()
      {
         string error = null;
         SetValidationError("SecondBlockName", error);
      }

      private void ValidateName()
      {
         string error = null;
         SetValidationError("Name", error);
      }

      private void ValidateFirstBlockId()
      {
         string error = null;
         SetValidationError("FirstBlockId", error);
      }

      private void ValidateSecondBlockId()
      {
         string error = null;
         SetValidationError("SecondBlockId", error);
      }

      private void ValidateElement()
      {
         string error = null;
         SetValidationError("Element", error);
      }

      protected override List<ViewModel> GetChildren()
      {
         // Appends Element to the base class's child list, whether or not it is null.
         List<ViewModel> result = base.GetChildren();
         result.Add(Element);
         return result;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         // Writes the field directly, bypassing the Element setter, so no Validate and no Element
         // event occur. Other names go to the base class, and in both branches the child gets this
         // model as its parent.
         if (propertyName == "Element")
         {
            _element = (ElementViewModel) childViewModel;
         }
         else
         {
            base.AddChild(childViewModel, propertyName);
         }
         childViewModel.SetParentViewModel(this);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         // An explicit cast, so passing view data of another type throws InvalidCastException.
         BlockAssociationDialogData blockAssociationDialogData = (BlockAssociationDialogData) viewData;
         this.FirstCardinality = blockAssociationDialogData.FirstCardinality;
         this.FirstRoleName = blockAssociationDialogData.FirstRoleName;
         // The order matters because of the navigability rule. If the data has both ends true,
         // First is set first and then cleared when Second is set, leaving only Second navigable.
         this.FirstEndIsNavigable = blockAssociationDialogData.FirstEndIsNavigable;
         this.SecondCardinality = blockAssociationDialogData.SecondCardinality;
         this.SecondRoleName = blockAssociationDialogData.SecondRoleName;
         this.SecondEndIsNavigable = blockAssociationDialogData.SecondEndIsNavigable;
         // Block names and ids go through the internal setters. CopyToViewData does not write them
         // back.
         this.FirstBlockName = blockAssociationDialogData.FirstBlockName;
         this.SecondBlockName = blockAssociationDialogData.SecondBlockName;
         this.Name = blockAssociationDialogData.Name;
         this.FirstBlockId = blockAssociationDialogData.FirstBlockId;
         this.SecondBlockId = blockAssociationDialogData.SecondBlockId;
         this.Description = blockAssociationDialogData.Description;
         this.TabPositionSettings = blockAssociationDialogData.TabPositionSettings;
         // Element data that is not null becomes a view model from the factory with this model as
         // parent. The result goes through the Element setter, which links the parent again and
         // validates.
         this.Element = blockAssociationDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, blockAssociationDialogData.Element) : null;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         BlockAssociationDialogData blockAssociationDialogData = (BlockAssociationDialogData) viewData;
         blockAssociationDialogData.FirstCardinality = this.FirstCardinality;
         blockAssociationDialogData.FirstRoleName = this.FirstRoleName;
         blockAssociationDialogData.FirstEndIsNavigable = this.FirstEndIsNavigable;
         blockAssociationDialogData.SecondCardinality = this.SecondCardinality;
         blockAssociationDialogData.SecondRoleName = this.SecondRoleName;
         blockAssociationDialogData.SecondEndIsNavigable = this.SecondEndIsNavigable;
         // Only the editable values go back. Block names, block ids and IsReadOnly are not copied,
         // and Element is turned back into ElementViewData through GetViewData, with null staying
         // null.
         blockAssociationDialogData.Name = this.Name;
         blockAssociationDialogData.Description = this.Description;
         ((BlockAssociationDialogData)viewData).Element = this.Element != null ? Element.GetViewData<ElementViewData>() : null;
         blockAssociationDialogData.TabPositionSettings = this.TabPositionSettings;
      }

      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         // Yields this model's own EntityId, then the first and second block ids, each only when
         // it is not null; with no ids set the sequence is empty.
         if (EntityId != null) { yield return EntityId; }
         if (FirstBlockId != null) { yield return FirstBlockId; }
         if (SecondBlockId != null) { yield return SecondBlockId; }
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
               Validate();
               FirePropertyChanged("Description");
            }
         }
      }

      private void ValidateDescription()
      {
         string error = null;
         SetValidationError("Description", error);
      }

      /// <summary>
      /// Kept as a plain string, validated like the text fields and copied in both directions with
      /// the view data.
      /// </summary>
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

      private void ValidateTabPositionSettings()
      {
         string error = null;
         SetValidationError("TabPositionSettings", error);
      }

      private bool _isReadOnly;

      public bool IsReadOnly
      {
         get
         {
            return _isReadOnly;
         }

         set
         {
            // A change here raises the event but skips Validate. Neither view data copy method
            // reads or writes this flag.
            if (_isReadOnly != value)
            {
               _isReadOnly = value;
               FirePropertyChanged("IsReadOnly");
            }
         }
      }

      private void ValidateIsReadOnly()
      {
         string error = null;
         SetValidationError("IsReadOnly", error);
      }
   }
}
