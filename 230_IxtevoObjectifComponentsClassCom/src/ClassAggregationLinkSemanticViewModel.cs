/*
 * Holds the editable state of an aggregation link between a container and a part: cardinalities
 * and role names as strings, several entity ids, and two flags. CopyFromViewData and
 * CopyToViewData keep this state in step with a ClassAggregationLinkSemanticViewData. The string
 * and bool setters run Validate only when the value changes, the EntityId setters run it on every
 * assignment, and the StereoTypeName setter never runs it. Each setter raises a change
 * notification only when its value actually differs. Validate calls one check per property, and
 * each check clears that property's error with a null message. GetObservedEntityIds reports the
 * non-null ids this link depends on.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
   /// <summary>
   /// The attribute names ClassAggregationLinkSemanticViewData, the same type that CopyFromViewData
   /// and CopyToViewData cast their argument to. Passing any other ViewData subtype to those
   /// methods throws InvalidCastException.
   /// </summary>
   [ViewModel(typeof(ClassAggregationLinkSemanticViewData))]
   public class ClassAggregationLinkSemanticViewModel : ValidatingViewModel
   {
      /// <summary>
      /// Leaves every field at its default: strings and ids null, flags false. Real state arrives
      /// later through CopyFromViewData or the individual setters.
      /// </summary>
      public ClassAggregationLinkSemanticViewModel()
      {
      }

      #region PUBLIC PROPERTIES

      #region ContainerCardinality
      private string _containerCardinality;
      public string ContainerCardinality
      {
         get { return _containerCardinality; }
         set 
         {
            // String != compares values ordinally, so assigning the same text again, or null over
            // null, skips both Validate and the notification.
            if (_containerCardinality != value)
            {
               _containerCardinality = value;
               Validate();
               FirePropertyChanged("ContainerCardinality");
            }
         }
      }
      #endregion

      #region PartCardinality
      private string _partCardinality;
      public string PartCardinality
      {
         get { return _partCardinality; }
         set 
         {
            if (_partCardinality != value)
            {
               _partCardinality = value;
               Validate();
               FirePropertyChanged("PartCardinality");
            }
         }
      }
      #endregion

      #region ContainerRoleName
      private string _containerRoleName;
      public string ContainerRoleName
      {
         get { return _containerRoleName; }
         set 
         {
            if (_containerRoleName != value)
            {
               _containerRoleName = value;
               Validate();
               FirePropertyChanged("ContainerRoleName");
            }
         }
      }
      #endregion

      #region PartRoleName
      private string _partRoleName;
      public string PartRoleName
      {
         get { return _partRoleName; }
         set 
         {
            if (_partRoleName != value)
            {
               _partRoleName = value;
               Validate();
               FirePropertyChanged("PartRoleName");
            }
         }
      }
      #endregion

      #region AggregationName
      private string _aggregationName;
      public string AggregationName
      {
         get { return _aggregationName; }
         set 
         {
            if (_aggregationName != value)
            {
               _aggregationName = value;
               Validate();
               FirePropertyChanged("AggregationName");
            }
         }
      }
      #endregion

      #region StereoTypeName
      private string _stereoTypeName;
      public string StereoTypeName
      {
         get { return _stereoTypeName; }
         // Only code in this assembly can assign the name, including CopyFromViewData. Unlike the
         // other string setters, it never calls Validate and only raises the change notification.
         internal set 
         {
            if (_stereoTypeName != value)
            {
               _stereoTypeName = value;
               FirePropertyChanged("StereoTypeName");
            }
         }
      }
      #endregion

      #region ContainerId
      private EntityId _containerId;
      public EntityId ContainerId
      {
         get { return _containerId; }
         set 
         {
            // The new id is stored and Validate runs on every assignment, whatever the comparison
            // below decides. An assignment that EqualsIgnoreVersion treats as equal therefore
            // still replaces the stored object, but without a ContainerId notification.
            var oldValue = _containerId;
            _containerId = value;
            Validate();
            // && binds tighter than ||, so this reads as (old null and new set) or (old set and
            // not EqualsIgnoreVersion-equal to new). Null to null raises nothing, and id A to id B
            // notifies.
            if (oldValue == null && _containerId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_containerId))
            {
               FirePropertyChanged("ContainerId");
            }
         }
      }
      #endregion

      #region PartId
      private EntityId _partId;
      public EntityId PartId
      {
         get { return _partId; }
         set 
         {
            var oldValue = _partId;
            _partId = value;
            Validate();
            if (oldValue == null && _partId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_partId))
            {
               FirePropertyChanged("PartId");
            }
         }
      }
      #endregion

      #region ParentId
      private EntityId _parentId;
      public EntityId ParentId
      {
         get { return _parentId; }
         set 
         {
            var oldValue = _parentId;
            _parentId = value;
            // The same value is also assigned to the base class's OwnerEntityId, before Validate
            // runs. After every assignment, including null, both hold the same id.
            OwnerEntityId = value;
            Validate();
            if (oldValue == null && _parentId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_parentId))
            {
               FirePropertyChanged("ParentId");
            }
         }
      }
      #endregion

      #region PartPropertyId
      private EntityId _partPropertyId;
      public EntityId PartPropertyId
      {
         get { return _partPropertyId; }
         set 
         {
            var oldValue = _partPropertyId;
            _partPropertyId = value;
            Validate();
            if (oldValue == null && _partPropertyId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_partPropertyId))
            {
               FirePropertyChanged("PartPropertyId");
            }
         }
      }
      #endregion

      #region ContainerPropertyId
      private EntityId _containerPropertyId;
      public EntityId ContainerPropertyId
      {
         get { return _containerPropertyId; }
         set 
         {
            var oldValue = _containerPropertyId;
            _containerPropertyId = value;
            Validate();
            if (oldValue == null && _containerPropertyId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_containerPropertyId))
            {
               FirePropertyChanged("ContainerPropertyId");
            }
         }
      }
      #endregion

      #region ContainerAttributeId
      private EntityId _containerAttributeId;
      public EntityId ContainerAttributeId
      {
         get { return _containerAttributeId; }
         set 
         {
            var oldValue = _containerAttributeId;
            _containerAttributeId = value;
            Validate();
            if (oldValue == null && _containerAttributeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_containerAttributeId))
            {
               FirePropertyChanged("ContainerAttributeId");
            }
         }
      }
      #endregion

      #region PartAttributeId
      private EntityId _partAttributeId;
      public EntityId PartAttributeId
      {
         get { return _partAttributeId; }
         set 
         {
            var oldValue = _partAttributeId;
            _partAttributeId = value;
            Validate();
            if (oldValue == null && _partAttributeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_partAttributeId))
            {
               FirePropertyChanged("PartAttributeId");
            }
         }
      }
      #endregion

      #region StereoTypeId
      /// <summary>
      /// Unlike StereoTypeName, this stereotype id has a public setter and runs Validate on every
      /// assignment.
      /// </summary>
      private EntityId _stereoTypeId;
      public EntityId StereoTypeId
      {
         get { return _stereoTypeId; }
         set 
         {
            var oldValue = _stereoTypeId;
            _stereoTypeId = value;
            Validate();
            if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
            {
               FirePropertyChanged("StereoTypeId");
            }
         }
      }
      #endregion
      #endregion

      #region VALIDATION

      /// <summary>
      /// Runs every per-property check in a fixed sequence. Each check writes only its own
      /// property's error entry, so the sequence does not change the result. Almost every setter
      /// calls this, so one CopyFromViewData call can run it many times.
      /// </summary>
      protected override void Validate()
      {
         ValidateContainerCardinality();
         ValidatePartCardinality();
         ValidateContainerRoleName();
         ValidatePartRoleName();
         ValidateAggregationName();
         ValidateStereoTypeName();
         ValidateContainerId();
         ValidatePartId();
         ValidateParentId();
         ValidatePartPropertyId();
         ValidateContainerPropertyId();
         ValidateContainerAttributeId();
         ValidatePartAttributeId();
         ValidateStereoTypeId();
         ValidateComposition();
         ValidateIsQueryOnly();
      }
      
      private void ValidateContainerCardinality()
      {

         // The error key is the property name as a string, and the null message clears any error
         // stored under it. A non-null message here would record an error for
         // ContainerCardinality.
         string message = null;
         SetValidationError("ContainerCardinality", message);
      }

      private void ValidatePartCardinality()
      {

         string message = null;
         SetValidationError("PartCardinality", message);
      }

      private void ValidateContainerRoleName()
      {

         string message = null;
         SetValidationError("ContainerRoleName", message);
      }

      private void ValidatePartRoleName()
      {

         string message = null;
         SetValidationError("PartRoleName", message);
      }

      private void ValidateAggregationName()
      {

         string message = null;
         SetValidationError("AggregationName", message);
      }

      private void ValidateStereoTypeName()
      {

         // Runs as part of Validate even though the StereoTypeName setter never calls Validate.
         // Its entry is therefore refreshed only when some other property triggers a pass.
         string message = null;
         SetValidationError("StereoTypeName", message);
      }

      private void ValidateContainerId()
      {

         string message = null;
         SetValidationError("ContainerId", message);
      }

      private void ValidatePartId()
      {

         string message = null;
         SetValidationError("PartId", message);
      }

      private void ValidateParentId()
      {

         string message = null;
         SetValidationError("ParentId", message);
      }

      private void ValidatePartPropertyId()
      {

         string message = null;
         SetValidationError("PartPropertyId", message);
      }

      private void ValidateContainerPropertyId()
      {

         string message = null;
         SetValidationError("ContainerPropertyId", message);
      }

      private void ValidateContainerAttributeId()
      {

         string message = null;
         SetValidationError("ContainerAttributeId", message);
      }

      private void ValidatePartAttributeId()
      {

         string message = null;
         SetValidationError("PartAttributeId", message);
      }

      private void ValidateStereoTypeId()
      {

         string message = null;
         SetValidationError("StereoTypeId", message);
      }

      #endregion

      /// <summary>
      /// Every assignment goes through the property setters, so each changed value validates and
      /// notifies one at a time in this order. A handler reacting to an early notification, such as
      /// AggregationName, still sees the later properties, such as ContainerId, holding their
      /// previous values.
      /// </summary>
      protected override void CopyFromViewData(ViewData viewData)
      {
         var source = (ClassAggregationLinkSemanticViewData)viewData;
         AggregationName = source.AggregationName;
         StereoTypeName = source.StereoTypeName;
         ParentId = source.ParentId;
         PartPropertyId = source.PartPropertyId;
         ContainerPropertyId = source.ContainerPropertyId;
         ContainerAttributeId = source.ContainerAttributeId;
         PartAttributeId = source.PartAttributeId;
         StereoTypeId = source.StereoTypeId;
         IsQueryOnly = source.IsQueryOnly;
         ContainerId = source.ContainerId;
         PartId = source.PartId;
         ContainerRoleName = source.ContainerRoleName;
         // Cardinalities and role names are loaded after the ids here, although the class declares
         // them first. The order only affects the sequence of notifications.
         ContainerCardinality = source.ContainerCardinality;
         PartRoleName = source.PartRoleName;
         PartCardinality = source.PartCardinality;
         // Loaded last, so the Composition notification is the final one of a load.
         Composition = source.Composition;
      }

      /// <summary>
      /// Writes back the same properties that CopyFromViewData reads, except StereoTypeName, which
      /// is not assigned to the target. Values are read through the getters, so no validation or
      /// notification runs on this side.
      /// </summary>
      protected override void CopyToViewData(ViewData viewData)
      {
         var target = (ClassAggregationLinkSemanticViewData)viewData;
         target.AggregationName = AggregationName;
         target.ParentId = ParentId;
         target.PartPropertyId = PartPropertyId;
         target.ContainerPropertyId = ContainerPropertyId;
         target.ContainerAttributeId = ContainerAttributeId;
         target.PartAttributeId = PartAttributeId;
         target.StereoTypeId = StereoTypeId;
         target.ContainerId = ContainerId;
         target.PartId = PartId;
         target.ContainerRoleName = ContainerRoleName;
         target.ContainerCardinality = ContainerCardinality;
         target.PartRoleName = PartRoleName;
         target.PartCardinality = PartCardinality;
         target.Composition = Composition;
         target.IsQueryOnly = IsQueryOnly;
      }

      /// <summary>
      /// Yields lazily as the caller enumerates: first the base EntityId, then each non-null link
      /// id in the order below. Null ids are skipped and duplicates are not removed, so if
      /// ContainerId and PartId hold the same id it appears twice. Example: with only EntityId,
      /// ParentId and StereoTypeId set, the sequence is those three in that order.
      /// </summary>
      protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }

         if (ContainerId != null)
         {
            yield return ContainerId;
         }
         if (PartId != null)
         {
            yield return PartId;
         }
         if (ParentId != null)
         {
            yield return ParentId;
         }
         if (PartPropertyId != null)
         {
            yield return PartPropertyId;
         }
         if (ContainerPropertyId != null)
         {
            yield return ContainerPropertyId;
         }
         if (ContainerAttributeId != null)
         {
            yield return ContainerAttributeId;
         }
         if (PartAttributeId != null)
         {
            yield return PartAttributeId;
         }
         if (StereoTypeId != null)
         {
            yield return StereoTypeId;
         }
      }
      #region Composition
      private bool _composition;
      public bool Composition
      {
         get { return _composition; }
         set 
         {
            // Only a true/false flip runs Validate and notifies; assigning the current value does
            // nothing.
            if (_composition != value)
            {
               _composition = value;
               Validate();
               FirePropertyChanged("Composition");
            }
         }
      }
      /// <summary>
      /// Called from Validate after all the id checks, and clears the Composition error entry.
      /// </summary>
      private void ValidateComposition()
      {

         string message = null;
         SetValidationError("Composition", message);
      }
      #endregion

      #region IsQueryOnly
      private bool _isQueryOnly;
      public bool IsQueryOnly
      {
         get { return _isQueryOnly; }
         set 
         {
            // Same change-only rule as Composition; CopyFromViewData and CopyToViewData copy this
            // flag in both directions.
            if (_isQueryOnly != value)
            {
               _isQueryOnly = value;
               Validate();
               FirePropertyChanged("IsQueryOnly");
            }
         }
      }
      private void ValidateIsQueryOnly()
      {

         string message = null;
         SetValidationError("IsQueryOnly", message);
      }
      #endregion

   }
}
