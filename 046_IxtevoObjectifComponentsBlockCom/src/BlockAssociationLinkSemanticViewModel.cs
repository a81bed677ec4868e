/*
 * Holds the semantic data of an association link: each end's cardinality, role name and
 * navigability, plus a name, a stereotype name and id, the two block ids and a query-only flag.
 * CopyFromViewData loads every value from BlockAssociationLinkSemanticViewData through the
 * setters, so changed values validate and raise change events. CopyToViewData writes all of them
 * back except StereoTypeName. Unlike BlockAssociationDialogModel, the two navigability flags are
 * independent here and may both be true.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   /// <summary>
   /// The attribute pairs this model with BlockAssociationLinkSemanticViewData, the type that both
   /// copy methods cast to.
   /// </summary>
   [ViewModel(typeof(BlockAssociationLinkSemanticViewData))]
   public class BlockAssociationLinkSemanticViewModel : ValidatingViewModel
   {
      private string _firstCardinality;
      private string _firstRoleName;
      private bool _firstEndIsNavigable;
      private string _secondCardinality;
      private string _secondRoleName;
      private bool _secondEndIsNavigable;
      private string _name;
      private string _stereoTypeName;
      private EntityId _firstBlockId;
      private EntityId _secondBlockId;
      private EntityId _stereoTypeId;
      private bool _isQueryOnly;

      public string FirstCardinality
      {
         get
         {
            return _firstCardinality;
         }

         set
         {
            // String != compares contents, so an equal string skips both validation and the event.
            if (_firstCardinality != value)
            {
               string oldValue = _firstCardinality; 
               _firstCardinality = value;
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
            // There is no cross-check with SecondEndIsNavigable, so setting both ends true keeps
            // both true.
            if (_firstEndIsNavigable != value)
            {
               bool oldValue = _firstEndIsNavigable;
               _firstEndIsNavigable = value;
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
            // Like FirstEndIsNavigable, this setter leaves the other end unchanged.
            if (_secondEndIsNavigable != value)
            {
               bool oldValue = _secondEndIsNavigable;
               _secondEndIsNavigable = value;

               Validate();
               FirePropertyChanged("SecondEndIsNavigable");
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

      public string StereoTypeName
      {
         get
         {
            return _stereoTypeName;
         }

         // Internal setter without Validate. The value is read from view data but not copied back
         // by CopyToViewData.
         internal set
         {
            if (_stereoTypeName != value)
            {
               _stereoTypeName = value;
               FirePropertyChanged("StereoTypeName");
            }
         }
      }

      public EntityId FirstBlockId
      {
         get
         {
            return _firstBlockId;
         }

         set
         {
            // These block id setters are public, unlike the internal ones in
            // BlockAssociationDialogModel.
            EntityId oldValue = _firstBlockId; 
            _firstBlockId = value;
            // Validate runs on every assignment, including one with an unchanged or null value,
            // and it runs before the change test.
            Validate();
            // The event fires for null to non-null, or for an id that differs from the old one
            // ignoring version. The same id with a new version is stored silently.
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

         set
         {
            EntityId oldValue = _secondBlockId; 
            _secondBlockId = value;
            // Uses the same order as FirstBlockId: validate on every assignment, then raise the
            // event only on a real id change.
            Validate();
            if (oldValue == null && _secondBlockId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_secondBlockId))
            {
               FirePropertyChanged("SecondBlockId");
            }
         }
      }

      public EntityId StereoTypeId
      {
         get
         {
            return _stereoTypeId;
         }

         set
         {
            EntityId oldValue = _stereoTypeId; 
            _stereoTypeId = value;
            // StereoTypeId follows the block id pattern and is also among the observed ids.
            Validate();
            if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
            {
               FirePropertyChanged("StereoTypeId");
            }
         }
      }

      public bool IsQueryOnly
      {
         get
         {
            return _isQueryOnly;
         }

         set
         {
            if (_isQueryOnly != value)
            {
               bool oldValue = _isQueryOnly; 
               _isQueryOnly = value;
               Validate();
               FirePropertyChanged("IsQueryOnly");
            }
         }
      }

      /// <summary>
      /// Runs each per-property check in turn. Each check stores a null error under its name, so
      /// calling Validate clears those errors.
      /// </summary>
      protected override void Validate()
      {
         ValidateFirstCardinality();
         ValidateFirstRoleName();
         ValidateFirstEndIsNavigable();
         ValidateSecondCardinality();
         ValidateSecondRoleName();
         ValidateSecondEndIsNavigable();
         ValidateName();
         ValidateStereoTypeName();
         ValidateFirstBlockId();
         ValidateSecondBlockId();
         ValidateStereoTypeId();
         ValidateIsQueryOnly();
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

      private void ValidateName()
      {
         string error = null;
         SetValidationError("Name", error);
      }

      private void ValidateStereoTypeName()
      {
         string error = null;
         SetValidationError("StereoTypeName", error);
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

      private void ValidateStereoTypeId()
      {
         string error = null;
         SetValidationError("StereoTypeId", error);
      }

      private void ValidateIsQueryOnly()
      {
         string error = null;
         SetValidationError("IsQueryOnly", error);
      }

      protected override void CopyFromViewData(ViewData viewData)
      {
         // An explicit cast, so view data of any other type throws InvalidCastException.
         BlockAssociationLinkSemanticViewData blockAssociationLinkSemanticViewData = (BlockAssociationLinkSemanticViewData) viewData;
         this.FirstCardinality = blockAssociationLinkSemanticViewData.FirstCardinality;
         this.FirstRoleName = blockAssociationLinkSemanticViewData.FirstRoleName;
         // Both navigability flags are copied as given, and neither setter changes the other flag.
         this.FirstEndIsNavigable = blockAssociationLinkSemanticViewData.FirstEndIsNavigable;
         this.SecondCardinality = blockAssociationLinkSemanticViewData.SecondCardinality;
         this.SecondRoleName = blockAssociationLinkSemanticViewData.SecondRoleName;
         this.SecondEndIsNavigable = blockAssociationLinkSemanticViewData.SecondEndIsNavigable;
         this.Name = blockAssociationLinkSemanticViewData.Name;
         // StereoTypeName is only ever filled from here inside this model, through its internal
         // setter.
         this.StereoTypeName = blockAssociationLinkSemanticViewData.StereoTypeName;
         // Each id assignment below runs Validate even when the incoming id equals the current
         // one.
         this.FirstBlockId = blockAssociationLinkSemanticViewData.FirstBlockId;
         this.SecondBlockId = blockAssociationLinkSemanticViewData.SecondBlockId;
         this.StereoTypeId = blockAssociationLinkSemanticViewData.StereoTypeId;
         this.IsQueryOnly = blockAssociationLinkSemanticViewData.IsQueryOnly;
      }

      protected override void CopyToViewData(ViewData viewData)
      {
         // Uses the same cast as CopyFromViewData, so the same type rule applies.
         BlockAssociationLinkSemanticViewData blockAssociationLinkSemanticViewData = (BlockAssociationLinkSemanticViewData) viewData;
         blockAssociationLinkSemanticViewData.FirstCardinality = this.FirstCardinality;
         blockAssociationLinkSemanticViewData.FirstRoleName = this.FirstRoleName;
         blockAssociationLinkSemanticViewData.FirstEndIsNavigable = this.FirstEndIsNavigable;
         blockAssociationLinkSemanticViewData.SecondCardinality = this.SecondCardinality;
         blockAssociationLinkSemanticViewData.SecondRoleName = this.SecondRoleName;
         blockAssociationLinkSemanticViewData.SecondEndIsNavigable = this.SecondEndIsNavigable;
         // StereoTypeName is left out of the write-back, while the block ids and StereoTypeId are
         // copied.
         blockAssociationLinkSemanticViewData.Name = this.Name;
         blockAssociationLinkSemanticViewData.FirstBlockId = this.FirstBlockId;
         blockAssociationLinkSemanticViewData.SecondBlockId = this.SecondBlockId;
         blockAssociationLinkSemanticViewData.StereoTypeId = this.StereoTypeId;
         blockAssociationLinkSemanticViewData.IsQueryOnly = this.IsQueryOnly;
      }

      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         // Yields this model's EntityId, then FirstBlockId, SecondBlockId and StereoTypeId, each
         // only when it is not null. With no ids set, nothing is yielded.
         if (EntityId != null) { yield return EntityId; }
         if (FirstBlockId != null) { yield return FirstBlockId; }
         if (SecondBlockId != null) { yield return SecondBlockId; }
         if (StereoTypeId != null) { yield return StereoTypeId; }
      }
   }
}
