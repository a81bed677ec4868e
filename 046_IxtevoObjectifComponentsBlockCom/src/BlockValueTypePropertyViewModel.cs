/*
 * Read-only presentation of a value type's name and its stereotype (name, id and hierarchy),
 * filled from BlockValueTypePropertyViewData. It derives from plain ViewModel, so it does no
 * validation. It defines no CopyToViewData, and its setters are internal, so values only flow in
 * from view data. GetObservedEntityIds reports the model's own id and the stereotype id so that
 * the framework tracks both.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   [ViewModel( typeof( BlockValueTypePropertyViewData ) )]
   public class BlockValueTypePropertyViewModel : ViewModel
   {
      #region Constructors
      public BlockValueTypePropertyViewModel()
      {
      }
      #endregion

      #region Public Properties
      public String Name
      {
         get
         {
            return _name;
         }
         internal set
         {
            // Ordinal text comparison; assigning identical text never notifies.
            if( _name != value )
            {
               _name = value;
               FirePropertyChanged( "Name" );
            }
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
         internal set
         {
            // Stores first, then notifies when null becomes an id or when EqualsIgnoreVersion
            // reports a different id; null to null stays silent.
            EntityId oldValue = _stereoTypeId;
            _stereoTypeId = value;
            if(
               ( oldValue == null && _stereoTypeId != null ) ||
               ( oldValue != null && !oldValue.EqualsIgnoreVersion( _stereoTypeId ) ) )
            {
               FirePropertyChanged( "StereoTypeId" );
            }
         }
      }
      #endregion
      #region Local Fields
      private String _name;
      private String _stereoTypeName;
      private EntityId _stereoTypeId;
      private String _stereoTypeHierarchy;
      #endregion
      /// <summary>
      /// The cast fails with InvalidCastException for other view data types; every assignment goes
      /// through an internal setter, so bindings see each real change.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData )
      {
         BlockValueTypePropertyViewData blockValueTypePropertyViewData = (BlockValueTypePropertyViewData)viewData;

         Name = blockValueTypePropertyViewData.Name;
         StereoTypeName = blockValueTypePropertyViewData.StereoTypeName;
         StereoTypeId = blockValueTypePropertyViewData.StereoTypeId;
         StereoTypeHierarchy = blockValueTypePropertyViewData.StereoTypeHierarchy;
      }

      /// <summary>
      /// Yields the own id, then the stereotype id, skipping whichever is null.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if( EntityId != null )
         {
            yield return EntityId;
         }
         if( StereoTypeId != null )
         {
            yield return StereoTypeId;
         }
      }
      public String StereoTypeHierarchy
      {
         get
         {
            return _stereoTypeHierarchy;
         }
         internal set
         {
            // Notifies only on a changed hierarchy text; going from a value to null counts as a
            // change.
            if( _stereoTypeHierarchy != value )
            {
               _stereoTypeHierarchy = value;
               FirePropertyChanged( "StereoTypeHierarchy" );
            }
         }
      }
   }
}
