/*
 * Backs a dialog that edits a persona node on a diagram: it keeps the node's position, size and
 * z-order and owns a PersonaDialogModel child for the persona itself. Values arrive from
 * PersonaNodeDialogData through CopyFromViewData, which fetches or builds the child through
 * ViewModelFactory. They go back through CopyToViewData, which asks the child for its own view
 * data. Read-only state and custom sizes are passed through from the child, with defaults when
 * there is none. ContainerDiagramLane and StereoTypeCustomColor are plain properties that take no
 * part in the view data copy.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(PersonaNodeDialogData))]
	public class PersonaNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel
	{
		private long _zIndex;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private PersonaDialogModel _semanticElement;

		public PersonaNodeDialogModel()
		{
		}

		public long ZIndex
		{
			get { return _zIndex; }
			set
			{
				if (_zIndex != value)
				{
					_zIndex = value;
					Validate();
					FirePropertyChanged(nameof(ZIndex));
				}
			}
		}

		public double Width
		{
			get { return _width; }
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
			get { return _x; }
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
			get { return _y; }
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
			get { return _height; }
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

		public PersonaDialogModel SemanticElement
		{
			get { return _semanticElement; }
			set
			{
				// Compares by reference. A non-null new child gets this model as its parent before
				// Validate and the change event run.
				if (_semanticElement != value)
				{
					_semanticElement = value;
					if (_semanticElement != null)
					{
						_semanticElement.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged(nameof(SemanticElement));
				}
			}
		}

		public bool IsReadOnly
		{
			// False when no persona child is attached, otherwise the child's IsReadOnly. No change
			// event is raised for this value.
			get
			{
				return SemanticElement != null && SemanticElement.IsReadOnly;
			}
		}

		protected override void Validate()
		{
			ValidateZIndex();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidateSemanticElement();
			ValidateContainerDiagramLane();
			ValidateStereoTypeCustomColor();
		}

		private void ValidateZIndex()
		{
			string errorMessage = null;
			SetValidationError(nameof(ZIndex), errorMessage);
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

		protected override List<ViewModel> GetChildren()
		{
			// The child field is added even when it is null, so the returned list may hold a null
			// entry.
			var children = base.GetChildren();
			children.Add(_semanticElement);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Writes the field directly rather than through the setter, so attaching a child here
			// raises no change event and runs no validation. The parent link is set in either
			// branch.
			if (propertyName == nameof(SemanticElement))
			{
				_semanticElement = (PersonaDialogModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var explicitViewData = (PersonaNodeDialogData)viewData;
			ZIndex = explicitViewData.ZIndex;
			Width = explicitViewData.Width;
			X = explicitViewData.X;
			Y = explicitViewData.Y;
			Height = explicitViewData.Height;
			// GetOrCreate is given this model as owner, so the child is reused or created under
			// it. A null persona in the view data clears the child.
			SemanticElement = explicitViewData.SemanticElement != null ? ViewModelFactory.GetOrCreate<PersonaDialogModel>(this, explicitViewData.SemanticElement) : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var explicitViewData = (PersonaNodeDialogData)viewData;
			explicitViewData.ZIndex = ZIndex;
			explicitViewData.Width = Width;
			explicitViewData.X = X;
			explicitViewData.Y = Y;
			explicitViewData.Height = Height;
			// The child writes its own PersonaDialogData, which is nested into this node's data.
			explicitViewData.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<PersonaDialogData>() : null;
		}

		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		/// <summary>
		///     ContainerDiagramLane, just for dialog. Whether the node is in one of the diagram lane
		/// </summary>
		public LaneViewModel ContainerDiagramLane { get; internal set; }
		private void ValidateContainerDiagramLane()
		{
			string errorMessage = null;
			SetValidationError(nameof(ContainerDiagramLane), errorMessage);
		}

		/// <summary>
		/// Asks the persona child for its custom width. Without a child the result is 0, and
		/// GetCustomHeight below behaves the same way.
		/// </summary>
		public long GetCustomWidth()
		{
			return SemanticElement?.GetCustomWidth() ?? 0;
		}

		public long GetCustomHeight()
		{
			return SemanticElement?.GetCustomHeight() ?? 0;
		}

		/// <summary>
		/// An auto-property: setting it raises no change event, and it is not copied to or from the
		/// view data, although Validate still clears its error.
		/// </summary>
		public long? StereoTypeCustomColor { get; set; }
		private void ValidateStereoTypeCustomColor()
		{
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeCustomColor), errorMessage);
		}
	}
}
