/*
 * A diagram node that shows a requirements diagram. It keeps the node's layout (position, size,
 * z-order, expansion, compartment heights), its stereotype data and two child view models for the
 * referenced diagram. CopyFromViewData loads all of these, gets or creates the children through
 * ViewModelFactory, and then fills in default sizes. CopyToViewData writes back only the layout
 * and id values. Each public setter runs Validate before raising its notification. The referenced
 * diagram's EntityId serves as the semantic element id and as the deviance command context.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDiagramNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
	public class RequirementDiagramNodeViewModel: GraphNodeViewModel
	{
		private long _zIndex;

		private bool _isExpanded;

		private string _relativeCompartmentHeightsAsString;

		private double _width;

		private double _x;

		private double _y;

		private double _height;

		private string _stereoTypeName;

		private EntityId _stereoTypeId;

		private string _intermediaryId;

		/// <summary>
		/// Child model for the diagram this node shows; its EntityId is what SemanticElementId and
		/// the deviance context return.
		/// </summary>
		private RequirementDiagramNodeRequirementDiagramViewModel _requirementsDiagram;

		private RequirementsDiagramSimpleViewModel _requirementsDiagramSimpleView;

		/// <summary>
		/// Stored, observed and written back like the stereotype id, with the same
		/// version-insensitive notification rule.
		/// </summary>
		private EntityId _creationSemanticElementId;

        /// <summary>
        /// Nullable, so the setter's lifted comparison counts a switch between null and a value as
        /// a change.
        /// </summary>
        private long? _stereoTypeCustomColor;


        /// <summary>
        /// Limits the command extensions offered for this node to the ActualAndDevianceDiagram
        /// kind.
        /// </summary>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                return CommandExtensionKind.ActualAndDevianceDiagram;
            }
        }

		public override long ZIndex
		{
			get
			{
				return this._zIndex;
			}

			set
			{
				if (this._zIndex != value)
				{
					var oldValue = this._zIndex;
					this._zIndex = value;
					// Validation errors are set before the notification, so a handler of the
					// ZIndex change already sees the new validation state.
					this.Validate();
					this.FirePropertyChanged("ZIndex");
				}
			}
		}

		public override bool IsExpanded
		{
			get
			{
				return this._isExpanded;
			}

			set
			{
				if (this._isExpanded != value)
				{
					var oldValue = this._isExpanded;
					this._isExpanded = value;
					this.Validate();
					this.FirePropertyChanged("IsExpanded");
				}
			}
		}

		public override string RelativeCompartmentHeightsAsString
		{
			get
			{
				return this._relativeCompartmentHeightsAsString;
			}

			set
			{
				if (this._relativeCompartmentHeightsAsString != value)
				{
					var oldValue = this._relativeCompartmentHeightsAsString;
					this._relativeCompartmentHeightsAsString = value;
					this.Validate();
					this.FirePropertyChanged("RelativeCompartmentHeightsAsString");
				}
			}
		}

		public override double Width
		{
			get
			{
				return this._width;
			}

			set
			{
				if (this._width != value)
				{
					var oldValue = this._width;
					this._width = value;
					this.Validate();
					this.FirePropertyChanged("Width");
				}
			}
		}

		public override double X
		{
			get
			{
				return this._x;
			}

			set
			{
				if (this._x != value)
				{
					var oldValue = this._x;
					this._x = value;
					this.Validate();
					this.FirePropertyChanged("X");
				}
			}
		}

		public override double Y
		{
			get
			{
				return this._y;
			}

			set
			{
				if (this._y != value)
				{
					var oldValue = this._y;
					this._y = value;
					this.Validate();
					this.FirePropertyChanged("Y");
				}
			}
		}

		public override double Height
		{
			get
			{
				return this._height;
			}

			set
			{
				if (this._height != value)
				{
					var oldValue = this._height;
					this._height = value;
					this.Validate();
					this.FirePropertyChanged("Height");
				}
			}
		}

		public override string StereoTypeName
		{
			get
			{
				return this._stereoTypeName;
			}

			// Only this class and subclasses can set it, and unlike the other setters it does not
			// call Validate.
			protected set
			{
				if (this._stereoTypeName != value)
				{
					this._stereoTypeName = value;
					this.FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get
			{
				return this._stereoTypeId;
			}

			set
			{
                var oldValue = this._stereoTypeId;
				this._stereoTypeId = value;
				this.Validate();
				// The id is stored and validated even when EqualsIgnoreVersion finds old and new
				// equal; only the notification is skipped then.
				if (oldValue == null && this._stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._stereoTypeId))
				{
	                this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public override string IntermediaryId
		{
			get
			{
				return this._intermediaryId;
			}

			set
			{
				if (this._intermediaryId != value)
				{
					var oldValue = this._intermediaryId;
					this._intermediaryId = value;
					this.Validate();
					this.FirePropertyChanged("IntermediaryId");
				}
			}
		}

		public RequirementsDiagramSimpleViewModel RequirementsDiagramSimpleView
		{
			get
			{
				return this._requirementsDiagramSimpleView;
			}

			// Private, so only CopyFromViewData assigns it. A new child gets this node as parent
			// before Validate and the notification run, and null clears the child without a parent
			// call.
			private set
			{
				if (this._requirementsDiagramSimpleView != value)
				{
					this._requirementsDiagramSimpleView = value;
										if (this._requirementsDiagramSimpleView != null)
					{
						this._requirementsDiagramSimpleView.SetParentViewModel(this);
					}
					this.Validate();
					this.FirePropertyChanged("RequirementsDiagramSimpleView");
				}
			}
		}

		public RequirementDiagramNodeRequirementDiagramViewModel RequirementsDiagram
		{
			get
			{
				return this._requirementsDiagram;
			}

			private set
			{
				if (this._requirementsDiagram != value)
				{
					this._requirementsDiagram = value;
										if (this._requirementsDiagram != null)
					{
						this._requirementsDiagram.SetParentViewModel(this);
					}
					this.Validate();
					this.FirePropertyChanged("RequirementsDiagram");
				}
			}
		}

		/// <summary>
		/// Creates a fresh diagram child and initialises it with the given id and a null second
		/// argument. Going through the setter links the child to this node and raises a
		/// RequirementsDiagram notification before Init runs, and SemanticElementId then reads from
		/// this new child.
		/// </summary>
		public void InitTempSemanticElement(EntityId semanticElementId)
		{
			this.RequirementsDiagram = new RequirementDiagramNodeRequirementDiagramViewModel();
			this.RequirementsDiagram.Init(semanticElementId , null);
		}

		/// <summary>
		/// Fields start at zero, so SetDefaultSize sets Width and Height to 200 through their
		/// setters, which validate and notify. It also sets CollapsedHeight to 58 when that is not
		/// positive.
		/// </summary>
		public RequirementDiagramNodeViewModel()
		{
			SetDefaultSize();
			InitializeNodeElements();
		}

		/// <summary>
		/// Runs all fourteen checks on every call, whichever property changed; each passes a null
		/// message to SetValidationError under its property name.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateZIndex();
			this.ValidateIsExpanded();
			this.ValidateRelativeCompartmentHeightsAsString();
			this.ValidateWidth();
			this.ValidateX();
			this.ValidateY();
			this.ValidateHeight();
			this.ValidateStereoTypeName();
			this.ValidateStereoTypeId();
			this.ValidateIntermediaryId();
			this.ValidateRequirementsDiagram();
			this.ValidateRequirementsDiagramSimpleView();
			this.ValidateCreationSemanticElementId();
			this.ValidateStereoTypeCustomColor();
		}

		private void ValidateZIndex()
		{
			System.String errorMessage = null;
			this.SetValidationError("ZIndex", errorMessage);
		}

		private void ValidateIsExpanded()
		{
			System.String errorMessage = null;
			this.SetValidationError("IsExpanded", errorMessage);
		}

		private void ValidateRelativeCompartmentHeightsAsString()
		{
			System.String errorMessage = null;
			this.SetValidationError("RelativeCompartmentHeightsAsString", errorMessage);
		}

		private void ValidateWidth()
		{
			System.String errorMessage = null;
			this.SetValidationError("Width", errorMessage);
		}

		private void ValidateX()
		{
			System.String errorMessage = null;
			this.SetValidationError("X", errorMessage);
		}

		private void ValidateY()
		{
			System.String errorMessage = null;
			this.SetValidationError("Y", errorMessage);
		}

		private void ValidateHeight()
		{
			System.String errorMessage = null;
			this.SetValidationError("Height", errorMessage);
		}

		private void ValidateStereoTypeName()
		{
			System.String errorMessage = null;
			this.SetValidationError("StereoTypeName", errorMessage);
		}

		private void ValidateStereoTypeId()
		{
			System.String errorMessage = null;
			this.SetValidationError("StereoTypeId", errorMessage);
		}

		private void ValidateIntermediaryId()
		{
			System.String errorMessage = null;
			this.SetValidationError("IntermediaryId", errorMessage);
		}

		private void ValidateRequirementsDiagramSimpleView()
		{
			System.String errorMessage = null;
			this.SetValidationError("RequirementsDiagramSimpleView", errorMessage);
		}

		private void ValidateRequirementsDiagram()
		{
			System.String errorMessage = null;
			this.SetValidationError("RequirementsDiagram", errorMessage);
		}

		/// <summary>
		/// Appends both child fields to the base list, the diagram first and the simple view
		/// second, so they are included in what the node reports as its children.
		/// </summary>
		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(this._requirementsDiagram);
			children.Add(this._requirementsDiagramSimpleView);

			return children;
		}

		/// <summary>
		/// Assigns the child field directly instead of through the setter, so neither Validate nor
		/// a notification runs here. Every branch, the base one included, then makes this node the
		/// child's parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "RequirementsDiagram")
			{
				this._requirementsDiagram = (RequirementDiagramNodeRequirementDiagramViewModel)childViewModel;
			}
			else if (propertyName == "RequirementsDiagramSimpleView")
			{
				this._requirementsDiagramSimpleView = (RequirementsDiagramSimpleViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var viewDataAsT = (Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDiagramNodeViewData)viewData;
			this.ZIndex = viewDataAsT.ZIndex;
			this.IsExpanded = viewDataAsT.IsExpanded;
			this.RelativeCompartmentHeightsAsString = viewDataAsT.RelativeCompartmentHeightsAsString;
			this.Width = viewDataAsT.Width;
			this.X = viewDataAsT.X;
			this.Y = viewDataAsT.Y;
			this.Height = viewDataAsT.Height;
			this.StereoTypeName = viewDataAsT.StereoTypeName;
			this.StereoTypeId = viewDataAsT.StereoTypeId;
			this.IntermediaryId = viewDataAsT.IntermediaryId;
			this.CreationSemanticElementId = viewDataAsT.CreationSemanticElementId;
			this.StereoTypeCustomColor = viewDataAsT.StereoTypeCustomColor;
			// Children are fetched or created through ViewModelFactory with this node as owner; a
			// null in the view data sets the child to null.
			this.RequirementsDiagram = viewDataAsT.RequirementsDiagram != null ? ViewModelFactory.GetOrCreate<RequirementDiagramNodeRequirementDiagramViewModel>(this, viewDataAsT.RequirementsDiagram) : null;
			this.RequirementsDiagramSimpleView = viewDataAsT.RequirementsDiagramSimpleView != null ? ViewModelFactory.GetOrCreate<RequirementsDiagramSimpleViewModel>(this, viewDataAsT.RequirementsDiagramSimpleView) : null;
			
			// Runs after copying so that a zero or negative size from the view data is replaced.
			// For example, a Width of 0 becomes 200, while a Width of 150 stays.
			SetDefaultSize();
		}

		/// <summary>
		/// Writes back the layout and id values only; StereoTypeName, StereoTypeCustomColor and the
		/// two child models are not copied into the view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var viewDataAsT = (Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDiagramNodeViewData)viewData;
			viewDataAsT.ZIndex = this.ZIndex;
			viewDataAsT.IsExpanded = this.IsExpanded;
			viewDataAsT.RelativeCompartmentHeightsAsString = this.RelativeCompartmentHeightsAsString;
			viewDataAsT.Width = this.Width;
			viewDataAsT.X = this.X;
			viewDataAsT.Y = this.Y;
			viewDataAsT.Height = this.Height;
			viewDataAsT.StereoTypeId = this.StereoTypeId;
			viewDataAsT.IntermediaryId = this.IntermediaryId;
			viewDataAsT.CreationSemanticElementId = this.CreationSemanticElementId;
		}

		/// <summary>
		/// Yields up to three ids, each only when not null: the node's own, the stereotype and the
		/// creation semantic element.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
			if (this.CreationSemanticElementId != null)
			{
				yield return this.CreationSemanticElementId;
			}
		}

		private void InitializeNodeElements()
		{
        }

		/// <summary>
		/// Null when no diagram child is set, through the null-conditional access.
		/// </summary>
		public override EntityId SemanticElementId
		{
			get
			{
				return this._requirementsDiagram?.EntityId;
			}
		}

        /// <summary>
        /// Method to initialize the default size of the node.
        /// </summary>
        private void SetDefaultSize()
        {
            if (this.CollapsedHeight <= 0.0)
            {
                this.CollapsedHeight = 58.0;
            }

            if (this.Width <= 0.0)
            {
                this.Width = 200.0;
            }

            if (this.Height <= 0.0)
            {
                this.Height = 200.0;
            }
        }

		/// <summary>
		/// Yields nothing when RequirementsDiagram is not set.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			// This is the same id that SemanticElementId returns.
			if (this.RequirementsDiagram != null)
				yield return this.RequirementsDiagram.EntityId;
		}

		public EntityId CreationSemanticElementId
		{
			get
			{
				return this._creationSemanticElementId;
			}

			set
			{
				var oldValue = this._creationSemanticElementId;
				this._creationSemanticElementId = value;
				this.Validate();
				// As with StereoTypeId, the value is stored and validated before the
				// version-insensitive comparison decides whether to notify.
				if (oldValue == null && this._creationSemanticElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(this._creationSemanticElementId))
				{
	            	this.FirePropertyChanged("CreationSemanticElementId");
				}
			}
		}

		private void ValidateCreationSemanticElementId()
		{
			System.String errorMessage = null;
			this.SetValidationError("CreationSemanticElementId", errorMessage);
		}

        public long? StereoTypeCustomColor
        {
            get
            {
                return this._stereoTypeCustomColor;
            }

            set
            {
                if (this._stereoTypeCustomColor != value)
                {
                    var oldValue = this._stereoTypeCustomColor;
                    this._stereoTypeCustomColor = value;
                    this.Validate();
                    this.FirePropertyChanged("StereoTypeCustomColor");
                }
            }
        }

        private void ValidateStereoTypeCustomColor()
        {
            System.String errorMessage = null;
            this.SetValidationError("StereoTypeCustomColor", errorMessage);
        }
	}
}
