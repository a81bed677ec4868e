/*
 * Keeps the editable state of one unique part of a multi-edge aggregation link in a class diagram.
 * That state is its waypoint string, the id of the node it attaches to, the position, anchor and
 * visibility of its single label, a stereotype id, and two child view models. Each public setter
 * stores the new value, reruns Validate over every property and then raises a change event, so
 * listeners always see validation already refreshed. CopyFromViewData loads everything through
 * those setters, and CopyToViewData writes the values back, turning each child into its own view
 * data. Every validation check here passes a null message, so none of them flags an error.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;


namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>
	/// Binds this view model to ClassAggregationUniquePartViewData, the type that CopyFromViewData
	/// and CopyToViewData cast their argument to; any other view data type throws
	/// InvalidCastException there.
	/// </summary>
	[ViewModel(typeof(ClassAggregationUniquePartViewData))]
	public class ClassAggregationUniquePartViewModel : MultiEdgeUniquePartViewModel
	{
		public ClassAggregationUniquePartViewModel()
		{
		}

		/// <summary>
		/// Ordinal string comparison decides whether the waypoints changed, so reassigning the same
		/// text skips both Validate and the change event.
		/// </summary>
		public override String WaypointsAsString
		{
			get { return _waypointsAsString; }
			set
			{
				if (_waypointsAsString != value)
				{
                    String oldValue = _waypointsAsString;
					_waypointsAsString = value;
					this.Validate();
					this.FirePropertyChanged("WaypointsAsString");
				}
			}
		}

		/// <summary>
		/// Unlike the value setters, this one stores and validates on every assignment, even an
		/// identical one; only the event is gated. It fires when the id goes from null to non-null
		/// or to a different entity. Example: assigning the same entity at a newer version updates
		/// the field silently, and null to null raises nothing.
		/// </summary>
		public override EntityId UniqueNodeId
		{
			get { return _uniqueNodeId; }
			set
			{
				EntityId oldValue = _uniqueNodeId;
				_uniqueNodeId = value;
				this.Validate();
				if ((oldValue == null && _uniqueNodeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_uniqueNodeId)))
				{
					this.FirePropertyChanged("UniqueNodeId");
				}
			}
		}

		public override bool IsUniqueLabelVisible
		{
			get { return _isUniqueLabelVisible; }
			set
			{
				if (_isUniqueLabelVisible != value)
				{
                    bool oldValue = _isUniqueLabelVisible;
					_isUniqueLabelVisible = value;
					this.Validate();
					this.FirePropertyChanged("IsUniqueLabelVisible");
				}
			}
		}

		/// <summary>
		/// Exact double comparison, so any nonzero difference counts as a change, while NaN never
		/// equals itself and notifies on every assignment.
		/// </summary>
		public override double UniqueLabelX
		{
			get { return _uniqueLabelX; }
			set
			{
				if (_uniqueLabelX != value)
				{
                    double oldValue = _uniqueLabelX;
					_uniqueLabelX = value;
					this.Validate();
					this.FirePropertyChanged("UniqueLabelX");
				}
			}
		}

		public override double UniqueLabelY
		{
			get { return _uniqueLabelY; }
			set
			{
				if (_uniqueLabelY != value)
				{
                    double oldValue = _uniqueLabelY;
					_uniqueLabelY = value;
					this.Validate();
					this.FirePropertyChanged("UniqueLabelY");
				}
			}
		}

		public override LabelAnchorKind UniqueLabelAnchor
		{
			get { return _uniqueLabelAnchor; }
			set
			{
				if (_uniqueLabelAnchor != value)
				{
                    LabelAnchorKind oldValue = _uniqueLabelAnchor;
					_uniqueLabelAnchor = value;
					this.Validate();
					this.FirePropertyChanged("UniqueLabelAnchor");
				}
			}
		}

		/// <summary>
		/// Only code in this assembly can set the stereotype id, and this setter skips Validate;
		/// its event follows the same identity rule as UniqueNodeId.
		/// </summary>
		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Reference comparison, so a distinct but equal instance still counts as a change. The new
		/// child gets this view model as parent before Validate and the event run, so handlers find
		/// it already attached.
		/// </summary>
		public ClassAggregationLinkSemanticViewModel Aggregation
		{
			get { return _aggregation; }
			set
			{
				if (!Object.ReferenceEquals(_aggregation, value))
				{
					_aggregation = value;
					if (_aggregation != null)
					{
						_aggregation.SetParentViewModel(this);
					}
					this.Validate();
					this.FirePropertyChanged("Aggregation");
				}
			}
		}

		/// <summary>
		/// Private setter; apart from AddChild, which writes the field directly, only
		/// CopyFromViewData assigns the label child.
		/// </summary>
		public UniqueEdgeLabelViewModel UniqueEdgeLabelView
		{
			get { return _uniqueEdgeLabelView; }
			private set
			{
				if (!Object.ReferenceEquals(_uniqueEdgeLabelView, value))
				{
					_uniqueEdgeLabelView = value;
					if (_uniqueEdgeLabelView != null)
					{
						_uniqueEdgeLabelView.SetParentViewModel(this);
					}
					this.Validate();
					this.FirePropertyChanged("UniqueEdgeLabelView");
				}
			}
		}

		/// <summary>
		/// Each check overwrites the error stored under its own property name, so the order of
		/// calls does not change the outcome.
		/// </summary>
		protected override void Validate()
		{
			this.ValidateWaypointsAsString();
			this.ValidateUniqueNodeId();
			this.ValidateIsUniqueLabelVisible();
			this.ValidateUniqueLabelX();
			this.ValidateUniqueLabelY();
			this.ValidateUniqueLabelAnchor();
			this.ValidateStereoTypeId();
			this.ValidateAggregation();
			this.ValidateUniqueEdgeLabelView();
			this.ValidateSemanticElement();
		}

		private void ValidateWaypointsAsString()
		{
			String validationError = null;
			this.SetValidationError("WaypointsAsString", validationError);
		}

		private void ValidateIsUniqueLabelVisible()
		{
			String validationError = null;
			this.SetValidationError("IsUniqueLabelVisible", validationError);
		}

		private void ValidateUniqueLabelX()
		{
			String validationError = null;
			this.SetValidationError("UniqueLabelX", validationError);
		}

		private void ValidateUniqueLabelY()
		{
			String validationError = null;
			this.SetValidationError("UniqueLabelY", validationError);
		}

		private void ValidateUniqueLabelAnchor()
		{
			String validationError = null;
			this.SetValidationError("UniqueLabelAnchor", validationError);
		}

		private void ValidateStereoTypeId()
		{
			String validationError = null;
			this.SetValidationError("StereoTypeId", validationError);
		}

		private void ValidateAggregation()
		{
			String validationError = null;
			this.SetValidationError("Aggregation", validationError);
		}

		private void ValidateUniqueEdgeLabelView()
		{
			String validationError = null;
			this.SetValidationError("UniqueEdgeLabelView", validationError);
		}

		/// <summary>
		/// Base children come first, then the aggregation and label children, each added even when
		/// null.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_aggregation);
			children.Add(_uniqueEdgeLabelView);
			return children;
		}

		/// <summary>
		/// Restores a child by property name straight into its field, bypassing the setter's
		/// Validate and event. childViewModel must be non-null, because SetParentViewModel is
		/// called on it in every branch.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
			if (propertyName == "Aggregation")
			{
				_aggregation = (ClassAggregationLinkSemanticViewModel)childViewModel;
			}
			else if (propertyName == "UniqueEdgeLabelView")
			{
				_uniqueEdgeLabelView = (UniqueEdgeLabelViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Each assignment goes through its setter, so one load may raise several events and run
		/// Validate many times. Children come from ViewModelFactory.GetOrCreate with this view
		/// model as owner, and a null child in the view data clears the matching property.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassAggregationUniquePartViewData concreteViewData =
				(ClassAggregationUniquePartViewData)viewData;
			this.WaypointsAsString = concreteViewData.WaypointsAsString;
			this.IsUniqueLabelVisible = concreteViewData.IsUniqueLabelVisible;
			this.UniqueLabelX = concreteViewData.UniqueLabelX;
			this.UniqueLabelY = concreteViewData.UniqueLabelY;
			this.UniqueLabelAnchor = concreteViewData.UniqueLabelAnchor;
			this.UniqueNodeId = concreteViewData.UniqueNodeId;
			this.StereoTypeId = concreteViewData.StereoTypeId;
			this.Aggregation = 
                concreteViewData.Aggregation != null
                    ? ViewModelFactory.GetOrCreate<ClassAggregationLinkSemanticViewModel>(this, concreteViewData.Aggregation)
                    : null;
			this.UniqueEdgeLabelView =
                concreteViewData.UniqueEdgeLabelView != null
                    ? ViewModelFactory.GetOrCreate<UniqueEdgeLabelViewModel>(this, concreteViewData.UniqueEdgeLabelView)
                    : null;
		}

		/// <summary>
		/// Children are written back as their own view data through GetViewData, or as null when
		/// they are absent.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ClassAggregationUniquePartViewData concreteViewData =
				(ClassAggregationUniquePartViewData)viewData;
			concreteViewData.WaypointsAsString = this.WaypointsAsString;
			concreteViewData.IsUniqueLabelVisible = this.IsUniqueLabelVisible;
			concreteViewData.UniqueLabelX = this.UniqueLabelX;
			concreteViewData.UniqueLabelY = this.UniqueLabelY;
			concreteViewData.UniqueLabelAnchor = this.UniqueLabelAnchor;
			concreteViewData.UniqueNodeId = this.UniqueNodeId;
			concreteViewData.Aggregation = 
                this.Aggregation != null
                    ? this.Aggregation.GetViewData<ClassAggregationLinkSemanticViewData>()
                    : null;
			concreteViewData.UniqueEdgeLabelView =
                this.UniqueEdgeLabelView != null
                    ? this.UniqueEdgeLabelView.GetViewData<UniqueEdgeLabelViewData>()
                    : null;
		}

		/// <summary>
		/// A lazy iterator that reads the ids on each enumeration and skips any that are null.
		/// Example: with no stereotype set, it yields at most the entity id and the unique node id.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
			if (this.UniqueNodeId != null)
			{
				yield return this.UniqueNodeId;
			}
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
		}

		private void ValidateUniqueNodeId()
		{
			String validationError = null;
			this.SetValidationError("UniqueNodeId", validationError);
		}

		/// <summary>
		/// Maps the base semantic element onto Aggregation. A value of another view model type
		/// throws InvalidCastException, while null passes the cast and clears it.
		/// </summary>
		public override ViewModel SemanticElement
		{
			get { return this.Aggregation; }
			set { this.Aggregation = (ClassAggregationLinkSemanticViewModel)value; }
		}

		private void ValidateSemanticElement()
		{
			String validationError = null;
			this.SetValidationError("SemanticElement", validationError);
		}

		/// <summary>
		/// Defaults are no waypoints, no node or stereotype, a hidden label at 0,0, and the default
		/// LabelAnchorKind member.
		/// </summary>
		private String _waypointsAsString;
		private EntityId _uniqueNodeId = null;
		private bool _isUniqueLabelVisible = false;
		private double _uniqueLabelX = 0.0;
		private double _uniqueLabelY = 0.0;
		private LabelAnchorKind _uniqueLabelAnchor;
		private EntityId _stereoTypeId = null;

		// semantic element
		private ClassAggregationLinkSemanticViewModel _aggregation;
		private UniqueEdgeLabelViewModel _uniqueEdgeLabelView;
	}
}
