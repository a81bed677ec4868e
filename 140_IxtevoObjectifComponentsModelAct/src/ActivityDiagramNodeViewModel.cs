/*
 * Holds the editable state of an activity-diagram node: position, size, z-order, expansion,
 * compartment heights, stereotype data and two child view models for the referenced activity
 * diagram. CopyFromViewData fills it from an ActivityDiagramNodeViewData through the property
 * setters and then applies default sizes. CopyToViewData writes the layout values and ids back.
 * Each validated setter stores the new value, reruns Validate over all properties and then fires a
 * property-changed notification. Both child view models are parented to this node, and the
 * ActivityDiagram child's entity id serves as SemanticElementId.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
	/// <summary>
	/// Pairs this view model with ActivityDiagramNodeViewData, the type both copy methods cast to;
	/// passing another view data type makes that cast throw InvalidCastException.
	/// </summary>
	[ViewModelAttribute(typeof(ActivityDiagramNodeViewData))]
	[ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic)]
	public class ActivityDiagramNodeViewModel : GraphNodeViewModel
	{
		/// <summary>
		/// Of the command extension kinds, only CreateContext is offered for this node.
		/// </summary>
		public override CommandExtensionKind ValidCommandExtensionKinds
		{
			get { return CommandExtensionKind.CreateContext; }
		}

	    private long _zIndex;
		public override long ZIndex
		{
            get { return _zIndex; }
            // Assigning an equal value does nothing. A new value is stored before Validate runs,
            // so the validators see it, and the notification comes last; the other value setters
            // follow the same order.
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

		private bool _isExpanded;
		public override bool IsExpanded
		{
            get { return _isExpanded; }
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
            get { return _relativeCompartmentHeightsAsString; }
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

		private double _width;
		public override double Width
		{
			get { return _width; }
			set
            {
                // Exact double comparison: assigning 200.0 over 200.0 does nothing, but NaN never
                // equals itself, so assigning NaN while NaN is stored still validates and
                // notifies.
                if (_width != value)
                {
                    var oldValue = _width;
                    _width = value;
                    Validate();
                    FirePropertyChanged(nameof(Width));
                }
            }
		}

		private double _x;
		public override double X
		{
			get { return _x; }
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

		private double _y;
		public override double Y
		{
			get { return _y; }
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

		private double _height;
		public override double Height
		{
			get { return _height; }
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

		private string _stereoTypeName;
		public override string StereoTypeName
		{
			get { return _stereoTypeName; }
			// Only this class and derived classes can assign it, and unlike the other setters this
			// one does not run Validate.
			protected set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
		}

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
            {
                // There is no guard before storing, so the new id is always kept and Validate
                // always runs. The notification fires only on a real change, such as null to an id
                // or ids that differ beyond their version; an id that changes only its version is
                // stored silently.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
		}

		private string _intermediaryId;
		public override string IntermediaryId
		{
            get { return _intermediaryId; }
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

		private EntityId _creationSemanticElementId;
		public EntityId CreationSemanticElementId
		{
			get { return _creationSemanticElementId; }
			set
            {
                // Same rule as StereoTypeId: the id is always stored and validated, and it
                // notifies only when it differs ignoring version.
                var oldValue = _creationSemanticElementId;
                _creationSemanticElementId = value;
                Validate();
                if (oldValue == null && _creationSemanticElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_creationSemanticElementId))
                {
                    FirePropertyChanged(nameof(CreationSemanticElementId));
                }
            }
		}

		private ActivityDiagramNodeActivityDiagramViewModel _activityDiagram;
		public ActivityDiagramNodeActivityDiagramViewModel ActivityDiagram
		{
            get { return _activityDiagram; }
            private set
            {
                // Reference comparison, so a different instance with equal content still counts as
                // a change. A non-null child is parented to this node before Validate and the
                // notification; assigning null clears the field and still notifies.
                if (!ReferenceEquals(_activityDiagram, value))
                {
                    _activityDiagram = value;
                    if (_activityDiagram != null)
                    {
                        _activityDiagram.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(ActivityDiagram));
                }
            }
		}

		private ActivityDiagramSimpleViewModel _activityDiagramSimpleView;
		public ActivityDiagramSimpleViewModel ActivityDiagramSimpleView
		{
            get { return _activityDiagramSimpleView; }
            private set
            {
                // Same steps as ActivityDiagram: reference check, parenting of a non-null child,
                // then Validate and notification.
                if (!ReferenceEquals(_activityDiagramSimpleView, value))
                {
                    _activityDiagramSimpleView = value;
                    if (_activityDiagramSimpleView != null)
                    {
                        _activityDiagramSimpleView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(ActivityDiagramSimpleView));
                }
            }
		}

		public ActivityDiagramNodeViewModel()
		{
			// A fresh node gets Width and Height of 200, and CollapsedHeight of 58 when the base
			// value is not positive, before any view data arrives.
			SetDefaultSize();

			InitializeNodeElements();
		}

		protected override void Validate()
		{
			// Runs every per-property check in turn. Each check records a null error for its
			// property, so a change to any single property refreshes the error state of all of
			// them.
			ValidateZIndex();
			ValidateIsExpanded();
			ValidateRelativeCompartmentHeightsAsString();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIntermediaryId();
			ValidateCreationSemanticElementId();
			ValidateActivityDiagram();
			ValidateActivityDiagramSimpleView();
			ValidateStereoTypeCustomColor();
		}

		private void ValidateZIndex()
        {
            string validationError = null;
            SetValidationError(nameof(ZIndex), validationError);
        }

		private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError(nameof(IsExpanded), validationError);
        }

		private void ValidateRelativeCompartmentHeightsAsString()
        {
            string validationError = null;
            SetValidationError(nameof(RelativeCompartmentHeightsAsString), validationError);
        }

		private void ValidateWidth()
        {
            string validationError = null;
            SetValidationError(nameof(Width), validationError);
        }

		private void ValidateX()
        {
            string validationError = null;
            SetValidationError(nameof(X), validationError);
        }

		private void ValidateY()
        {
            string validationError = null;
            SetValidationError(nameof(Y), validationError);
        }

		private void ValidateHeight()
        {
            string validationError = null;
            SetValidationError(nameof(Height), validationError);
        }

		private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

		private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

		private void ValidateIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(IntermediaryId), validationError);
        }

		private void ValidateCreationSemanticElementId()
        {
            string validationError = null;
            SetValidationError(nameof(CreationSemanticElementId), validationError);
        }

		private void ValidateActivityDiagram()
        {
            string validationError = null;
            SetValidationError(nameof(ActivityDiagram), validationError);
        }

		private void ValidateActivityDiagramSimpleView()
        {
            string validationError = null;
            SetValidationError(nameof(ActivityDiagramSimpleView), validationError);
        }

		protected override List<ViewModel> GetChildren()
		{
			// Both child fields are appended after the base children so the framework also walks
			// into them; each field is added as it stands, even when it is null.
			var result = base.GetChildren();
			result.Add(_activityDiagram);
			result.Add(_activityDiagramSimpleView);
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The two known child properties are written straight to their backing fields,
			// bypassing the setters, so neither Validate nor the notification runs for them.
			switch (propertyName)
			{
				case nameof(ActivityDiagram):
					_activityDiagram = (ActivityDiagramNodeActivityDiagramViewModel) childViewModel;
					break;
				case nameof(ActivityDiagramSimpleView):
					_activityDiagramSimpleView = (ActivityDiagramSimpleViewModel) childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Every child, including one handed to the base, is then parented to this node.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// Values go through the setters, so each one that changes validates and notifies.
			// StereoTypeName's protected setter is reachable here.
			var castedViewData = (ActivityDiagramNodeViewData) viewData;
			ZIndex = castedViewData.ZIndex;
			IsExpanded = castedViewData.IsExpanded;
			RelativeCompartmentHeightsAsString = castedViewData.RelativeCompartmentHeightsAsString;
			Width = castedViewData.Width;
			X = castedViewData.X;
			Y = castedViewData.Y;
			Height = castedViewData.Height;
			StereoTypeName = castedViewData.StereoTypeName;
			StereoTypeId = castedViewData.StereoTypeId;
			IntermediaryId = castedViewData.IntermediaryId;
			CreationSemanticElementId = castedViewData.CreationSemanticElementId;
			StereoTypeCustomColor = castedViewData.StereoTypeCustomColor;

			// A child present in the view data is fetched or created by the factory for this
			// parent; absent child view data clears the child.
			ActivityDiagram = castedViewData.ActivityDiagram != null ? ViewModelFactory.GetOrCreate<ActivityDiagramNodeActivityDiagramViewModel>(this, castedViewData.ActivityDiagram) : null;

			ActivityDiagramSimpleView = castedViewData.ActivityDiagramSimpleView != null ? ViewModelFactory.GetOrCreate<ActivityDiagramSimpleViewModel>(this, castedViewData.ActivityDiagramSimpleView) : null;

			// Defaults run after the copy so that non-positive stored sizes are replaced: view
			// data with Width 0 and Height 150 ends with Width 200 and Height 150.
			SetDefaultSize();
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			// Writes back into the same view data type that CopyFromViewData reads.
			var castedViewData = (ActivityDiagramNodeViewData) viewData;
			castedViewData.ZIndex = ZIndex;
			castedViewData.IsExpanded = IsExpanded;
			castedViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
			castedViewData.Width = Width;
			castedViewData.X = X;
			castedViewData.Y = Y;
			castedViewData.Height = Height;
			castedViewData.StereoTypeId = StereoTypeId;
			castedViewData.IntermediaryId = IntermediaryId;
			castedViewData.CreationSemanticElementId = CreationSemanticElementId;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the node's own entity, then its stereotype, then the element it was created
			// from, skipping each one that is null; with all three null, nothing is yielded.
			if (EntityId != null)
			{
				yield return EntityId;
			}

			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}

			if (CreationSemanticElementId != null)
			{
				yield return CreationSemanticElementId;
			}
		}

		private void InitializeNodeElements()
		{
		}


		public override EntityId SemanticElementId
		{
			get
			{
				// Null until CopyFromViewData, AddChild or InitTempSemanticElement supplies an
				// ActivityDiagram child.
				if (_activityDiagram != null)
					return _activityDiagram.EntityId;
				return null;
			}
		}

		public void InitTempSemanticElement(EntityId semanticElementId)
		{
			// Replaces any existing child with a fresh one through the setter, so it is parented
			// and notified before Init receives the given id and a null second argument.
			ActivityDiagram = new ActivityDiagramNodeActivityDiagramViewModel();
			ActivityDiagram.Init(semanticElementId, null);
		}

		private void SetDefaultSize()
       {
           // Only non-positive values are filled: a Width of -5 becomes 200, while a Width of 120
           // stays. NaN fails the <= 0 test, so a NaN Width or Height is left unchanged.
           if (CollapsedHeight <= 0)
           {
               CollapsedHeight = 58; //default title
           }

           // Width and Height are assigned through their setters, so each default that is applied
           // also validates and notifies.
           if (Width <= 0)
               Width = 200;

           if (Height <= 0)
               Height = 200;
       }

        /// <summary>
        /// Yields the entity behind the ActivityDiagram child; with no child nothing is yielded.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (ActivityDiagram != null)
                yield return ActivityDiagram.EntityId;
        }

        private long? _stereoTypeCustomColor;
        public long? StereoTypeCustomColor
        {
            get { return _stereoTypeCustomColor; }
            set
            {
                // Nullable comparison: null to null is no change, while null to 0 is a change, and
                // each change validates and notifies.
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
            string validationError = null;
            SetValidationError(nameof(StereoTypeCustomColor), validationError);
        }
	}
}
