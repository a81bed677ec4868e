/*
 * Keeps the diagram state of a stakeholder node (position, size, stacking order, expanded flag)
 * plus a nested StakeholderDialogModel, and maps it to and from StakeholderNodeDialogData. Each
 * changing property setter reruns the whole Validate pass and then raises a change notification.
 * CopyFromViewData obtains the nested model through ViewModelFactory.GetOrCreate, and
 * CopyToViewData converts it back with GetViewData. The nested model is tracked as a child and
 * re-parented to this node when assigned. Custom width and height are delegated to it.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	[ViewModel(typeof(StakeholderNodeDialogData))]
	public class StakeholderNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel
	{
		#region Fields
		
		private long _zIndex;
		private bool _isExpanded;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private StakeholderDialogModel _semanticElement;
		
		#endregion //Fields
		
		public StakeholderNodeDialogModel()
		{
			
		}
		
		#region Properties
		
		public long ZIndex
		{
			get
			{
				return _zIndex;
			}
			set
			{
				// Equal values are ignored, so reassigning the same value triggers neither
				// validation nor notification; the other setters use the same guard.
				if (_zIndex != value)
				{
					_zIndex = value;

					// Validation runs before the notification, so listeners reacting to the change
					// already see the refreshed error state.
					Validate();
					FirePropertyChanged(nameof(ZIndex));
				}
			}
		}
		
		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;

					Validate();
					FirePropertyChanged(nameof(IsExpanded));
				}
			}
		}
		
		public double Width
		{
			get
			{
				return _width;
			}
			set
			{
				if (_width != value)
				{
					_width = value;

					Validate();
					FirePropertyChanged(nameof(Width));
				}
			}
		}
		
		public double X
		{
			get
			{
				return _x;
			}
			set
			{
				if (_x != value)
				{
					_x = value;

					Validate();
					FirePropertyChanged(nameof(X));
				}
			}
		}
		
		public double Y
		{
			get
			{
				return _y;
			}
			set
			{
				if (_y != value)
				{
					_y = value;

					Validate();
					FirePropertyChanged(nameof(Y));
				}
			}
		}
		
		public double Height
		{
			get
			{
				return _height;
			}
			set
			{
				if (_height != value)
				{
					_height = value;

					Validate();
					FirePropertyChanged(nameof(Height));
				}
			}
		}
		
		public StakeholderDialogModel SemanticElement
		{
			get
			{
				return _semanticElement;
			}
			set
			{
				if (_semanticElement != value)
				{
					_semanticElement = value;
					// Only a non-null element is re-parented; assigning null simply drops the
					// reference.
					if (_semanticElement != null)
						_semanticElement.SetParentViewModel(this);
					Validate();
					FirePropertyChanged(nameof(SemanticElement));
				}
			}
		}
		
		#endregion //Properties

		/// <summary>
		/// Every property's check runs on any single change, including the interface properties
		/// that have no validating setter of their own.
		/// </summary>
		protected override void Validate()
		{
			ValidateZIndex();
			ValidateIsExpanded();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidateSemanticElement();
			ValidateLastOpenedDiagram();
			ValidateLastCreatedSemanticElement();
			ValidateContainerDiagramLane();
			ValidateStereoTypeCustomColor();
		}

		/// <summary>
		/// Each check of this form passes a null message, which sets no error for that property on
		/// each pass.
		/// </summary>
		private void ValidateZIndex()
		{
			string errorMessage = null;
			SetValidationError(nameof(ZIndex), errorMessage);
		}

		private void ValidateIsExpanded()
		{
			string errorMessage = null;
			SetValidationError(nameof(IsExpanded), errorMessage);
		}

		private void ValidateWidth()
		{
			string errorMessage = null;
			SetValidationError(nameof(Width), errorMessage);
		}

		private void ValidateX()
		{
			string errorMessage = null;
			SetValidationError(nameof(X), errorMessage);
		}

		private void ValidateY()
		{
			string errorMessage = null;
			SetValidationError(nameof(Y), errorMessage);
		}

		private void ValidateHeight()
		{
			string errorMessage = null;
			SetValidationError(nameof(Height), errorMessage);
		}

		private void ValidateSemanticElement()
		{
			string errorMessage = null;
			SetValidationError(nameof(SemanticElement), errorMessage);
		}

		/// <summary>
		/// The semantic element is appended to the base list even when the field is null.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_semanticElement);
			return children;
		}

		/// <summary>
		/// SemanticElement is stored straight into the field, bypassing the setter, so this path
		/// neither validates nor raises a change notification.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if(propertyName == nameof(SemanticElement))
			{
				_semanticElement = (StakeholderDialogModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Parenting happens in both branches, so base-handled children are attached to this
			// node too.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			StakeholderNodeDialogData stakeholderNodeDialogData = (StakeholderNodeDialogData)viewData;
			ZIndex = stakeholderNodeDialogData.ZIndex;
			IsExpanded = stakeholderNodeDialogData.IsExpanded;
			Width = stakeholderNodeDialogData.Width;
			X = stakeholderNodeDialogData.X;
			Y = stakeholderNodeDialogData.Y;
			Height = stakeholderNodeDialogData.Height;
			// Assigned last, after the geometry; a null element in the data yields a null model
			// rather than a factory call.
			SemanticElement = stakeholderNodeDialogData.SemanticElement != null ? ViewModelFactory.GetOrCreate<StakeholderDialogModel>(this, stakeholderNodeDialogData.SemanticElement) : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			StakeholderNodeDialogData stakeholderNodeDialogData = (StakeholderNodeDialogData)viewData;
			stakeholderNodeDialogData.ZIndex = ZIndex;
			stakeholderNodeDialogData.IsExpanded = IsExpanded;
			stakeholderNodeDialogData.Width = Width;
			stakeholderNodeDialogData.X = X;
			stakeholderNodeDialogData.Y = Y;
			stakeholderNodeDialogData.Height = Height;
			// Mirrors the read side: a null model is written as null data.
			stakeholderNodeDialogData.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<StakeholderDialogData>() : null;
		}

		/// <summary>
		/// Only this node's own entity is observed; with no EntityId the sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			//Self
			if (EntityId != null)
				yield return EntityId;
		}
		#region INodeDialogViewModel
		/// <summary>
		/// Plain auto-properties like this one raise no change notification; their checks run only
		/// when some other setter calls Validate.
		/// </summary>
		public ViewModel LastOpenedDiagram { get; set; }
		private void ValidateLastOpenedDiagram()
		{
			string errorMessage = null;
			SetValidationError(nameof(LastOpenedDiagram), errorMessage);
		}

		public StakeholderDialogModel LastCreatedSemanticElement { get; set; }
		private void ValidateLastCreatedSemanticElement()
		{
			string errorMessage = null;
			SetValidationError(nameof(LastCreatedSemanticElement), errorMessage);
		}

		/// <summary>
		/// The setter is internal, so only code in the same assembly can assign the lane.
		/// </summary>
		public LaneViewModel ContainerDiagramLane
		{
			get;
			internal set;
		}

		private void ValidateContainerDiagramLane()
		{
			string errorMessage = null;
			SetValidationError(nameof(ContainerDiagramLane), errorMessage);
		}

		public long GetCustomWidth()
		{
			// With no semantic element the result is 0, e.g. a node whose SemanticElement is null
			// reports a custom width of 0.
			return _semanticElement?.GetCustomWidth() ?? 0;
		}

		public long GetCustomHeight()
		{
			return _semanticElement?.GetCustomHeight() ?? 0;
		}
		#endregion INodeDialogViewModel

		/// <summary>
		/// Nullable, so null is distinct from any color value; it is not copied to or from the view
		/// data.
		/// </summary>
		public long? StereoTypeCustomColor { get; set; }

		private void ValidateStereoTypeCustomColor()
		{
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeCustomColor), errorMessage);
		}
	}
}
