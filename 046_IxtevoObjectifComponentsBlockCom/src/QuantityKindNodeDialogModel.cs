using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// View model Kind of Quantity nodeView.
	/// </summary>
	[ViewModel(typeof(QuantityKindNodeDialogData))]
	public class QuantityKindNodeDialogModel : ValidatingViewModel, INodeDialogViewModel
	{
		#region ---private members---

		/// <summary>
		/// Node layout fields: stacking order, position and size of the node on the diagram. They
		/// are copied to and from the view data unchanged and are never range-checked here.
		/// </summary>
		private long _zIndex;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		/// <summary>
		/// The dialog model of the quantity kind this node shows. It is the only child this view
		/// model adds to the child list.
		/// </summary>
		private QuantityKindDialogModel _semanticElement;

		#endregion
		#region ---constructors---

		/// <summary>
		/// Initializes a new instance of the <see cref="QuantityKindNodeDialogModel">QuantityKindNodeDialogModel view model</see> class.
		/// </summary>
		public QuantityKindNodeDialogModel()
		{
		}

		#endregion
		#region ---public properties---

		/// <summary>
		/// Gets or sets the ZIndex.
		/// </summary>
		public long ZIndex
		{
			get
			{
				return _zIndex;
			}
			set
			{
				if (_zIndex != value)
				{
					var oldValue = _zIndex;
					_zIndex = value;

					// Validate runs before the change notification, so listeners reacting to the
					// notification already see the refreshed validation errors.
					Validate();
					FirePropertyChanged("ZIndex");
				}
			}
		}
		/// <summary>
		/// Gets or sets the Width.
		/// </summary>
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
					var oldValue = _width;
					_width = value;

					// Setting any property re-runs every validation step, not only the one for
					// this property. A batch copy from view data therefore validates once per
					// changed field.
					Validate();
					FirePropertyChanged("Width");
				}
			}
		}
		/// <summary>
		/// Gets or sets the X.
		/// </summary>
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
					var oldValue = _x;
					_x = value;

					// Doubles are compared with exact inequality, so a move of even a tiny
					// fraction still counts as a change and fires a notification.
					Validate();
					FirePropertyChanged("X");
				}
			}
		}
		/// <summary>
		/// Gets or sets the Y.
		/// </summary>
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
					var oldValue = _y;
					_y = value;

					Validate();
					FirePropertyChanged("Y");
				}
			}
		}
		/// <summary>
		/// Gets or sets the Height.
		/// </summary>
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
					var oldValue = _height;
					_height = value;

					Validate();
					FirePropertyChanged("Height");
				}
			}
		}
		/// <summary>
		/// Gets or sets the corresponding SemanticElement.
		/// </summary>
		public QuantityKindDialogModel SemanticElement
		{
			get
			{
				return _semanticElement;
			}
			set
			{
				if (_semanticElement != value)
				{
					// The new element gets this node as its parent before validation runs. A
					// previous element is not detached here.
					_semanticElement = value;
					if (_semanticElement != null)
					{
						_semanticElement.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("SemanticElement");
				}
			}
		}
		/// <summary>
		/// Validates this view model.
		/// </summary>
		protected override void Validate()
		{
			// Each step clears or sets the error entry for one property. At present every step
			// here passes null, so this view model never reports a layout or semantic-element
			// error of its own.
			ValidateZIndex();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidateSemanticElement();
			ValidateIsReadOnly();
			ValidateContainerDiagramLane();
			ValidateStereoTypeCustomColor();
		}

		/// <summary>
		/// Validates the ZIndex.
		/// </summary>
		private void ValidateZIndex()
		{
			string validationError = null;
			SetValidationError(nameof(ZIndex), validationError);
		}
		/// <summary>
		/// Validates the Width.
		/// </summary>
		private void ValidateWidth()
		{
			string validationError = null;
			SetValidationError(nameof(Width), validationError);
		}
		/// <summary>
		/// Validates the X.
		/// </summary>
		private void ValidateX()
		{
			string validationError = null;
			SetValidationError(nameof(X), validationError);
		}
		/// <summary>
		/// Validates the Y.
		/// </summary>
		private void ValidateY()
		{
			string validationError = null;
			SetValidationError(nameof(Y), validationError);
		}
		/// <summary>
		/// Validates the Height.
		/// </summary>
		private void ValidateHeight()
		{
			string validationError = null;
			SetValidationError(nameof(Height), validationError);
		}
		/// <summary>
		/// Validates the SemanticElement.
		/// </summary>
		private void ValidateSemanticElement()
		{
			string validationError = null;
			SetValidationError(nameof(SemanticElement), validationError);
		}
		#endregion

		/// <summary>
		/// Gets the child view models of this view model.
		/// </summary>
		/// <returns>Returns the list of child view models.</returns>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// _semanticElement is added even when it is null. The base implementation must
			// therefore tolerate null entries in the child list.
			children.Add(_semanticElement);
			return children;
		}

		/// <summary>
		/// Adds a child view model to the internal list of child view models based on the value of
		/// <paramref name="propertyName"/>.
		/// </summary>
		/// <param name="childViewModel">The child view model to be added.</param>
		/// <param name="propertyName">The name of this view model's property that triggered the add operation.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(SemanticElement))
			{
				// The field is assigned directly and the setter is bypassed. No validation or
				// change notification happens on this path, and the parent link is set once, just
				// below.
				_semanticElement = (QuantityKindDialogModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// The parent link is set for every child, whichever branch stored it.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copies the values from <paramref name="viewData"/> into this view model instance.
		/// </summary>
		/// <param name="viewData">The view data instance.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (QuantityKindNodeDialogData)viewData;
			// Each assignment goes through its property setter, so every changed value re-runs
			// Validate and fires its own notification.
			ZIndex = data.ZIndex;
			Width = data.Width;
			X = data.X;
			Y = data.Y;
			Height = data.Height;
			// ViewModelFactory.GetOrCreate is given this node along with the data. A null
			// SemanticElement in the data clears the reference instead of creating an empty model.
			SemanticElement = data.SemanticElement == null ? null : ViewModelFactory.GetOrCreate<QuantityKindDialogModel>(this, data.SemanticElement);
		}

		/// <summary>
		/// Copies the values of this view model instance to <paramref name="viewData"/> to send back to the server.
		/// </summary>
		/// <param name="viewData">The view data instance.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (QuantityKindNodeDialogData)viewData;
			data.ZIndex = ZIndex;
			data.Width = Width;
			data.X = X;
			data.Y = Y;
			data.Height = Height;
			// The nested dialog data is produced by the child model itself. With no child model,
			// the data field is set to null.
			data.SemanticElement = SemanticElement?.GetViewData<QuantityKindDialogData>();
		}

		/// <summary>
		/// Gets the observed entity identifiers for this view model.
		/// </summary>
		/// <returns>Returns the observed entity identifiers.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only this node's own entity is observed. Changes to the semantic element are
			// observed by that child model.
			if (EntityId != null)
			{
				yield return EntityId;
			}

		}
		#region ---INodeDialogViewModel---

		private bool _isReadOnly;

		/// <summary>
		/// Gets or sets a custom layouting information indicating whether this <see cref="INodeDialogViewModel">dialog ViewModel</see> is readonly.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly != value)
				{
					// IsReadOnly does not call Validate, unlike the layout properties. Toggling it
					// only raises a notification.
					_isReadOnly = value;
					FirePropertyChanged(nameof(IsReadOnly));
				}
			}
		}

		/// <summary>
		/// Validates the IsReadOnly.
		/// </summary>
		private void ValidateIsReadOnly()
		{
			string validationError = null;
			SetValidationError(nameof(IsReadOnly), validationError);
		}
		#region Container diagram lane

		/// <summary>
		/// Gets the diagram lane where this dialog is placed on.
		/// </summary>
		/// <seealso cref="INodeDialogViewModel.ContainerDiagramLane"/>
		public BlockDiagramLaneViewModel ContainerDiagramLane { get; internal set; }

		/// <summary>
		/// Validates the ContainerDiagramLane.
		/// </summary>
		private void ValidateContainerDiagramLane()
		{
			string validationError = null;
			// A literal name is used here where the other steps use nameof. Renaming
			// ContainerDiagramLane will not update this key automatically.
			SetValidationError("ContainerDiagramLane", validationError);
		}

		#endregion
		#region Stereotype custom color

		/// <summary>
		/// Gets or sets the custom color index assigned to this diagram element through the corresponding element stereotype
		/// </summary>
		/// <seealso cref="INodeDialogViewModel.StereoTypeCustomColor"/>
		public long? StereoTypeCustomColor { get; set; }

		/// <summary>
		/// Validates the StereoTypeCustomColor.
		/// </summary>
		private void ValidateStereoTypeCustomColor()
		{
			string validationError = null;
			SetValidationError(nameof(StereoTypeCustomColor), validationError);
		}

		#endregion
		#endregion
	}
}
