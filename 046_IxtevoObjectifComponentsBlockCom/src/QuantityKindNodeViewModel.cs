/*
 * Represents one quantity kind node on a block diagram: its position, size, stacking order,
 * expansion state and compartment layout, plus one child view model that holds the quantity kind's
 * own fields. The node takes its semantic identity from that child, so SemanticElementId and
 * SemanticElementOwnerId stay null until a child is set. CopyFromViewData and CopyToViewData
 * translate to and from QuantityKindNodeViewData, and the child is created or reused through
 * ViewModelFactory. Every path that installs the child also makes this node its parent. For a new
 * element, InitSemanticElementAndAttachTmpNodeToPropertyChanged creates the child and then keeps
 * its Name in step with the dialog's semantic element.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   using System.Collections.Generic;
   using Ixtevo.Objectif.Components.BlockComponent;
   using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
   using Ixtevo.RiaFramework.RiaDiagram;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;

   [ViewModel(typeof(QuantityKindNodeViewData))]
   [ViewModelCommandSettings((SupportedExtendedViewModelCommandKind)14)]
   public class QuantityKindNodeViewModel : GraphNodeViewModel
   {
      /// <summary>
      /// Layout backing fields start at zero, and SetDefaultSize treats zero or less as not yet
      /// sized.
      /// </summary>
      private long _zIndex;
      private bool _isExpanded;
      private string _relativeCompartmentHeightsAsString;
      private double _width;
      private double _x;
      private double _y;
      private double _height;
      private string _intermediaryId;
      private QuantityKindNodeQuantityKindViewModel _quantityKind;

      public QuantityKindNodeViewModel()
      {
       // With all fields at zero, a fresh node becomes 200 wide and 90 high with a collapsed
       // height of 45.
       SetDefaultSize();
        InitializeNodeElements();
        
      }

      public override long ZIndex
      {
         get => _zIndex;
         set
         {
            if (_zIndex != value)
            {
               var oldValue = _zIndex;
               _zIndex = value;
               Validate();
               FirePropertyChanged(nameof(ZIndex));
            }
         }
      }

      public override EntityId SemanticElementId
      {
         get
         {
            // The null-conditional returns null instead of throwing when no child is attached.
            return _quantityKind?.EntityId;
         }
      }

      public EntityId SemanticElementOwnerId
      {
         get
         {
            return _quantityKind?.OwnerEntityId;
         }
      }
   
      public override bool IsExpanded
      {
         get => _isExpanded;
         set
         {
            if (_isExpanded != value)
            {
               var oldValue = _isExpanded;
               _isExpanded = value;
               Validate();
               FirePropertyChanged(nameof(IsExpanded));
            }
         }
      }

      public override string RelativeCompartmentHeightsAsString
      {
         get => _relativeCompartmentHeightsAsString;
         set
         {
            if (_relativeCompartmentHeightsAsString != value)
            {
               var oldValue = _relativeCompartmentHeightsAsString;
               _relativeCompartmentHeightsAsString = value;
               Validate();
               FirePropertyChanged(nameof(RelativeCompartmentHeightsAsString));
            }
         }
      }

      public override double Width
      {
         get => _width;
         set
         {
            // Doubles compare with !=, and NaN never equals itself, so assigning NaN raises a
            // change on every set.
            if (_width != value)
            {
               var oldValue = _width;
               _width = value;
               Validate();
               FirePropertyChanged(nameof(Width));
            }
         }
      }

      public override double X
      {
         get => _x;
         set
         {
            if (_x != value)
            {
               var oldValue = _x;
               _x = value;
               Validate();
               FirePropertyChanged(nameof(X));
            }
         }
      }

      public override double Y
      {
         get => _y;
         set
         {
            if (_y != value)
            {
               var oldValue = _y;
               _y = value;
               Validate();
               FirePropertyChanged(nameof(Y));
            }
         }
      }

      public override double Height
      {
         get => _height;
         set
         {
            if (_height != value)
            {
               var oldValue = _height;
               _height = value;
               Validate();
               FirePropertyChanged(nameof(Height));
            }
         }
      }

      public override string IntermediaryId
      {
         get => _intermediaryId;
         set
         {
            if (_intermediaryId != value)
            {
               var oldValue = _intermediaryId;
               _intermediaryId = value;
               Validate();
               FirePropertyChanged(nameof(IntermediaryId));
            }
         }
      }

      public QuantityKindNodeQuantityKindViewModel QuantityKind
      {
         get => _quantityKind;
         set
         {
            // Reference comparison. Installing the child here sets its parent, validates and
            // notifies, while AddChild only sets the field and the parent.
            if (_quantityKind != value)
            {
               _quantityKind = value;
               // Null is accepted and clears the child, and no parent call is made for it.
               if (_quantityKind != null)
                  _quantityKind.SetParentViewModel(this);
               
               Validate();
               FirePropertyChanged(nameof(QuantityKind));
            }
         }
      }

      /// <summary>
      /// Reruns all nine checks after any public property change, and each check records a null
      /// error under its property name.
      /// </summary>
      protected override void Validate()
      {
         ValidateZIndex();
         ValidateIsExpanded();
         ValidateRelativeCompartmentHeightsAsString();
         ValidateWidth();
         ValidateX();
         ValidateY();
         ValidateHeight();
         ValidateIntermediaryId();
         ValidateQuantityKind();
      }
      
      void ValidateZIndex()
      {
         string validationError = null;
         SetValidationError(nameof(ZIndex), validationError);
      }
      
      void ValidateIsExpanded()
      {
         string validationError = null;
         SetValidationError(nameof(IsExpanded), validationError);
      }
      
      void ValidateRelativeCompartmentHeightsAsString()
      {
         string validationError = null;
         SetValidationError(nameof(RelativeCompartmentHeightsAsString), validationError);
      }
      
      void ValidateWidth()
      {
         string validationError = null;
         SetValidationError(nameof(Width), validationError);
      }

      void ValidateX()
      {
         string validationError = null;
         SetValidationError(nameof(X), validationError);
      }

      void ValidateY()
      {
         string validationError = null;
         SetValidationError(nameof(Y), validationError);
      }

      void ValidateHeight()
      {
         string validationError = null;
         SetValidationError(nameof(Height), validationError);
      }
      
      void ValidateIntermediaryId()
      {
         string validationError = null;
         SetValidationError(nameof(IntermediaryId), validationError);
      }
      
      void ValidateQuantityKind()
      {
         string validationError = null;
         SetValidationError(nameof(QuantityKind), validationError);
      }
      
      protected override List<ViewModel> GetChildren()
      {
         // Appends the child to the base's list, even when the field is null.
         var children = base.GetChildren();
         children.Add(_quantityKind);
         return children;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         // Only the QuantityKind name is handled here. The field is written directly, so neither
         // Validate nor a change event runs, and any other name goes to the base.
         if (propertyName == nameof(QuantityKind))
         {
            _quantityKind = (QuantityKindNodeQuantityKindViewModel)childViewModel;
         }

         else
         {
            base.AddChild(childViewModel, propertyName);
         }

         // Runs for both branches, so every child added this way gets this node as its parent.
         childViewModel.SetParentViewModel(this);
      }

      protected override void CopyFromViewData (ViewData viewData)
      {
         // Throws InvalidCastException if the view data is not a QuantityKindNodeViewData.
         var typedViewData = (QuantityKindNodeViewData)viewData;
         ZIndex = typedViewData.ZIndex;
         IsExpanded = typedViewData.IsExpanded;
         RelativeCompartmentHeightsAsString = typedViewData.RelativeCompartmentHeightsAsString;
         Width = typedViewData.Width;
         X = typedViewData.X;
         Y = typedViewData.Y;
         Height = typedViewData.Height;
         IntermediaryId = typedViewData.IntermediaryId;
         // A null child in the view data clears the child. Otherwise the factory returns an
         // existing or new child view model with this node as its parent.
         QuantityKind = typedViewData.QuantityKind == null ? null : ViewModelFactory.GetOrCreate<QuantityKindNodeQuantityKindViewModel>(this, typedViewData.QuantityKind);
         // Runs after the copy so that sizes of zero or less from the view data are replaced; for
         // example, Width 0 and Height 120 become Width 200 and Height 120.
         SetDefaultSize();
      }

      private void SetDefaultSize()
        {
            // Only values at or below zero are replaced, and any positive value is kept, however
            // small. Width and Height go through their setters, so a replacement raises a change.
            if (this.CollapsedHeight <= 0)
            {
                this.CollapsedHeight = 45;
            }

            if (this.Width <= 0)
            {
                this.Width = 200;
            }

            if (this.Height <= 0)
            {
                this.Height = 90;
            }

        }

      protected override void CopyToViewData (ViewData viewData)
      {
         var typedViewData = (QuantityKindNodeViewData)viewData;
         typedViewData.ZIndex = ZIndex;
         typedViewData.IsExpanded = IsExpanded;
         typedViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
         typedViewData.Width = Width;
         typedViewData.X = X;
         typedViewData.Y = Y;
         typedViewData.Height = Height;
         // The child produces its own view data, and a missing child gives null.
         typedViewData.QuantityKind = (QuantityKind == null) ? null : QuantityKind.GetViewData<QuantityKindNodeQuantityKindViewData>();
         typedViewData.IntermediaryId = IntermediaryId;
      }

      /// <summary>
      /// Reports only the node's own id; the child view model reports its stereotype and state ids
      /// itself.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
            yield return EntityId;
      }

      void InitializeNodeElements()
      {
         {
         }
      }
      
      /// <summary>
      /// Accepts every diagram and entity type id.
      /// </summary>
      public static bool CanBeAddedToDiagram(BlockDiagramWindowModel diagramModel, string entityTypeId)
      {
         return true;
      }
      
      /// <summary>
      /// Yields exactly one id, the child's EntityId, which is null when no child is set.
      /// </summary>
      protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
      {
         yield return SemanticElementId;
      }
      
      public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, QuantityKindNodeDialogModel dialogModel)
      {
         // Creates the child before subscribing, because the handler writes to QuantityKind.Name.
         this.QuantityKind = new QuantityKindNodeQuantityKindViewModel();

         // InitNew receives the owner id and this node.
         QuantityKind.InitNew(semanticElementOwnerId, this);
         
         AttachTmpNodeToPropertyChanged(dialogModel);
      }
      
      public void AttachTmpNodeToPropertyChanged(QuantityKindNodeDialogModel dialogModel)
      {


         // The lambda captures this node and the dialog model, and it reads QuantityKind when the
         // event fires, so a child set later receives the name.
         dialogModel.SemanticElement.PropertyChanged += (sender, e) => 
         {
           // Only changes to Name are copied, and other property changes on the semantic element
           // are ignored.
           if (e.PropertyName == "Name")
                {
                    this.QuantityKind.Name = dialogModel.SemanticElement.Name;
                }
         };

      }
   }
}
