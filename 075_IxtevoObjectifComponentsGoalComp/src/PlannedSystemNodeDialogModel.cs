/*
 * Holds the position, size, stacking order and nested planned-system dialog model of a diagram
 * node while it is edited in a dialog, and maps these to and from PlannedSystemNodeDialogData.
 * CopyFromViewData pulls the data through the property setters, so each value that differs
 * revalidates the model and raises a change notice. CopyToViewData writes the values back and asks
 * the nested model for its own view data. The nested model becomes a child of this one through the
 * SemanticElement setter or AddChild, and GetChildren lists it. Custom width and height come from
 * the nested model and fall back to zero.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	/// <summary>
	/// The attribute pairs this model with PlannedSystemNodeDialogData, the type that
	/// CopyFromViewData and CopyToViewData cast to.
	/// </summary>
	[ViewModel(typeof (PlannedSystemNodeDialogData))]
	public class PlannedSystemNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel
	{
		private long _zIndex;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private PlannedSystemDialogModel _semanticElement;

		public long ZIndex
		{
			get
			{
				return this._zIndex;
			}
			set
			{
				// Assigning an equal value does nothing: no validation and no change notice. The
				// other setters in this class follow the same pattern.
				if (_zIndex != value)
				{
					_zIndex = value;
					this.Validate();
					this.FirePropertyChanged("ZIndex");
				}
			}
		}

		public double Width
		{
			get
			{
				return this._width;
			}
			set
			{
				if (_width != value)
				{
					_width = value;
					this.Validate();
					this.FirePropertyChanged("Width");
				}
			}
		}

		public double X
		{
			get
			{
				return this._x;
			}
			set
			{
				if (_x != value)
				{
					_x = value;
					this.Validate();
					this.FirePropertyChanged("X");
				}
			}
		}

		public double Y
		{
			get
			{
				return this._y;
			}
			set
			{
				if (_y != value)
				{
					_y = value;
					this.Validate();
					this.FirePropertyChanged("Y");
				}
			}
		}

		public double Height
		{
			get
			{
				return this._height;
			}
			set
			{
				if (_height != value)
				{
					_height = value;
					this.Validate();
					this.FirePropertyChanged("Height");
				}
			}
		}

		public PlannedSystemDialogModel SemanticElement
		{
			get
			{
				return this._semanticElement;
			}
			set
			{
				if (_semanticElement != value)
				{
					this._semanticElement = value;
					// A null element is stored without a parent link; a non-null one is given this
					// model as parent before validation runs.
					if (_semanticElement != null)
					{
						this._semanticElement.SetParentViewModel(this);
					}
					
					this.Validate();
					this.FirePropertyChanged("SemanticElement");
				}
			}
		}

		/// <summary>
		/// Runs every per-property check in turn. Each changing setter calls it, so one change
		/// re-checks all properties.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateZIndex();
			this.ValidateWidth();
			this.ValidateX();
			this.ValidateY();
			this.ValidateHeight();
			this.ValidateSemanticElement();
			this.ValidateLastCreatedSemanticElement();
			ValidateStereoTypeCustomColor();
		}

		private void ValidateZIndex()
		{
			string errorMessage = null;
			this.SetValidationError("ZIndex", errorMessage);
		}

		private void ValidateWidth()
		{
			string errorMessage = null;
			this.SetValidationError("Width", errorMessage);
		}

		private void ValidateX()
		{
			string errorMessage = null;
			this.SetValidationError("X", errorMessage);
		}

		private void ValidateY()
		{
			string errorMessage = null;
			this.SetValidationError("Y", errorMessage);
		}

		private void ValidateHeight()
		{
			string errorMessage = null;
			this.SetValidationError("Height", errorMessage);
		}

		private void ValidateSemanticElement()
		{
			string errorMessage = null;
			this.SetValidationError("SemanticElement", errorMessage);
		}

		/// <summary>
		/// The field is added as is, so the list holds a null entry when no element is set.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(this._semanticElement);
			return children;
		}

		/// <summary>
		/// The SemanticElement name stores the child straight into the field, skipping the setter's
		/// validation and change notice; any other name goes to the base class. Either way the
		/// child gets this model as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "SemanticElement")
			{
				this._semanticElement = (PlannedSystemDialogModel) childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for any other view data type.
			PlannedSystemNodeDialogData systemNodeDialogData = (PlannedSystemNodeDialogData) viewData;
			this.ZIndex = systemNodeDialogData.ZIndex;
			this.Width = systemNodeDialogData.Width;
			this.X = systemNodeDialogData.X;
			this.Y = systemNodeDialogData.Y;
			this.Height = systemNodeDialogData.Height;
			// A null element in the data clears the property; otherwise
			// ViewModelFactory.GetOrCreate supplies the model, with this model passed as its first
			// argument.
			this.SemanticElement = systemNodeDialogData.SemanticElement == null ? null : ViewModelFactory.GetOrCreate<PlannedSystemDialogModel>(this, systemNodeDialogData.SemanticElement);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			PlannedSystemNodeDialogData systemNodeDialogData = (PlannedSystemNodeDialogData) viewData;
			systemNodeDialogData.ZIndex = this.ZIndex;
			systemNodeDialogData.Width = this.Width;
			systemNodeDialogData.X = this.X;
			systemNodeDialogData.Y = this.Y;
			systemNodeDialogData.Height = this.Height;
			// A null property yields null in the data; otherwise the nested model produces its own
			// view data through GetViewData.
			systemNodeDialogData.SemanticElement = this.SemanticElement == null ? null : this.SemanticElement.GetViewData<PlannedSystemDialogData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only this model's own id is observed, and nothing is yielded while it has no id.
			if (this.EntityId != null)
				yield return this.EntityId;
		}

		public PlannedSystemDialogModel LastCreatedSemanticElement { get; set; }

		private void ValidateLastCreatedSemanticElement()
		{
			string errorMessage = null;
			SetValidationError(nameof(LastCreatedSemanticElement), errorMessage);
		}

		public long GetCustomWidth()
		{
			// Delegates to the nested element. When SemanticElement is null, both this and
			// GetCustomHeight return 0.
			return SemanticElement?.GetCustomWidth() ?? 0L;
		}

		public long GetCustomHeight()
		{
			return SemanticElement?.GetCustomHeight() ?? 0L;
		}

		/// <summary>
		/// Plain auto-property: setting it neither validates nor raises a change notice, unlike the
		/// properties above.
		/// </summary>
		public long? StereoTypeCustomColor { get; set; }

		private void ValidateStereoTypeCustomColor()
		{
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeCustomColor), errorMessage);
		}
	}
}
