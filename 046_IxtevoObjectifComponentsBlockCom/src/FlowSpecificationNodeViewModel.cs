/*
 * Diagram node that shows a flow specification. It carries layout state (position, size, z-order,
 * compartment heights, expanded flag and intermediary id) and owns one child
 * FlowSpecificationNodeFlowSpecificationViewModel that holds the semantic element.
 * CopyFromViewData loads the layout and gets or creates the child through ViewModelFactory, then
 * SetDefaultSize replaces non-positive sizes. CopyToViewData writes everything back, including the
 * child's own view data. Command context comes from the child through SemanticElementId, while
 * observation uses the node's own EntityId. For a node created in a dialog,
 * InitSemanticElementAndAttachTmpNodeToPropertyChanged builds a fresh child and keeps its Name in
 * step with the dialog.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   [ViewModel( typeof( FlowSpecificationNodeViewData ) )]
   [ViewModelCommandSettings( RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic )]
   public class FlowSpecificationNodeViewModel : GraphNodeViewModel
   {
      #region Constructors
      /// <summary>
      /// Applies the default size at construction, so a new node has a usable size before any view
      /// data arrives.
      /// </summary>
      public FlowSpecificationNodeViewModel()
      {
         SetDefaultSize();
         InitializeNodeElements();
      }
      #endregion

      /// <summary>
      /// Returns the id of the flow specification child, not of the node; it is null until a child
      /// is set, which is the case right after construction.
      /// </summary>
      public override EntityId SemanticElementId
      {
         get
         {
            if (_flowSpecification == null)
            {
               return null;
            }
            return _flowSpecification.EntityId;
         }
      }

      /// <summary>
      /// The child's owner id, or null when no child is set.
      /// </summary>
      public EntityId SemanticElementOwnerId
      {
         get
         {
            if (_flowSpecification == null)
            {
               return null;
            }
            return _flowSpecification.OwnerEntityId;
         }
      }

      #region Public Properties
      public override long ZIndex
      {
         get => _zIndex;
         // Every layout setter below follows one pattern: skip equal values, store, revalidate
         // every property, then notify.
         set
         {
            if( _zIndex != value )
            {
               Int64 oldValue = _zIndex;
               _zIndex = value;
               Validate();
               FirePropertyChanged( "ZIndex" );
            }
         }
      }
      public override string RelativeCompartmentHeightsAsString
      {
         get => _relativeCompartmentHeightsAsString;
         set
         {
            if( _relativeCompartmentHeightsAsString != value )
            {
               String oldValue = _relativeCompartmentHeightsAsString;
               _relativeCompartmentHeightsAsString = value;
               Validate();
               FirePropertyChanged( "RelativeCompartmentHeightsAsString" );
            }
         }
      }
      public override double Width
      {
         get => _width;
         set
         {
            // Double inequality: NaN is never equal to itself, so assigning NaN validates and
            // notifies every time.
            if( _width != value )
            {
               Double oldValue = _width;
               _width = value;
               Validate();
               FirePropertyChanged( "Width" );
            }
         }
      }
      public override double X
      {
         get => _x;
         set
         {
            if( _x != value )
            {
               Double oldValue = _x;
               _x = value;
               Validate();
               FirePropertyChanged( "X" );
            }
         }
      }
      public override double Y
      {
         get => _y;
         set
         {
            if( _y != value )
            {
               Double oldValue = _y;
               _y = value;
               Validate();
               FirePropertyChanged( "Y" );
            }
         }
      }
      public override double Height
      {
         get => _height;
         set
         {
            if( _height != value )
            {
               Double oldValue = _height;
               _height = value;
               Validate();
               FirePropertyChanged( "Height" );
            }
         }
      }
      public override bool IsExpanded
      {
         get => _isExpanded;
         set
         {
            if( _isExpanded != value )
            {
               Boolean oldValue = _isExpanded;
               _isExpanded = value;
               Validate();
               FirePropertyChanged( "IsExpanded" );
            }
         }
      }
      public override string IntermediaryId
      {
         get => _intermediaryId;
         set
         {
            if( _intermediaryId != value )
            {
               String oldValue = _intermediaryId;
               _intermediaryId = value;
               Validate();
               FirePropertyChanged( "IntermediaryId" );
            }
         }
      }
      public FlowSpecificationNodeFlowSpecificationViewModel FlowSpecification
      {
         get => _flowSpecification;
         // Reference change test. A non-null new child is told that this node is its parent before
         // validation and notification, while the previous child is left as it was.
         set
         {
            if( _flowSpecification != value )
            {
               _flowSpecification = value;
               if( _flowSpecification != null )
               {
                  _flowSpecification.SetParentViewModel( this );
               }
               Validate();
               FirePropertyChanged( "FlowSpecification" );
            }
         }
      }
      #endregion
      #region Validation
      /// <summary>
      /// Nine validators, one per property, all run on every change; each records a null error
      /// under its property's name.
      /// </summary>
      protected override void Validate()
      {
         ValidateZIndex();
         ValidateRelativeCompartmentHeightsAsString();
         ValidateWidth();
         ValidateX();
         ValidateY();
         ValidateHeight();
         ValidateIsExpanded();
         ValidateIntermediaryId();
         ValidateFlowSpecification();
      }

      private void ValidateZIndex()
      {
         String validationError = null;

         SetValidationError( "ZIndex", validationError );
      }
      private void ValidateRelativeCompartmentHeightsAsString()
      {
         String validationError = null;

         SetValidationError( "RelativeCompartmentHeightsAsString", validationError );
      }
      private void ValidateWidth()
      {
         String validationError = null;

         SetValidationError( "Width", validationError );
      }
      private void ValidateX()
      {
         String validationError = null;

         SetValidationError( "X", validationError );
      }
      private void ValidateY()
      {
         String validationError = null;

         SetValidationError( "Y", validationError );
      }
      private void ValidateHeight()
      {
         String validationError = null;

         SetValidationError( "Height", validationError );
      }
      private void ValidateIsExpanded()
      {
         String validationError = null;

         SetValidationError( "IsExpanded", validationError );
      }
      private void ValidateIntermediaryId()
      {
         String validationError = null;

         SetValidationError( "IntermediaryId", validationError );
      }
      private void ValidateFlowSpecification()
      {
         String validationError = null;

         SetValidationError( "FlowSpecification", validationError );
      }
      #endregion
      #region Local Fields
      private Int64 _zIndex;
      private String _relativeCompartmentHeightsAsString;
      private Double _width;
      private Double _x;
      private Double _y;
      private Double _height;
      private Boolean _isExpanded;
      private String _intermediaryId;
      private FlowSpecificationNodeFlowSpecificationViewModel _flowSpecification;
      #endregion
      /// <summary>
      /// Appends the flow specification field to the base children so that walks over the children
      /// reach it.
      /// </summary>
      protected override List<ViewModel> GetChildren()
      {
         List<ViewModel> children = base.GetChildren();
         children.Add(_flowSpecification);
         return children;
      }

      /// <summary>
      /// The "FlowSpecification" name writes the field directly, bypassing the setter's validation
      /// and notification; other names go to the base. In both cases the child's parent becomes
      /// this node.
      /// </summary>
      protected override void AddChild ( ViewModel childViewModel, string propertyName )
      {
         if( propertyName == "FlowSpecification" )
         {
            _flowSpecification = (FlowSpecificationNodeFlowSpecificationViewModel)childViewModel;
         }
         else
         {
            base.AddChild( childViewModel, propertyName );
         }
         childViewModel.SetParentViewModel( this );
      }

      /// <summary>
      /// Layout is copied first, then the child. A null child in the view data clears
      /// FlowSpecification; otherwise ViewModelFactory returns an existing or new child for this
      /// node and that view data. SetDefaultSize runs last, so zero sizes from view data are
      /// replaced: for example, Width 0 and Height 150 end as Width 200 and Height 150.
      /// </summary>
      protected override void CopyFromViewData( ViewData viewData )
      {
         FlowSpecificationNodeViewData flowSpecificationNodeViewData = (FlowSpecificationNodeViewData)viewData;

         ZIndex = flowSpecificationNodeViewData.ZIndex;
         RelativeCompartmentHeightsAsString = flowSpecificationNodeViewData.RelativeCompartmentHeightsAsString;
         Width = flowSpecificationNodeViewData.Width;
         X = flowSpecificationNodeViewData.X;
         Y = flowSpecificationNodeViewData.Y;
         Height = flowSpecificationNodeViewData.Height;
         IntermediaryId = flowSpecificationNodeViewData.IntermediaryId;
         IsExpanded = flowSpecificationNodeViewData.IsExpanded;
         FlowSpecification = flowSpecificationNodeViewData.FlowSpecification == null ? null : ViewModelFactory.GetOrCreate<FlowSpecificationNodeFlowSpecificationViewModel>( this, flowSpecificationNodeViewData.FlowSpecification );
         SetDefaultSize();
      }

      /// <summary>
      /// Replaces only non-positive values: CollapsedHeight becomes 45, and Width and Height become
      /// 200. Width and Height go through their setters, so a replacement validates and notifies; a
      /// width of 10 stays 10.
      /// </summary>
      private void SetDefaultSize()
      {
         if (CollapsedHeight <= 0)
         {
            CollapsedHeight = 45;
         }
         if (Width <= 0)
         {
            Width = 200;
         }
         if (Height <= 0)
         {
            Height = 200;
         }
      }

      /// <summary>
      /// Mirrors CopyFromViewData; the child is converted through its own GetViewData so that its
      /// changes travel with the node.
      /// </summary>
      protected override void CopyToViewData( ViewData viewData )
      {
         FlowSpecificationNodeViewData flowSpecificationNodeViewData = (FlowSpecificationNodeViewData)viewData;

         flowSpecificationNodeViewData.ZIndex = ZIndex;
         flowSpecificationNodeViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
         flowSpecificationNodeViewData.Width = Width;
         flowSpecificationNodeViewData.X = X;
         flowSpecificationNodeViewData.Y = Y;
         flowSpecificationNodeViewData.Height = Height;
         flowSpecificationNodeViewData.IsExpanded = IsExpanded;
         flowSpecificationNodeViewData.FlowSpecification = FlowSpecification == null ? null : FlowSpecification.GetViewData<FlowSpecificationNodeFlowSpecificationViewData>();
         flowSpecificationNodeViewData.IntermediaryId = IntermediaryId;
      }

      /// <summary>
      /// Observes only the node's own id; the semantic element's entity is not listed here.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if( EntityId != null )
         {
            yield return EntityId;
         }
      }

      private void InitializeNodeElements()
      {
      }

      /// <summary>
      /// Returns true for every diagram model and entity type id; neither argument is consulted.
      /// </summary>
      public static bool CanBeAddedToDiagram( BlockDiagramWindowModel diagramModel, string entityTypeId )
      {
         return true;
      }

      /// <summary>
      /// The command context is the semantic element, not the node, so deviance commands target the
      /// flow specification; this yields null when no child is set.
      /// </summary>
      protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
      {         
         yield return SemanticElementId;
      }

      /// <summary>
      /// Order matters: the child must be created and initialised with the owner id and this node
      /// before subscribing, because the handler writes FlowSpecification.Name.
      /// </summary>
      public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, FlowSpecificationNodeDialogModel dialogModel)
      {
         FlowSpecification = new FlowSpecificationNodeFlowSpecificationViewModel();
         FlowSpecification.InitNew(semanticElementOwnerId, this);
         AttachTmpNodeToPropertyChanged(dialogModel);
      }

      public void AttachTmpNodeToPropertyChanged(FlowSpecificationNodeDialogModel dialogModel)
      {
         //Set node name while editing in dialog
         dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
         {
            if (e.PropertyName == "Name")
            {
               FlowSpecification.Name = dialogModel.SemanticElement.Name;

            }
         };
      }

   }
}
