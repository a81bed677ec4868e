/*
 * Presents one flow property as listed inside a flow specification node: the direction flags In
 * and Out, its name, its stereotype and its type, each with a name and an id. Values arrive only
 * through CopyFromViewData, which routes them through internal setters so that every real change
 * raises a notification. There is no write-back and no validation. GetObservedEntityIds names the
 * entities whose changes matter to this entry. GetDevianceCommandContextEntityIds narrows the
 * command context to the entry's own entity.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   [ViewModel( typeof( FlowSpecificationNodeFlowPropertyViewData ) )]
   [ViewModelCommandSettings( RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Dynamic )]
   public class FlowSpecificationNodeFlowPropertyViewModel : ViewModel
   {
      #region Constructors
      public FlowSpecificationNodeFlowPropertyViewModel()
      {
      }
      #endregion

      #region Public Properties
      public Boolean In
      {
         get
         {
            return _in;
         }
         internal set
         {
            // In and Out are kept independently; nothing here makes them exclusive, so both,
            // either or neither can be set as the view data says.
            if( _in != value )
            {
               _in = value;
               FirePropertyChanged( "In" );
            }
         }
      }
      public Boolean Out
      {
         get
         {
            return _out;
         }
         internal set
         {
            if( _out != value )
            {
               _out = value;
               FirePropertyChanged( "Out" );
            }
         }
      }
      public String Name
      {
         get
         {
            return _name;
         }
         internal set
         {
            if( _name != value )
            {
               _name = value;
               FirePropertyChanged( "Name" );
            }
         }
      }
      /// <summary>
      /// Copies eight values, the flags first; the cast throws InvalidCastException for other view
      /// data types.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData )
      {
         FlowSpecificationNodeFlowPropertyViewData flowSpecificationNodeFlowPropertyViewData = (FlowSpecificationNodeFlowPropertyViewData)viewData;

         In = flowSpecificationNodeFlowPropertyViewData.In;
         Out = flowSpecificationNodeFlowPropertyViewData.Out;
         Name = flowSpecificationNodeFlowPropertyViewData.Name;
         StereoTypeName = flowSpecificationNodeFlowPropertyViewData.StereoTypeName;
         StereoTypeId = flowSpecificationNodeFlowPropertyViewData.StereoTypeId;
         StereoTypeHierarchy = flowSpecificationNodeFlowPropertyViewData.StereoTypeHierarchy;
         TypeName = flowSpecificationNodeFlowPropertyViewData.TypeName;
         TypeId = flowSpecificationNodeFlowPropertyViewData.TypeId;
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

      /// <summary>
      /// Yields up to three ids in the order own, stereotype, type; each null is skipped, so a
      /// property without a type yields at most two.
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
         if ( TypeId != null )
         {
            yield return TypeId;
         }
      }

      /// <summary>
      /// Yields exactly one value, the own EntityId, so the command context never includes the
      /// stereotype or the type.
      /// </summary>
      protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
      {         
         yield return EntityId;
      }
      #endregion
      #region Local Fields
      /// <summary>
      /// Backing fields; _in and _out are false until view data sets them.
      /// </summary>
      private Boolean _in;
      private Boolean _out;
      private String _name;
      private String _stereoTypeName;
      private EntityId _stereoTypeId;
      private String _typeName;
      private EntityId _typeId;
      private String _stereoTypeHierarchy;
      #endregion
      public EntityId StereoTypeId
      {
         get
         {
            return _stereoTypeId;
         }
         internal set
         {
            // Assigns, then notifies only when null becomes an id or EqualsIgnoreVersion reports a
            // different entity.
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
      public String TypeName
      {
         get
         {
            return _typeName;
         }
         internal set
         {
            // Notifies only when the type name text differs.
            if( _typeName != value )
            {
               _typeName = value;
               FirePropertyChanged( "TypeName" );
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
            if( _stereoTypeHierarchy != value )
            {
               _stereoTypeHierarchy = value;
               FirePropertyChanged( "StereoTypeHierarchy" );
            }
         }
      }
      public EntityId TypeId
      {
         get
         {
            return _typeId;
         }
         internal set
         {
            // Uses the same identity test as StereoTypeId; a repeated assignment of an equal id is
            // stored silently.
            EntityId oldValue = _typeId;
            _typeId = value;
            if(
               ( oldValue == null && _typeId != null ) ||
               ( oldValue != null && !oldValue.EqualsIgnoreVersion( _typeId ) ) )
            {
               FirePropertyChanged( "TypeId" );
            }
         }
      }
   }
}
