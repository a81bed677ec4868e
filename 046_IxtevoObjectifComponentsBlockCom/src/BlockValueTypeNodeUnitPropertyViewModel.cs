/*
 * Presents a unit reference (name and id) together with a stereotype name, id and hierarchy for
 * BlockValueTypeNodeUnitPropertyViewData. View data flows in through CopyFromViewData, which
 * assigns every value through the setters so that bindings are notified. It flows back through
 * CopyToViewData, which returns only UnitId and StereoTypeId. Assigning either id, or a different
 * hierarchy text, reruns Validate across all five properties, and each records a null error.
 * GetObservedEntityIds lists the entities this model depends on.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   [ViewModel( typeof( BlockValueTypeNodeUnitPropertyViewData ) )]
   public class BlockValueTypeNodeUnitPropertyViewModel : ValidatingViewModel
   {
      #region Public Properties
      public String UnitName
      {
         get
         {
            return _unitName;
         }
         internal set
         {
            // Notifies only when the text differs; setting the same name again is silent.
            if( _unitName != value )
            {
               _unitName = value;
               FirePropertyChanged( "UnitName" );
            }
         }
      }
      public EntityId UnitId
      {
         get
         {
            return _unitId;
         }
         set
         {
            // UnitId is stored and validated on every assignment, even a repeated one, before the
            // change test decides whether to notify.
            EntityId oldValue = _unitId;
            _unitId = value;
            Validate();
            // For example, null to an id notifies and null to null does not; between two ids the
            // outcome rests on EqualsIgnoreVersion.
            if(
               ( oldValue == null && _unitId != null ) ||
               ( oldValue != null && !oldValue.EqualsIgnoreVersion( _unitId ) ) )
            {
               FirePropertyChanged( "UnitId" );
            }
         }
      }
      #endregion
      #region Validation
      /// <summary>
      /// All five validators run together, so the validation state of every property is rewritten
      /// on each call.
      /// </summary>
      protected override void Validate()
      {
         ValidateUnitName();
         ValidateUnitId();
         ValidateStereoTypeName();
         ValidateStereoTypeId();
         ValidateStereoTypeHierarchy();
      }

      /// <summary>
      /// Internal method wrapper around the UnitName setter; the same change rule applies.
      /// </summary>
      internal void SetUnitName(String name)
      {
         UnitName = name;
      }

      private void ValidateUnitName()
      {
         String validationError = null;

         SetValidationError( "UnitName", validationError );
      }
      private void ValidateUnitId()
      {
         String validationError = null;

         SetValidationError( "UnitId", validationError );
      }
      #endregion
      #region Local Fields
      private String _unitName;
      private EntityId _unitId;
      private String _stereoTypeName;
      private EntityId _stereoTypeId;
      private String _stereoTypeHierarchy;
      #endregion
      /// <summary>
      /// Casts to the unit view data type and throws InvalidCastException for anything else; names
      /// are set before their ids.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData )
      {
         BlockValueTypeNodeUnitPropertyViewData blockValueTypeNodeUnitPropertyViewData = (BlockValueTypeNodeUnitPropertyViewData)viewData;

         UnitName = blockValueTypeNodeUnitPropertyViewData.UnitName;
         UnitId = blockValueTypeNodeUnitPropertyViewData.UnitId;
         StereoTypeName = blockValueTypeNodeUnitPropertyViewData.StereoTypeName;
         StereoTypeId = blockValueTypeNodeUnitPropertyViewData.StereoTypeId;
         StereoTypeHierarchy = blockValueTypeNodeUnitPropertyViewData.StereoTypeHierarchy;
      }

      /// <summary>
      /// Names and hierarchy are not written back; only the two ids go into the view data.
      /// </summary>
      protected override void CopyToViewData( ViewData viewData )
      {
         BlockValueTypeNodeUnitPropertyViewData blockValueTypeNodeUnitPropertyViewData = (BlockValueTypeNodeUnitPropertyViewData)viewData;

         blockValueTypeNodeUnitPropertyViewData.UnitId = UnitId;
         blockValueTypeNodeUnitPropertyViewData.StereoTypeId = StereoTypeId;
      }

      /// <summary>
      /// Deferred iterator that yields the own id, the unit id and the stereotype id in that order,
      /// each skipped when null.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if( EntityId != null )
         {
            yield return EntityId;
         }
         if( UnitId != null )
         {
            yield return UnitId;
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
            // Uses the same rule as UnitId: store, validate, then notify only when the identity
            // test reports a change.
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
         set
         {
            // Unlike the id setters, this setter validates only when the text changes.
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
