/*
 * Represents one unit node on a block diagram: its position, size, stacking order, expansion state
 * and compartment layout, plus one child view model that carries the unit's own data.
 * SemanticElementId and SemanticElementOwnerId are read from that child and are null while no
 * child is set. View data flows in through CopyFromViewData, which gets or creates the child
 * through ViewModelFactory and then restores default sizes, and flows out through CopyToViewData.
 * For a new unit, InitSemanticElementAndAttachTmpNodeToPropertyChanged creates the child and then
 * copies Name changes from the dialog's semantic element into it.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
   using System.Collections.Generic;
   using Ixtevo.Objectif.Components.BlockComponent;
   using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
   using Ixtevo.RiaFramework.RiaDiagram;
   using Ixtevo.RiaFramework.RiaViewData;
   using Ixtevo.RiaFramework.RiaViewModel;

   [ViewModel(typeof(UnitNodeViewData))]
   [ViewModelCommandSettings((SupportedExtendedViewModelCommandKind)14)]
   public class UnitNodeViewModel : GraphNodeViewModel
   {
      /// <summary>
      /// Layout fields start at zero, and SetDefaultSize treats zero or less as unsized.
      /// </summary>
      private long _zIndex;
      private bool _isExpanded;
      private string _relativeCompartmentHeightsAsString;
      private double _width;
      private double _x;
      private double _y;
      private double _height;
      private string _intermediaryId;
      private UnitNodeUnitViewModel _unit;

      public UnitNodeViewModel()
      {
       // With all fields at zero, this gives a new node 200 by 106 and a collapsed height of 45.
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
            // Returns null rather than throwing while _unit is unset.
            return _unit?.EntityId;
         }
      }

      public EntityId SemanticElementOwnerId
      {
         get
         {
            return _unit?.OwnerEntityId;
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
            // Assigning NaN always raises a change, because NaN is never equal to itself.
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

      public UnitNodeUnitViewModel Unit
      {
         get => _unit;
         set
         {
            // The child is compared by reference. Installing it here sets the parent, validates
            // and notifies, unlike AddChild, which only sets the field and the parent.
            if (_unit != value)
            {
               _unit = value;
               // A null value clears the child without any parent call.
               if (_unit != null)
                  _unit.SetParentViewModel(this);
               
               Validate();
               FirePropertyChanged(nameof(Unit));
            }
         }
      }

      /// <summary>
      /// All nine checks run after any change through a public setter, and each check records a
      /// null error.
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
         ValidateUnit();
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
      
      void ValidateUnit()
      {
         string validationError = null;
         SetValidationError(nameof(Unit), validationError);
      }
      
      protected override List<ViewModel> GetChildren()
      {
         // Appends _unit to the base list, even when it is null.
         var children = base.GetChildren();
         children.Add(_unit);
         return children;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         // For the Unit name the field is set directly, so neither Validate nor PropertyChanged
         // runs. Any other name goes to the base.
         if (propertyName == nameof(Unit))
         {
            _unit = (UnitNodeUnitViewModel)childViewModel;
         }

         else
         {
            base.AddChild(childViewModel, propertyName);
         }

         // Applies to both branches, so every child added this way gets this node as its parent.
         childViewModel.SetParentViewModel(this);
      }

      protected override void CopyFromViewData (ViewData viewData)
      {
         // A view data object of any other type makes the cast throw.
         var typedViewData = (UnitNodeViewData)viewData;
         ZIndex = typedViewData.ZIndex;
         IsExpanded = typedViewData.IsExpanded;
         RelativeCompartmentHeightsAsString = typedViewData.RelativeCompartmentHeightsAsString;
         Width = typedViewData.Width;
         X = typedViewData.X;
         Y = typedViewData.Y;
         Height = typedViewData.Height;
         IntermediaryId = typedViewData.IntermediaryId;
         // Null in the view data clears the child. Otherwise the factory returns an existing or
         // new child with this node as its parent.
         Unit = typedViewData.Unit == null ? null : ViewModelFactory.GetOrCreate<UnitNodeUnitViewModel>(this, typedViewData.Unit);
         // Runs after the copy, so a Height of 0 from the view data becomes 106 while a Height of
         // 80 is kept.
         SetDefaultSize();
      }

      private void SetDefaultSize()
        {
            // Only values of zero or less are replaced. Width and Height are set through their
            // setters, so a replacement raises a change.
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
                this.Height = 106;
            }

        }

      protected override void CopyToViewData (ViewData viewData)
      {
         var typedViewData = (UnitNodeViewData)viewData;
         typedViewData.ZIndex = ZIndex;
         typedViewData.IsExpanded = IsExpanded;
         typedViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
         typedViewData.Width = Width;
         typedViewData.X = X;
         typedViewData.Y = Y;
         typedViewData.Height = Height;
         // The child builds its own view data, and a missing child gives null.
         typedViewData.Unit = (Unit == null) ? null : Unit.GetViewData<UnitNodeUnitViewData>();
         typedViewData.IntermediaryId = IntermediaryId;
      }

      /// <summary>
      /// Only the node's own id is observed here.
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
      /// Returns true for any diagram and any entity type id.
      /// </summary>
      public static bool CanBeAddedToDiagram(BlockDiagramWindowModel diagramModel, string entityTypeId)
      {
         return true;
      }
      
      /// <summary>
      /// Yields a single id, the child's EntityId, which is null while no child is set.
      /// </summary>
      protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
      {
         yield return SemanticElementId;
      }
      
      public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, UnitNodeDialogModel dialogModel)
      {
         // The child must exist before the handler below can write to Unit.Name.
         this.Unit = new UnitNodeUnitViewModel();

         // InitNew receives the owner id and this node.
         Unit.InitNew(semanticElementOwnerId, this);
         
         AttachTmpNodeToPropertyChanged(dialogModel);
      }
      
      public void AttachTmpNodeToPropertyChanged(UnitNodeDialogModel dialogModel)
      {
         // The handler captures this node and reads Unit when the event fires, not when it
         // subscribes.
         dialogModel.SemanticElement.PropertyChanged += (sender, e) => 
         {
           // Only changes to Name are copied into the child.
           if (e.PropertyName == "Name")
                {
                    this.Unit.Name = dialogModel.SemanticElement.Name;
                }
         };


      }
   }
}
