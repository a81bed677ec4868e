/*
 * Read-only presentation of a flow property's name and its stereotype (name, id and hierarchy),
 * loaded from FlowPropertyViewData. All setters are internal and there is no write-back or
 * validation, so values change only when CopyFromViewData runs, and each real change raises a
 * notification. The command settings attribute selects the framework's Dynamic extended command
 * kind. GetObservedEntityIds tells the framework which entities this model tracks.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   [ViewModel( typeof( FlowPropertyViewData ) )]
   [ViewModelCommandSettings( RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Dynamic )]
   public class FlowPropertyViewModel : ViewModel
   {
      #region Constructors
      public FlowPropertyViewModel()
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
            // Plain string inequality; equal text raises nothing.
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
            // The id is always stored, but it is announced only when null becomes an id or
            // EqualsIgnoreVersion reports it different from the old one.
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
      public String StereoTypeHierarchy
      {
         get
         {
            return _stereoTypeHierarchy;
         }
         internal set
         {
            // Notifies on any change of the hierarchy text, including a change to or from null.
            if( _stereoTypeHierarchy != value )
            {
               _stereoTypeHierarchy = value;
               FirePropertyChanged( "StereoTypeHierarchy" );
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
      /// Throws InvalidCastException when handed other view data; values are copied through the
      /// setters in declaration order.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData )
      {
         FlowPropertyViewData flowPropertyViewData = (FlowPropertyViewData)viewData;

         Name = flowPropertyViewData.Name;
         StereoTypeName = flowPropertyViewData.StereoTypeName;
         StereoTypeId = flowPropertyViewData.StereoTypeId;
         StereoTypeHierarchy = flowPropertyViewData.StereoTypeHierarchy;
      }

      /// <summary>
      /// Yields the own id first and the stereotype id second, leaving out nulls; a property
      /// without a stereotype yields at most its own id.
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
   }
}
