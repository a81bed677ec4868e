/*
 * Presents a quantity kind reference (name and id) with a stereotype name, id and hierarchy text,
 * filled from and written back to BlockValueTypeNodeQuantityKindPropertyViewData. CopyFromViewData
 * pushes all five values through the property setters so that bound views are notified.
 * CopyToViewData returns only the two ids, so names and hierarchy travel one way. Setting either
 * id, or changing the hierarchy text, reruns Validate, which refreshes one validation entry per
 * property; each validator here passes a null error. GetObservedEntityIds tells the framework
 * which entities this model depends on.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   [ViewModel( typeof( BlockValueTypeNodeQuantityKindPropertyViewData ) )]
   public class BlockValueTypeNodeQuantityKindPropertyViewModel : ValidatingViewModel
   {
      #region Public Properties
      public String QuantityKindName
      {
         get
         {
            return _quantityKindName;
         }
         internal set
         {
            // String inequality compares the text, so assigning equal text from a different
            // instance raises no notification.
            if( _quantityKindName != value )
            {
               _quantityKindName = value;
               FirePropertyChanged( "QuantityKindName" );
            }
         }
      }
      public EntityId QuantityKindId
      {
         get
         {
            return _quantityKindId;
         }
         set
         {
            // The new id is stored and validated before the change test, so Validate sees the
            // current value even when no notification follows, including on a repeated assignment.
            EntityId oldValue = _quantityKindId;
            _quantityKindId = value;
            Validate();
            // Notifies when null becomes an id, or when oldValue.EqualsIgnoreVersion reports the
            // new id unequal; null to null stays silent.
            if(
               ( oldValue == null && _quantityKindId != null ) ||
               ( oldValue != null && !oldValue.EqualsIgnoreVersion( _quantityKindId ) ) )
            {
               FirePropertyChanged( "QuantityKindId" );
            }
         }
      }
      #endregion
      #region Validation
      /// <summary>
      /// Runs all five validators on every call, so changing one property refreshes the error
      /// entries of all of them.
      /// </summary>
      protected override void Validate()
      {
         ValidateQuantityKindName();
         ValidateQuantityKindId();
         ValidateStereoTypeName();
         ValidateStereoTypeId();
         ValidateStereoTypeHierarchy();
      }

      /// <summary>
      /// Method form of the internal QuantityKindName setter for callers in the same assembly; it
      /// keeps the setter's rule of notifying only on a change.
      /// </summary>
      internal void SetQuantityKindName(String name)
      {
         QuantityKindName = name;
      }

      /// <summary>
      /// Records a null validation error under the QuantityKindName key.
      /// </summary>
      private void ValidateQuantityKindName()
      {
         String validationError = null;

         SetValidationError( "QuantityKindName", validationError );
      }
      private void ValidateQuantityKindId()
      {
         String validationError = null;

         SetValidationError( "QuantityKindId", validationError );
      }
      #endregion
      #region Local Fields
      private String _quantityKindName;
      private EntityId _quantityKindId;
      private String _stereoTypeName;
      private EntityId _stereoTypeId;
      private String _stereoTypeHierarchy;
      #endregion
      /// <summary>
      /// The cast throws InvalidCastException for any other view data type. Names are assigned
      /// before ids, and each id assignment triggers a full Validate.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData )
      {
         BlockValueTypeNodeQuantityKindPropertyViewData blockValueTypeNodeQuantityKindPropertyViewData = (BlockValueTypeNodeQuantityKindPropertyViewData)viewData;

         QuantityKindName = blockValueTypeNodeQuantityKindPropertyViewData.QuantityKindName;
         QuantityKindId = blockValueTypeNodeQuantityKindPropertyViewData.QuantityKindId;
         StereoTypeName = blockValueTypeNodeQuantityKindPropertyViewData.StereoTypeName;
         StereoTypeId = blockValueTypeNodeQuantityKindPropertyViewData.StereoTypeId;
         StereoTypeHierarchy = blockValueTypeNodeQuantityKindPropertyViewData.StereoTypeHierarchy;
      }

      /// <summary>
      /// Only the ids are written back; the view data's names and hierarchy are left untouched.
      /// </summary>
      protected override void CopyToViewData( ViewData viewData )
      {
         BlockValueTypeNodeQuantityKindPropertyViewData blockValueTypeNodeQuantityKindPropertyViewData = (BlockValueTypeNodeQuantityKindPropertyViewData)viewData;

         blockValueTypeNodeQuantityKindPropertyViewData.QuantityKindId = QuantityKindId;
         blockValueTypeNodeQuantityKindPropertyViewData.StereoTypeId = StereoTypeId;
      }

      /// <summary>
      /// Lazy iterator that yields the model's own id, then the quantity kind id, then the
      /// stereotype id, skipping each null; with all three null it yields nothing.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if( EntityId != null )
         {
            yield return EntityId;
         }
         if( QuantityKindId != null )
         {
            yield return QuantityKindId;
         }
         if( StereoTypeId != null )
         {
            yield return StereoTypeId;
         }
      }
      public String StereoTypeName
      {
         get
         {
            return _stereoTypeName;
         }
         internal set
         {
            if( _stereoTypeName != value )
            {
               _stereoTypeName = value;
               FirePropertyChanged( "StereoTypeName" );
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
            Validate();
            if(
               ( oldValue == null && _stereoTypeId != null ) ||
               ( oldValue != null && !oldValue.EqualsIgnoreVersion( _stereoTypeId ) ) )
            {
               FirePropertyChanged( "StereoTypeId" );
            }
         }
      }
      private void ValidateStereoTypeName()
      {
         String validationError = null;

         SetValidationError( "StereoTypeName", validationError );
      }
      private void ValidateStereoTypeId()
      {
         String validationError = null;

         SetValidationError( "StereoTypeId", validationError );
      }
      public String StereoTypeHierarchy
      {
         get
         {
            return _stereoTypeHierarchy;
         }
         // Public, unlike the two name setters; it validates and notifies only when the text
         // actually differs.
         set
         {
            if( _stereoTypeHierarchy != value )
            {
               String oldValue = _stereoTypeHierarchy;
               _stereoTypeHierarchy = value;
               Validate();
               FirePropertyChanged( "StereoTypeHierarchy" );
            }
         }
      }
      private void ValidateStereoTypeHierarchy()
      {
         String validationError = null;

         SetValidationError( "StereoTypeHierarchy", validationError );
      }
   }
}
