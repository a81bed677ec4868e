/*
 * Represents a planned-system node on a graph diagram: its position, size, stacking order,
 * compartment heights, expansion state, stereotype and nested semantic view model, mapped to and
 * from PlannedSystemNodeViewData. A setter that changes its value revalidates the whole model and
 * raises a change notice, so CopyFromViewData fires notices only for fields that differ. The
 * constructor and CopyFromViewData both call SetDefaultSize, so a newly built or newly loaded node
 * gets positive sizes. For a node created from a dialog,
 * InitSemanticElementAndAttachTmpNodeToPropertyChanged creates a fresh semantic model and
 * subscribes to the dialog's element, so name and stereotype edits flow into this node.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	/// <summary>
	/// Pairs this model with PlannedSystemNodeViewData and declares Generic as its supported
	/// extended command kind.
	/// </summary>
	[ViewModel(typeof (PlannedSystemNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class PlannedSystemNodeViewModel : GraphNodeViewModel
	{
		private long _zIndex;
		private string _relativeCompartmentHeightsAsString;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		private string _intermediaryId;
		/// <summary>
		/// Nested semantic model. Its EntityId serves as the node's SemanticElementId and as the
		/// deviance-command context id.
		/// </summary>
		private PlannedSystemNodeSemanticViewModel _plannedSystem;
		private bool _isExpanded;

		public override long ZIndex
		{
			get
			{
				return _zIndex;
			}
			set
			{
				if (_zIndex != value)
				{
					_zIndex = value;
					Validate();
					FirePropertyChanged("ZIndex");
				}
			}
		}

		public override string RelativeCompartmentHeightsAsString
		{
			get
			{
				return _relativeCompartmentHeightsAsString;
			}
			set
			{
				// Plain string comparison, so any textual difference, even in whitespace, counts
				// as a change.
				if (_relativeCompartmentHeightsAsString != value)
				{
					_relativeCompartmentHeightsAsString = value;
					Validate();
					FirePropertyChanged("RelativeCompartmentHeightsAsString");
				}
			}
		}

		public override double Width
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
					FirePropertyChanged("Width");
				}
			}
		}

		public override double X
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
					FirePropertyChanged("X");
				}
			}
		}

		public override double Y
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
					FirePropertyChanged("Y");
				}
			}
		}

		public override double Height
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
					FirePropertyChanged("Height");
				}
			}
		}

		public override string StereoTypeName
		{
			get
			{
				return this._stereoTypeName;
			}
			// Unlike the other setters, this one does not call Validate. It is filled from view
			// data in CopyFromViewData.
			protected set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			set
			{
				// The old id is kept so the notice can be decided after the new one is stored. The
				// value is stored and validation runs even when the id is unchanged.
				EntityId stereoTypeId = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
                // A notice is raised when the id goes from null to set, or when
                // EqualsIgnoreVersion reports that a previous id differs from the new one.
                // Replacing null with null raises none.
                if ((stereoTypeId == null && _stereoTypeId != null) || (stereoTypeId != null && !stereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                    FirePropertyChanged("StereoTypeId");
			}
		}

		public override string IntermediaryId
		{
			get
			{
				return _intermediaryId;
			}
			set
			{
				if (_intermediaryId != value)
				{
					_intermediaryId = value;
					Validate();
					FirePropertyChanged("IntermediaryId");
				}
			}
		}

		public PlannedSystemNodeSemanticViewModel PlannedSystem
		{
			get
			{
				return _plannedSystem;
			}
			set
			{
				if (_plannedSystem != value)
				{
					_plannedSystem = value;
					// A null model is stored without a parent link; a non-null one is given this
					// node as parent before validation.
					if (_plannedSystem != null)
					{
						_plannedSystem.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("PlannedSystem");
				}
			}
		}

		/// <summary>
		/// Read-only and derived: null while no PlannedSystem is set.
		/// </summary>
		public override EntityId SemanticElementId
		{
			get
			{
				if (_plannedSystem != null)
				{
					return _plannedSystem.EntityId;
				}
				return null;
			}
		}

		/// <summary>
		/// Runs every per-property check. It is called by each changing setter except
		/// StereoTypeName's, and by every StereoTypeId assignment.
		/// </summary>
		protected override void Validate()
		{
			ValidateZIndex();
			ValidateRelativeCompartmentHeightsAsString();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIntermediaryId();
			ValidatePlannedSystem();
			ValidateIsExpanded();
			ValidateStereoTypeCustomColor();
		}

		private void ValidateZIndex()
		{
			string errorMessage = null;
			SetValidationError("ZIndex", errorMessage);
		}

		private void ValidateRelativeCompartmentHeightsAsString()
		{
			string errorMessage = null;
			SetValidationError("RelativeCompartmentHeightsAsString", errorMessage);
		}

		private void ValidateWidth()
		{
			string errorMessage = null;
			SetValidationError("Width", errorMessage);
		}

		private void ValidateX()
		{
			string errorMessage = null;
			SetValidationError("X", errorMessage);
		}

		private void ValidateY()
		{
			string errorMessage = null;
			SetValidationError("Y", errorMessage);
		}
		private void ValidateHeight()
		{
			string errorMessage = null;
			SetValidationError("Height", errorMessage);
		}

		private void ValidateStereoTypeName()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeName", errorMessage);
		}

		private void ValidateStereoTypeId()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeId", errorMessage);
		}

		private void ValidateIntermediaryId()
		{
			string errorMessage = null;
			SetValidationError("IntermediaryId", errorMessage);
		}

		private void ValidatePlannedSystem()
		{
			string errorMessage = null;
			SetValidationError("PlannedSystem", errorMessage);
		}

		/// <summary>
		/// The field is added as is, so the list holds a null entry when no planned system is set.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_plannedSystem);
			return children;
		}

		/// <summary>
		/// The PlannedSystem name stores the child straight into the field, skipping the setter's
		/// validation and notice; other names go to the base class. The child is parented to this
		/// node in both cases.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "PlannedSystem")
			{
				_plannedSystem = (PlannedSystemNodeSemanticViewModel)childViewModel;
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
			PlannedSystemNodeViewData systemNodeData = (PlannedSystemNodeViewData)viewData;
			ZIndex = systemNodeData.ZIndex;
			RelativeCompartmentHeightsAsString = systemNodeData.RelativeCompartmentHeightsAsString;
			Width = systemNodeData.Width;
			X = systemNodeData.X;
			Y = systemNodeData.Y;
			Height = systemNodeData.Height;
			StereoTypeName = systemNodeData.StereoTypeName;
			// Goes through a setter that always revalidates, so loading runs Validate here even
			// when the id is unchanged.
			StereoTypeId = systemNodeData.StereoTypeId;
			IntermediaryId = systemNodeData.IntermediaryId;
			IsExpanded = systemNodeData.IsExpanded;
			StereoTypeCustomColor = systemNodeData.StereoTypeCustomColor;
			// A null planned system in the data clears the property; otherwise
			// ViewModelFactory.GetOrCreate supplies the model, with this node passed as its first
			// argument.
			PlannedSystem = systemNodeData.PlannedSystem == null ? null : ViewModelFactory.GetOrCreate<PlannedSystemNodeSemanticViewModel>(this, systemNodeData.PlannedSystem);

			// Runs after all fields are copied so that non-positive sizes from the data are
			// replaced. For example, data with Width 0 and Height 150 ends with Width 200 and
			// Height 150.
			SetDefaultSize();
		}

		/// <summary>
		/// When the view model is instantiated as a parent view model, the values from the view data are not yet set
		/// In this case, we set default sizes when the collapsed height, width or height are not positive
		/// </summary>
		private void SetDefaultSize()
		{
			// Each size is checked on its own, so a Width of -5 becomes 200 while a positive
			// Height stays. The Width and Height replacements go through their setters and so
			// revalidate and raise notices.
			if (CollapsedHeight <= 0)
				CollapsedHeight = 45d;
			if (Width <= 0)
				Width = 200d;
			if (Height <= 0)
				Height = 200d;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for other view data. The nested model supplies
			// its own view data through GetViewData, or null is written when it is unset.
			PlannedSystemNodeViewData systemNodeData = (PlannedSystemNodeViewData)viewData;
			systemNodeData.ZIndex = ZIndex;
			systemNodeData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
			systemNodeData.Width = Width;
			systemNodeData.X = X;
			systemNodeData.Y = Y;
			systemNodeData.Height = Height;
			systemNodeData.StereoTypeId = StereoTypeId;
			systemNodeData.IsExpanded = IsExpanded;
			systemNodeData.PlannedSystem = PlannedSystem == null ? null : PlannedSystem.GetViewData<PlannedSystemNodeSemanticViewData>();
			systemNodeData.IntermediaryId = IntermediaryId;
		}

		/// <summary>
		/// Observes the node's own id and, when set, its stereotype's id. A node with both ids
		/// yields two entries; one with neither yields none.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
		}

		private void InitializeNodeElements()
		{
		}

		/// <summary>
		/// Accepts every call; neither the diagram model nor the entity type id is inspected.
		/// </summary>
		public static bool CanBeAddedToDiagram(SystemContextDiagramWindowModel diagramModel, string entityTypeId)
		{
			return true;
		}

		public override bool IsExpanded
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
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		private void ValidateIsExpanded()
		{
			string errorMessage = null;
			SetValidationError("IsExpanded", errorMessage);
		}

		/// <summary>
		/// Default sizes are set before any view data arrives. A later CopyFromViewData overwrites
		/// them and then re-applies defaults to any non-positive values.
		/// </summary>
		public PlannedSystemNodeViewModel()
		{
			SetDefaultSize();
			InitializeNodeElements();
		}

        /// <summary>
        /// Supplies the nested planned system's id as the context for deviance commands.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields nothing when PlannedSystem is not set.
            if (PlannedSystem != null)
                yield return PlannedSystem.EntityId;
        }

		public long? StereoTypeCustomColor
		{
			get
			{
				return _stereoTypeCustomColor;
			}
			set
			{
				// Nullable comparison: going from null to a value, or from one value to another,
				// counts as a change.
				if (_stereoTypeCustomColor != value)
				{
					_stereoTypeCustomColor = value;
					Validate();
					FirePropertyChanged("StereoTypeCustomColor");
				}
			}
		}

		private void ValidateStereoTypeCustomColor()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeCustomColor", errorMessage);
		}
		private long? _stereoTypeCustomColor;

		/// <summary>
		/// Order matters: PlannedSystem must exist before AttachTmpNodeToPropertyChanged runs,
		/// because its handlers write into it. InitNew receives the owner id and this node.
		/// </summary>
		public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, PlannedSystemNodeDialogModel dialogModel)
		{
			PlannedSystem = new PlannedSystemNodeSemanticViewModel();
			PlannedSystem.InitNew(semanticElementOwnerId, this);
			AttachTmpNodeToPropertyChanged(dialogModel);
		}

		public void AttachTmpNodeToPropertyChanged(PlannedSystemNodeDialogModel dialogModel)
		{
			// dialogModel.SemanticElement and its Element must be non-null, or subscribing throws
			// NullReferenceException. The lambdas capture this node and dialogModel, so each later
			// Name change on the dialog's element is copied to PlannedSystem.Name.
			dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "Name")
				{
					this.PlannedSystem.Name = dialogModel.SemanticElement.Name;
				}
			};
			// Stereotype changes are tracked on the inner Element rather than on SemanticElement
			// itself, and are copied to PlannedSystem.StereoTypeId. Other property names are
			// ignored.
			dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "StereoTypeId")
				{
					this.PlannedSystem.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
				}
			};
		}
	}
}
