/*
 * Diagram node view model for a requirement: it holds layout state (position, size, z-order,
 * expansion, compartment heights) and stereotype and intermediary data, and owns one child
 * RequirementNodeRequirementViewModel. Most setters ignore unchanged values, then run Validate,
 * which clears the validation error of each property it lists by passing a null tooltip, and only
 * then raise the change notification. CopyFromViewData and CopyToViewData move state between this
 * model and a RequirementNodeViewData, and default sizes are reapplied after each load. A new node
 * gets its child through InitSemanticElementAndAttachTmpNodeToPropertyChanged, which also relays
 * dialog edits of name and stereotype into that child.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(RequirementNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic |
                                SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class RequirementNodeViewModel : GraphNodeViewModel
	{
		/// <summary>
		/// Because the backing fields start at 0, SetDefaultSize here gives a fresh node a width of
		/// 300 and a height of 360, and sets CollapsedHeight to 46 if it is not positive.
		/// </summary>
		public RequirementNodeViewModel()
		{
			SetDefaultSize();
			InitializeNodeElements();
		}

		private long _zIndex = 0;
		/// <summary>
		/// Same pattern as the setters below: an equal value returns early, so there is no
		/// re-validation and no event, and Validate runs before the event so listeners already see
		/// the updated errors.
		/// </summary>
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
					var oldValue = _zIndex;
					_zIndex = value;
					Validate();

					FirePropertyChanged(nameof(ZIndex));
				}
			}
		}

		private bool _isExpanded = false;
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
					var oldValue = _isExpanded;
					_isExpanded = value;
					Validate();

					FirePropertyChanged(nameof(IsExpanded));
				}
			}
		}

		private string _relativeCompartmentHeightsAsString;
		public override string RelativeCompartmentHeightsAsString
		{
			get
			{
				return _relativeCompartmentHeightsAsString;
			}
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

		private double _width = 0d;
		/// <summary>
		/// A zero or negative width assigned here is kept; it is replaced by the default only the
		/// next time SetDefaultSize runs, in the constructor or in CopyFromViewData.
		/// </summary>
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
					var oldValue = _width;
					_width = value;
					Validate();

					FirePropertyChanged(nameof(Width));
				}
			}
		}

		private double _x = 0d;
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
					var oldValue = _x;
					_x = value;
					Validate();

					FirePropertyChanged(nameof(X));
				}
			}
		}

		private double _y = 0d;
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
					var oldValue = _y;
					_y = value;
					Validate();

					FirePropertyChanged(nameof(Y));
				}
			}
		}

		private double _height = 0d;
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
					var oldValue = _height;
					_height = value;
					Validate();

					FirePropertyChanged(nameof(Height));
				}
			}
		}

		/// <summary>
		/// Every validator called here passes a null tooltip, so any property setter that calls
		/// this clears the errors of all the listed property names at once.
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

			ValidateRequirement();

			ValidateStereoTypeName();
            ValidateStereoTypeId();
			ValidateIntermediaryId();
			ValidateStereoTypeCustomColor();
		}

        private void ValidateZIndex()
        {
            string toolTip = null;
            SetValidationError(nameof(ZIndex), toolTip);
        }

        private void ValidateIsExpanded()
        {
            string toolTip = null;
            SetValidationError(nameof(IsExpanded), toolTip);
        }

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string toolTip = null;
            SetValidationError(nameof(RelativeCompartmentHeightsAsString), toolTip);
        }

        private void ValidateWidth()
        {
            string toolTip = null;
            SetValidationError(nameof(Width), toolTip);
        }

        private void ValidateX()
        {
            string toolTip = null;
            SetValidationError(nameof(X), toolTip);
        }

        private void ValidateY()
        {
            string toolTip = null;
            SetValidationError(nameof(Y), toolTip);
        }

        private void ValidateHeight()
        {
            string toolTip = null;
            SetValidationError(nameof(Height), toolTip);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // A ViewData of any other type makes this cast throw InvalidCastException.
            RequirementNodeViewData requirementNodeViewData = (RequirementNodeViewData)viewData;

            // Each value goes through its property setter, so unchanged values are skipped and
            // each changed one raises its own validation and notification.
            ZIndex = requirementNodeViewData.ZIndex;
            IsExpanded = requirementNodeViewData.IsExpanded;
            RelativeCompartmentHeightsAsString = requirementNodeViewData.RelativeCompartmentHeightsAsString;
            Width = requirementNodeViewData.Width;
            X = requirementNodeViewData.X;
            Y = requirementNodeViewData.Y;
            Height = requirementNodeViewData.Height;

            // The StereoTypeName setter does not call Validate, and the StereoTypeId setter
            // compares ids ignoring their version.
            StereoTypeName = requirementNodeViewData.StereoTypeName;
            StereoTypeId = requirementNodeViewData.StereoTypeId;

            IntermediaryId = requirementNodeViewData.IntermediaryId;
            StereoTypeCustomColor = requirementNodeViewData.StereoTypeCustomColor;

			// A non-null Requirement is resolved through the factory with this node as parent; a
			// null one clears the child.
			Requirement = requirementNodeViewData.Requirement != null ? ViewModelFactory.GetOrCreate<RequirementNodeRequirementViewModel>(this, requirementNodeViewData.Requirement) : null;
			// Runs after loading so stored zero sizes become defaults; for example, loaded Width 0
			// and Height 0 become 300 and 360.
			SetDefaultSize();
		}

		/// <summary>
		/// Only non-positive values are replaced: a Width of -5 becomes 300, while a Width of 120
		/// is kept.
		/// </summary>
		private void SetDefaultSize()
		{
			if (CollapsedHeight <= 0)
			{
				CollapsedHeight = 46;
			}

			if (Width <= 0)
			{
				Width = 300;
			}

			if (Height <= 0)
			{
				Height = 360;
			}
		}

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes back the layout fields, the Requirement view data (null when there is no
            // child) and IntermediaryId.
            RequirementNodeViewData requirementNodeViewData = (RequirementNodeViewData)viewData;

            requirementNodeViewData.ZIndex = ZIndex;
            requirementNodeViewData.IsExpanded = IsExpanded;
            requirementNodeViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            requirementNodeViewData.Width = Width;
            requirementNodeViewData.X = X;
            requirementNodeViewData.Y = Y;
            requirementNodeViewData.Height = Height;

			requirementNodeViewData.Requirement = Requirement != null ? Requirement.GetViewData<RequirementNodeRequirementViewData>() : null;
      requirementNodeViewData.IntermediaryId = IntermediaryId;
		}

        /// <summary>
        /// Yields zero, one or two ids, skipping whichever of the node's own entity id and the
        /// stereotype id is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

		public static bool CanBeAddedToDiagram(RequirementsDiagramWindowModel diagramModel, string entityTypeId)
		{
			// Returns true for any diagram and any entity type.
			return true;
		}

		private void ValidateParentDiagramViewDataType()
		{
			string toolTip = null;
			SetValidationError("ParentDiagramViewDataType", toolTip);
		}

		private void ValidateSourceNode()
		{
			string toolTip = null;
			SetValidationError("SourceNode", toolTip);
		}


		protected override List<ViewModel> GetChildren()
		{
			// The Requirement child is added after the base children, so callers of GetChildren
			// see it with them.
			List<ViewModel> children = base.GetChildren();
			children.Add(_requirement);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The "Requirement" child is stored straight into the field, which skips the property
			// setter's Validate and notification.
			if (propertyName == "Requirement")
			{
				_requirement = (RequirementNodeRequirementViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// Every child, whichever branch took it, gets this node as its parent.
			childViewModel.SetParentViewModel(this);
		}

		private RequirementNodeRequirementViewModel _requirement = null;
		public RequirementNodeRequirementViewModel Requirement
		{
			get
			{
				return _requirement;
			}
			set
			{
				if (_requirement != value)
				{
					var oldValue = _requirement;
					_requirement = value;
					if (_requirement != null)
					{
						// The new child is parented to this node before Validate and the change
						// event run.
						_requirement.SetParentViewModel(this);
					}
					Validate();

					FirePropertyChanged(nameof(Requirement));
				}
			}
		}

		private void ValidateRequirement()
		{
			string toolTip = null;
			SetValidationError(nameof(Requirement), toolTip);
		}

		public override EntityId SemanticElementId
		{
			get
			{
				// Derived from the child, so it is null while there is no Requirement.
				return _requirement?.EntityId;
			}
		}

		public EntityId SemanticElementOwnerId
		{
			get
			{
				return _requirement?.OwnerEntityId;
			}
		}

		private string _stereoTypeName;
		public override string StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			protected set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged(nameof(StereoTypeName));
				}
			}
		}

		private void ValidateStereoTypeName()
		{
			string toolTip = null;
			SetValidationError(nameof(StereoTypeName), toolTip);
		}

		private EntityId _stereoTypeId = null;
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			internal set
			{
				// The value is always stored; the event fires only when going from null to an id,
				// or when the old id differs from the new one ignoring version, so a new version
				// of the same id is stored silently.
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null)
					|| (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged(nameof(StereoTypeId));
				}
			}
		}

		private void ValidateStereoTypeId()
		{
			string toolTip = null;
			SetValidationError(nameof(StereoTypeId), toolTip);
		}

        private string _intermediaryId;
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
					var oldValue = _intermediaryId;
					_intermediaryId = value;
					Validate();

					FirePropertyChanged(nameof(IntermediaryId));
				}
			}
		}

		private void ValidateIntermediaryId()
		{
			string toolTip = null;
			SetValidationError(nameof(IntermediaryId), toolTip);
		}

		private void InitializeNodeElements()
		{
		}

		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			// Yields exactly one id, which is null when no Requirement is set.
			yield return this.SemanticElementId;
		}

		private long? _stereoTypeCustomColor;
		public long? StereoTypeCustomColor
		{
			get
			{
				return _stereoTypeCustomColor;
			}
			set
			{
				if (_stereoTypeCustomColor != value)
				{
					var oldValue = _stereoTypeCustomColor;
					_stereoTypeCustomColor = value;
					Validate();

					FirePropertyChanged(nameof(StereoTypeCustomColor));
				}
			}
		}

		private void ValidateStereoTypeCustomColor()
		{
			string toolTip = null;
			SetValidationError(nameof(StereoTypeCustomColor), toolTip);
		}

		public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, RequirementNodeDialogModel dialogModel)
		{
			// The child must exist before the handlers are attached, because they write into
			// Requirement when the dialog's values change.
			Requirement = new RequirementNodeRequirementViewModel();
			Requirement.InitNew(semanticElementOwnerId, this);

			AttachTmpNodeToPropertyChanged(dialogModel);
		}

		/// <summary>
		/// Each call adds another pair of handlers. They read Requirement when the event fires, so
		/// a Requirement assigned later receives the updates. This method does not detach them.
		/// </summary>
		public void AttachTmpNodeToPropertyChanged(RequirementNodeDialogModel dialogModel)
		{
			dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
			{
				// Only a change of "Name" is relayed; other properties of the dialog's semantic
				// element are ignored.
				if (e.PropertyName == "Name")
				{
					Requirement.RequirementName = dialogModel.SemanticElement.Name;
				}
			};
			dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
			{
				// The stereotype id comes from the nested Element, not from the semantic element
				// itself.
				if (e.PropertyName == "StereoTypeId")
				{
					Requirement.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
				}
			};
		}
	}
}
