/*
 * Represents one package-merge edge on a diagram. It holds label positions, anchors and
 * visibility, the waypoints, the source, target and common node ids, and three child view models:
 * a shared part, a semantic element and an edge label. CopyFromViewData loads everything from a
 * PackageMergeLinkViewData through the property setters and builds the children with
 * ViewModelFactory.GetOrCreate. CopyToViewData writes the state back and turns each child into its
 * own view data. Most setters store the value, rerun Validate over twenty-six property checks and
 * then raise PropertyChanged. The base-class properties TopmostSharedPart and SemanticElement are
 * aliases for TopmostMergeSharedPart and PackageMerge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;

using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// Pairs this view model with PackageMergeLinkViewData, the type both copy methods cast to; the
	/// second attribute combines two command kinds with a bitwise OR.
	/// </summary>
	[ViewModelAttribute(typeof(PackageMergeLinkViewData))]
	[ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic|SupportedExtendedViewModelCommandKind.Dynamic)]
	public class PackageMergeLinkViewModel : GraphEdgeViewModel
	{
        #region Fields

        /// <summary>
        /// Label coordinates and visibility flags start at 0 and false until CopyFromViewData or a
        /// setter assigns them.
        /// </summary>
        private double _edgeLabelX;
        private double _edgeLabelY;
        private bool _isEdgeLabelVisible;
        private bool _isSourceLabelVisible;
        private bool _isTargetLabelVisible;
        private string _waypointsAsString;
        private double _sourceLabelX;
        private double _sourceLabelY;
        private double _targetLabelX;
        private double _targetLabelY;
        private LabelAnchorKind _sourceLabelAnchor;
        private LabelAnchorKind _targetLabelAnchor;
        private LabelAnchorKind _edgeLabelAnchor;
        private EdgeJoinKind _currentEdgeJoinKind;
        /// <summary>
        /// Node and stereotype ids start null, and GetObservedEntityIds skips them until they are
        /// set.
        /// </summary>
        private EntityId _targetNodeId;
        private EntityId _sourceNodeId;
        private EntityId _commonNodeId;
        private EntityId _stereoTypeId;
        /// <summary>
        /// The three child view-model fields are set either through their property setters, which
        /// also make this object their parent, or directly by AddChild.
        /// </summary>
        private PackageMergeLinkSharedPartViewModel _topmostMergeSharedPart;
        private PackageMergeLinkSingleSemanticViewModel _packageMerge;
        private string _stereoTypeName;
        private string _sourceNodeIntermediaryId;
        private string _targetNodeIntermediaryId;
        private LinkEdgeLabelViewModel _linkEdgeLabelView;

        #endregion

        #region Constructors

        public PackageMergeLinkViewModel() : base()
        {
            // Relays a TopmostMergeSharedPart change as a TopmostSharedPart change. That
            // base-class property only returns TopmostMergeSharedPart, so without this relay its
            // listeners would not hear of the switch.
            PropertyChanged += (sender, e) =>
            {
	    		if (e.PropertyName == "TopmostMergeSharedPart")
                {
                    FirePropertyChanged("TopmostSharedPart");
                }
            }; // InitializePropertyChanged
        }

        #endregion

        #region Properties
        /// <summary>
        /// EdgeLabelX
        /// </summary>
		public override double EdgeLabelX
		{
			get
			{
                return this._edgeLabelX;
			}
			set
			{
				// This is a plain double comparison, so setting the same number does nothing. NaN
				// never equals itself, so assigning NaN twice reruns Validate and fires EdgeLabelX
				// both times. 0.0 and -0.0 compare equal, so switching between them is ignored.
				if (this._edgeLabelX != value)
				{
					Double oldValue = this._edgeLabelX;
					this._edgeLabelX = value;
					// Validate runs before the event, so handlers already see refreshed errors for
					// every property; each setter below that calls Validate keeps this order.
					this.Validate();
					FirePropertyChanged("EdgeLabelX");
				}
			}
        }

        /// <summary>
        /// EdgeLabelY
        /// </summary>
		public override double EdgeLabelY
		{
			get
			{
                return this._edgeLabelY;
			}
			set
			{
				if (this._edgeLabelY != value)
				{
					Double oldValue = this._edgeLabelY;
					this._edgeLabelY = value;
					this.Validate();
					FirePropertyChanged("EdgeLabelY");
				}
			}
        }

        /// <summary>
        /// IsEdgeLabelVisible
        /// </summary>
		public override bool IsEdgeLabelVisible
		{
			get
			{
                return this._isEdgeLabelVisible;
			}
			set
			{
				if (this._isEdgeLabelVisible != value)
				{
					Boolean oldValue = this._isEdgeLabelVisible;
					this._isEdgeLabelVisible = value;
					this.Validate();
					FirePropertyChanged("IsEdgeLabelVisible");
				}
			}
        }

        /// <summary>
        /// IsSourceLabelVisible
        /// </summary>
		public override bool IsSourceLabelVisible
		{
			get
			{
                return this._isSourceLabelVisible;
			}
			set
			{
				if (this._isSourceLabelVisible != value)
				{
					Boolean oldValue = this._isSourceLabelVisible;
					this._isSourceLabelVisible = value;
					this.Validate();
					FirePropertyChanged("IsSourceLabelVisible");
				}
			}
        }

        /// <summary>
        /// IsTargetLabelVisible
        /// </summary>
		public override bool IsTargetLabelVisible
		{
			get
			{
                return this._isTargetLabelVisible;
			}
			set
			{
				if (this._isTargetLabelVisible != value)
				{
					Boolean oldValue = this._isTargetLabelVisible;
					this._isTargetLabelVisible = value;
					this.Validate();
					FirePropertyChanged("IsTargetLabelVisible");
				}
			}
        }

        /// <summary>
        /// WaypointsAsString
        /// </summary>
		public override string WaypointsAsString
		{
			get
			{
                return this._waypointsAsString;
			}
			set
			{
				// String comparison is by value; null and empty string differ, so either one
				// replacing the other counts as a change.
				if (this._waypointsAsString != value)
				{
					String oldValue = this._waypointsAsString;
					this._waypointsAsString = value;
					this.Validate();
					FirePropertyChanged("WaypointsAsString");
				}
			}
        }

        /// <summary>
        /// SourceLabelX
        /// </summary>
		public override double SourceLabelX
		{
			get
			{
                return this._sourceLabelX;
			}
			set
			{
				if (this._sourceLabelX != value)
				{
					Double oldValue = this._sourceLabelX;
					this._sourceLabelX = value;
					this.Validate();
					FirePropertyChanged("SourceLabelX");
				}
			}
        }

        /// <summary>
        /// SourceLabelY
        /// </summary>
		public override double SourceLabelY
		{
			get
			{
                return this._sourceLabelY;
			}
			set
			{
				if (this._sourceLabelY != value)
				{
					Double oldValue = this._sourceLabelY;
					this._sourceLabelY = value;
					this.Validate();
					FirePropertyChanged("SourceLabelY");
				}
			}
        }

        /// <summary>
        /// TargetLabelX
        /// </summary>
		public override double TargetLabelX
		{
			get
			{
                return this._targetLabelX;
			}
			set
			{
				if (this._targetLabelX != value)
				{
					Double oldValue = this._targetLabelX;
					this._targetLabelX = value;
					this.Validate();
					FirePropertyChanged("TargetLabelX");
				}
			}
        }

        /// <summary>
        /// TargetLabelY
        /// </summary>
		public override double TargetLabelY
		{
			get
			{
                return this._targetLabelY;
			}
			set
			{
				if (this._targetLabelY != value)
				{
					Double oldValue = this._targetLabelY;
					this._targetLabelY = value;
					this.Validate();
					FirePropertyChanged("TargetLabelY");
				}
			}
        }

        /// <summary>
        /// SourceLabelAnchor
        /// </summary>
		public override LabelAnchorKind SourceLabelAnchor
		{
			get
			{
                return this._sourceLabelAnchor;
			}
			set
			{
				// Enum values compare by their underlying number, so reassigning the same anchor
				// is ignored.
				if (this._sourceLabelAnchor != value)
				{
					LabelAnchorKind oldValue = this._sourceLabelAnchor;
					this._sourceLabelAnchor = value;
					this.Validate();
					FirePropertyChanged("SourceLabelAnchor");
				}
			}
        }

        /// <summary>
        /// TargetLabelAnchor
        /// </summary>
		public override LabelAnchorKind TargetLabelAnchor
		{
			get
			{
                return this._targetLabelAnchor;
			}
			set
			{
				if (this._targetLabelAnchor != value)
				{
					LabelAnchorKind oldValue = this._targetLabelAnchor;
					this._targetLabelAnchor = value;
					this.Validate();
					FirePropertyChanged("TargetLabelAnchor");
				}
			}
        }

        /// <summary>
        /// EdgeLabelAnchor
        /// </summary>
		public override LabelAnchorKind EdgeLabelAnchor
		{
			get
			{
                return this._edgeLabelAnchor;
			}
			set
			{
				if (this._edgeLabelAnchor != value)
				{
					LabelAnchorKind oldValue = this._edgeLabelAnchor;
					this._edgeLabelAnchor = value;
					this.Validate();
					FirePropertyChanged("EdgeLabelAnchor");
				}
			}
        }

        /// <summary>
        /// CurrentEdgeJoinKind
        /// </summary>
		public override EdgeJoinKind CurrentEdgeJoinKind
		{
			get
			{
                return this._currentEdgeJoinKind;
			}
			set
			{
				if (this._currentEdgeJoinKind != value)
				{
					EdgeJoinKind oldValue = this._currentEdgeJoinKind;
					this._currentEdgeJoinKind = value;
					this.Validate();
					FirePropertyChanged("CurrentEdgeJoinKind");
				}
			}
        }

        /// <summary>
        /// TargetNodeId
        /// </summary>
		public override EntityId TargetNodeId
		{
			get
			{
                return this._targetNodeId;
			}
			set
			{
                // Unlike the label setters, the node-id setters always store the value and
                // revalidate; only the event depends on a change.
                EntityId oldValue = _targetNodeId;
				this._targetNodeId = value;
				this.Validate();
                // Example: replacing an id with one that differs only in version stores the new id
                // but fires no TargetNodeId event, and null to null fires nothing.
                if ((oldValue == null && _targetNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetNodeId)))
                    FirePropertyChanged("TargetNodeId");
			}
        }

        /// <summary>
        /// SourceNodeId
        /// </summary>
		public override EntityId SourceNodeId
		{
			get
			{
                return this._sourceNodeId;
			}
			set
			{
                EntityId oldValue = _sourceNodeId;
				this._sourceNodeId = value;
				this.Validate();
                if ((oldValue == null && _sourceNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceNodeId)))
                    FirePropertyChanged("SourceNodeId");
			}
        }

        /// <summary>
        /// CommonNodeId
        /// </summary>
		public override EntityId CommonNodeId
		{
			get
			{
                return this._commonNodeId;
			}
			set
			{
                EntityId oldValue = _commonNodeId;
				this._commonNodeId = value;
				this.Validate();
                if ((oldValue == null && _commonNodeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_commonNodeId)))
                    FirePropertyChanged("CommonNodeId");
			}
        }

        /// <summary>
        /// StereoTypeId
        /// </summary>
		public EntityId StereoTypeId
		{
			get
			{
                return this._stereoTypeId;
			}
			// The setter is internal and calls no Validate, so changing the stereotype id leaves
			// validation errors as they were. It fires StereoTypeId under the same null and
			// version rules as the node ids.
			internal set
			{
                EntityId oldValue = _stereoTypeId;
				this._stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                    FirePropertyChanged("StereoTypeId");
			}
        }

        /// <summary>
        /// TopmostMergeSharedPart
        /// </summary>
		public PackageMergeLinkSharedPartViewModel TopmostMergeSharedPart
		{
			get
			{
                return this._topmostMergeSharedPart;
			}
			set
			{
				// This is a reference comparison: assigning the same child object is ignored,
				// while a different object with equal content counts as a change.
				if (this._topmostMergeSharedPart != value)
				{
					PackageMergeLinkSharedPartViewModel oldValue = this._topmostMergeSharedPart;
					this._topmostMergeSharedPart = value;
					// Only a non-null part gets this object as parent; setting null drops the
					// reference without touching the previous child.
					if (this._topmostMergeSharedPart != null)
						this._topmostMergeSharedPart.SetParentViewModel(this);
					this.Validate();
					// The constructor's handler turns this event into a second one for
					// TopmostSharedPart.
					FirePropertyChanged("TopmostMergeSharedPart");
				}
			}
        }

        /// <summary>
        /// PackageMerge
        /// </summary>
		public PackageMergeLinkSingleSemanticViewModel PackageMerge
		{
			get
			{
                return this._packageMerge;
			}
			set
			{
				if (this._packageMerge != value)
				{
					PackageMergeLinkSingleSemanticViewModel oldValue = this._packageMerge;
					this._packageMerge = value;
					if (this._packageMerge != null)
						this._packageMerge.SetParentViewModel(this);
					this.Validate();
					FirePropertyChanged("PackageMerge");
				}
			}
        }

		/// <summary>
		/// Base method to do all validations.
		/// </summary>
		protected override void Validate() 
		{
			// Runs twenty-six checks, one per property name, including the aliases SemanticElement
			// and TopmostSharedPart. Each records a null message, so a pass resets every error
			// stored under these names.
			ValidateEdgeLabelX();
			ValidateEdgeLabelY();
			ValidateIsEdgeLabelVisible();
			ValidateIsSourceLabelVisible();
			ValidateIsTargetLabelVisible();
			ValidateWaypointsAsString();
			ValidateSourceLabelX();
			ValidateSourceLabelY();
			ValidateTargetLabelX();
			ValidateTargetLabelY();
			ValidateSourceLabelAnchor();
			ValidateTargetLabelAnchor();
			ValidateEdgeLabelAnchor();
			ValidateCurrentEdgeJoinKind();
			ValidateTargetNodeId();
			ValidateSourceNodeId();
			ValidateCommonNodeId();
			ValidateStereoTypeId();
			ValidateTopmostMergeSharedPart();
			ValidatePackageMerge();
			ValidateStereoTypeName();
			ValidateSemanticElement();
			ValidateTopmostSharedPart();
			ValidateSourceNodeIntermediaryId();
			ValidateTargetNodeIntermediaryId();
			ValidateLinkEdgeLabelView();
		}

		/// <summary>
		/// Validates EdgeLabelX.
		/// </summary>
		private void ValidateEdgeLabelX() 
		{
			// No condition is checked, so EdgeLabelX is always recorded as valid; every helper
			// below follows this shape.
			string errorMessage = null;
			SetValidationError("EdgeLabelX", errorMessage);
		}

		/// <summary>
		/// Validates EdgeLabelY.
		/// </summary>
		private void ValidateEdgeLabelY() 
		{
			string errorMessage = null;
			SetValidationError("EdgeLabelY", errorMessage);
		}

		/// <summary>
		/// Validates IsEdgeLabelVisible.
		/// </summary>
		private void ValidateIsEdgeLabelVisible() 
		{
			string errorMessage = null;
			SetValidationError("IsEdgeLabelVisible", errorMessage);
		}

		/// <summary>
		/// Validates IsSourceLabelVisible.
		/// </summary>
		private void ValidateIsSourceLabelVisible() 
		{
			string errorMessage = null;
			SetValidationError("IsSourceLabelVisible", errorMessage);
		}

		/// <summary>
		/// Validates IsTargetLabelVisible.
		/// </summary>
		private void ValidateIsTargetLabelVisible() 
		{
			string errorMessage = null;
			SetValidationError("IsTargetLabelVisible", errorMessage);
		}

		/// <summary>
		/// Validates WaypointsAsString.
		/// </summary>
		private void ValidateWaypointsAsString() 
		{
			string errorMessage = null;
			SetValidationError("WaypointsAsString", errorMessage);
		}

		/// <summary>
		/// Validates SourceLabelX.
		/// </summary>
		private void ValidateSourceLabelX() 
		{
			string errorMessage = null;
			SetValidationError("SourceLabelX", errorMessage);
		}

		/// <summary>
		/// Validates SourceLabelY.
		/// </summary>
		private void ValidateSourceLabelY() 
		{
			string errorMessage = null;
			SetValidationError("SourceLabelY", errorMessage);
		}

		/// <summary>
		/// Validates TargetLabelX.
		/// </summary>
		private void ValidateTargetLabelX() 
		{
			string errorMessage = null;
			SetValidationError("TargetLabelX", errorMessage);
		}

		/// <summary>
		/// Validates TargetLabelY.
		/// </summary>
		private void ValidateTargetLabelY() 
		{
			string errorMessage = null;
			SetValidationError("TargetLabelY", errorMessage);
		}

		/// <summary>
		/// Validates SourceLabelAnchor.
		/// </summary>
		private void ValidateSourceLabelAnchor() 
		{
			string errorMessage = null;
			SetValidationError("SourceLabelAnchor", errorMessage);
		}

		/// <summary>
		/// Validates TargetLabelAnchor.
		/// </summary>
		private void ValidateTargetLabelAnchor() 
		{
			string errorMessage = null;
			SetValidationError("TargetLabelAnchor", errorMessage);
		}

		/// <summary>
		/// Validates EdgeLabelAnchor.
		/// </summary>
		private void ValidateEdgeLabelAnchor() 
		{
			string errorMessage = null;
			SetValidationError("EdgeLabelAnchor", errorMessage);
		}

		/// <summary>
		/// Validates CurrentEdgeJoinKind.
		/// </summary>
		private void ValidateCurrentEdgeJoinKind() 
		{
			string errorMessage = null;
			SetValidationError("CurrentEdgeJoinKind", errorMessage);
		}

		/// <summary>
		/// Validates TargetNodeId.
		/// </summary>
		private void ValidateTargetNodeId() 
		{
			string errorMessage = null;
			SetValidationError("TargetNodeId", errorMessage);
		}

		/// <summary>
		/// Validates SourceNodeId.
		/// </summary>
		private void ValidateSourceNodeId() 
		{
			string errorMessage = null;
			SetValidationError("SourceNodeId", errorMessage);
		}

		/// <summary>
		/// Validates CommonNodeId.
		/// </summary>
		private void ValidateCommonNodeId() 
		{
			string errorMessage = null;
			SetValidationError("CommonNodeId", errorMessage);
		}

		/// <summary>
		/// Validates StereoTypeId.
		/// </summary>
		private void ValidateStereoTypeId() 
		{
			string errorMessage = null;
			SetValidationError("StereoTypeId", errorMessage);
		}

		/// <summary>
		/// Validates TopmostMergeSharedPart.
		/// </summary>
		private void ValidateTopmostMergeSharedPart() 
		{
			string errorMessage = null;
			SetValidationError("TopmostMergeSharedPart", errorMessage);
		}

		/// <summary>
		/// Validates PackageMerge.
		/// </summary>
		private void ValidatePackageMerge() 
		{
			string errorMessage = null;
			SetValidationError("PackageMerge", errorMessage);
		}

		/// <summary>
		/// Method to provide children of view. (For validation purposes.)
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			// Appends the three child fields after the base entries, so validation also walks the
			// shared part, the semantic element and the edge label.
			List<ViewModel> children = base.GetChildren();
			children.Add(_topmostMergeSharedPart);
			children.Add(_packageMerge);
			children.Add(_linkEdgeLabelView);
			return children;
		}

		/// <summary>
		/// Adds the child view model.
		/// <param name="childViewModel">Child to add.</param>
		/// <param name="propertyName">Property name of the property the childviewmodel is bound to.</param>
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName) 
		{
		    // Routes by bound property name. The three own children go straight into their fields,
		    // skipping the setters, so no Validate pass or PropertyChanged event happens here. Any
		    // other name is handed to the base class.
		    if (propertyName == "TopmostMergeSharedPart")
		    {
        		// A child of another type makes this cast throw InvalidCastException.
        		_topmostMergeSharedPart = (PackageMergeLinkSharedPartViewModel)childViewModel;
            }
		    else if (propertyName == "PackageMerge")
		    {
        		_packageMerge = (PackageMergeLinkSingleSemanticViewModel)childViewModel;
            }
		    else if (propertyName == "LinkEdgeLabelView")
		    {
        		_linkEdgeLabelView = (LinkEdgeLabelViewModel)childViewModel;
            }
		    else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after every branch, including the base one, so the added child always ends up
            // with this object as parent; a null child throws here.
            childViewModel.SetParentViewModel(this);
		}

        /// <summary>
        /// Copies this view model's properties from given view data.
        /// </summary>
        /// <param name="viewData">View data of the data to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A view data of any other type makes this cast throw InvalidCastException.
            PackageMergeLinkViewData myViewData = (PackageMergeLinkViewData)viewData;

		    // Scalars are set first through their setters, each rerunning Validate and possibly
		    // firing its own event, so one load can raise many notifications.
		    IsEdgeLabelVisible = myViewData.IsEdgeLabelVisible;
		    IsSourceLabelVisible = myViewData.IsSourceLabelVisible;
		    IsTargetLabelVisible = myViewData.IsTargetLabelVisible;
		    this.WaypointsAsString = myViewData.WaypointsAsString;
		    EdgeLabelX = myViewData.EdgeLabelX;
		    EdgeLabelY = myViewData.EdgeLabelY;
		    SourceLabelX = myViewData.SourceLabelX;
		    SourceLabelY = myViewData.SourceLabelY;
		    TargetLabelX = myViewData.TargetLabelX;
		    TargetLabelY = myViewData.TargetLabelY;
		    TargetNodeId = myViewData.TargetNodeId;
		    SourceNodeId = myViewData.SourceNodeId;
		    CurrentEdgeJoinKind = myViewData.CurrentEdgeJoinKind;
		    SourceLabelAnchor = myViewData.SourceLabelAnchor;
		    TargetLabelAnchor = myViewData.TargetLabelAnchor;
		    EdgeLabelAnchor = myViewData.EdgeLabelAnchor;
		    CommonNodeId = myViewData.CommonNodeId;
		    // StereoTypeId and StereoTypeName use internal setters without Validate, so these two
		    // assignments do not add validation passes.
		    StereoTypeId = myViewData.StereoTypeId;
		    StereoTypeName = myViewData.StereoTypeName;
		    SourceNodeIntermediaryId = myViewData.SourceNodeIntermediaryId;
		    TargetNodeIntermediaryId = myViewData.TargetNodeIntermediaryId;
        
        	// GetOrCreate receives this object as owner together with the child view data, while a
        	// null child view data clears the property. Setting TopmostMergeSharedPart here also
        	// raises TopmostSharedPart through the constructor's handler.
        	this.TopmostMergeSharedPart = myViewData.TopmostMergeSharedPart != null ? ViewModelFactory.GetOrCreate<PackageMergeLinkSharedPartViewModel>(this, myViewData.TopmostMergeSharedPart) : null;
	    	this.PackageMerge = myViewData.PackageMerge != null ? ViewModelFactory.GetOrCreate<PackageMergeLinkSingleSemanticViewModel>(this, myViewData.PackageMerge) : null;
	    	// LinkEdgeLabelView has a private setter, so this load and AddChild are the ways the
	    	// label child changes.
	    	this.LinkEdgeLabelView = myViewData.LinkEdgeLabelView != null ? ViewModelFactory.GetOrCreate<LinkEdgeLabelViewModel>(this, myViewData.LinkEdgeLabelView) : null;
        }

        /// <summary>
        /// Copies view model's properties to given view data object.
        /// </summary>
        /// <param name="viewData">View data of the data to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // A view data of any other type makes this cast throw InvalidCastException.
            PackageMergeLinkViewData myViewData = (PackageMergeLinkViewData)viewData;

		    myViewData.IsEdgeLabelVisible = this.IsEdgeLabelVisible;
		    myViewData.IsSourceLabelVisible = this.IsSourceLabelVisible;
		    myViewData.IsTargetLabelVisible = this.IsTargetLabelVisible;
		    myViewData.WaypointsAsString = this.WaypointsAsString;
		    myViewData.EdgeLabelX = this.EdgeLabelX;
		    myViewData.EdgeLabelY = this.EdgeLabelY;
		    myViewData.SourceLabelX = this.SourceLabelX;
		    myViewData.SourceLabelY = this.SourceLabelY;
		    myViewData.TargetLabelX = this.TargetLabelX;
		    myViewData.TargetLabelY = this.TargetLabelY;
		    myViewData.TargetNodeId = this.TargetNodeId;
		    myViewData.SourceNodeId = this.SourceNodeId;
		    myViewData.CurrentEdgeJoinKind = this.CurrentEdgeJoinKind;
		    myViewData.SourceLabelAnchor = this.SourceLabelAnchor;
		    myViewData.TargetLabelAnchor = this.TargetLabelAnchor;
		    myViewData.EdgeLabelAnchor = this.EdgeLabelAnchor;
		    // StereoTypeId and StereoTypeName are not written back; they only travel from view
		    // data into this model.
		    myViewData.CommonNodeId = this.CommonNodeId;
		    // Each child is turned into its own view data through GetViewData with the matching
		    // type, and an unset child is written as null.
		    myViewData.TopmostMergeSharedPart = this.TopmostMergeSharedPart != null ? this.TopmostMergeSharedPart.GetViewData<PackageMergeLinkSharedPartViewData>() : null;
		    myViewData.PackageMerge = this.PackageMerge != null ? this.PackageMerge.GetViewData<PackageMergeLinkSingleSemanticViewData>() : null;
		    myViewData.LinkEdgeLabelView = this.LinkEdgeLabelView != null ? this.LinkEdgeLabelView.GetViewData<DiagramComponent.DiagramViewDatas.LinkEdgeLabelViewData>() : null;
		    myViewData.SourceNodeIntermediaryId = this.SourceNodeIntermediaryId;
		    myViewData.TargetNodeIntermediaryId = this.TargetNodeIntermediaryId;
        }

		/// <summary>
		/// Gets the EntityIds of the entities that this view model is interest in.
		/// </summary>
		/// <returns>Entity Ids of the entities observed in this view model.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this edge's own id, then the target, source, common and stereotype ids,
            // skipping nulls. Ids held by the child view models are not included, and equal ids
            // are yielded once per property.
            if (this.EntityId != null)
                yield return this.EntityId;
		    if (TargetNodeId != null)
                yield return TargetNodeId;
		    if (SourceNodeId != null)
                yield return SourceNodeId;
		    if (CommonNodeId != null)
                yield return CommonNodeId;
		    if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        /// <summary>
        /// Validates properties related to validating wrong viewmodel relationship.
        /// </summary>
        private void ValidateParentDiagramViewDataType()
        {
            string errorMessage = null;
            // Records a null message under ParentDiagramViewDataType, marking that name valid.
            SetValidationError("ParentDiagramViewDataType", errorMessage);
        }

        /// <summary>
        /// StereoTypeName
        /// </summary>
		public string StereoTypeName
		{
			get
			{
                return this._stereoTypeName;
			}
			// The setter is internal and runs no Validate; only the equality check decides whether
			// StereoTypeName fires.
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
        }


		/// <summary>
		/// Validates StereoTypeName.
		/// </summary>
        private void ValidateStereoTypeName() 
		{
			string errorMessage = null;
			SetValidationError("StereoTypeName", errorMessage);
        }

        /// <summary>
        /// SemanticElement
        /// </summary>
		public override ViewModel SemanticElement
		{
			get
			{
                // Reading returns PackageMerge, and writing goes through the PackageMerge setter,
                // so parenting, validation and the PackageMerge event all apply.
                return this.PackageMerge;
			}
			set
			{
                // A value of another type throws InvalidCastException, while null passes the cast
                // and clears PackageMerge.
                this.PackageMerge = ((PackageMergeLinkSingleSemanticViewModel)value);
            }
        }


        /// <summary>
        /// TopmostSharedPart
        /// </summary>
		public override MultiEdgeSharedPartViewModel TopmostSharedPart
		{
			get
			{
                // Reading returns TopmostMergeSharedPart, and writing goes through its setter,
                // whose event the constructor relays under this property's name.
                return this.TopmostMergeSharedPart;
			}
			set
			{
                // A value of another type throws InvalidCastException, while null passes the cast
                // and clears the shared part.
                this.TopmostMergeSharedPart = ((PackageMergeLinkSharedPartViewModel)value);
            }
        }

        /// <summary>
        /// SemanticElement
        /// </summary>
       private void ValidateSemanticElement() 
		{
			// Checked under its own name even though the value lives in PackageMerge, so each pass
			// resets errors under both names.
			string errorMessage = null;
			SetValidationError("SemanticElement", errorMessage);
        }
        /// <summary>
        /// TopmostSharedPart
        /// </summary>
       private void ValidateTopmostSharedPart() 
		{
			string errorMessage = null;
			SetValidationError("TopmostSharedPart", errorMessage);
        }

        /// <summary>
        /// SourceNodeIntermediaryId
        /// </summary>
		public override string SourceNodeIntermediaryId
		{
			get
			{
                return this._sourceNodeIntermediaryId;
			}
			set
			{
				// String comparison is by value, so setting the same id text does nothing; null
				// and empty count as different.
				if (this._sourceNodeIntermediaryId != value)
				{
					String oldValue = this._sourceNodeIntermediaryId;
					this._sourceNodeIntermediaryId = value;
					this.Validate();
					FirePropertyChanged("SourceNodeIntermediaryId");
				}
			}
        }

        /// <summary>
        /// TargetNodeIntermediaryId
        /// </summary>
		public override string TargetNodeIntermediaryId
		{
			get
			{
                return this._targetNodeIntermediaryId;
			}
			set
			{
				if (this._targetNodeIntermediaryId != value)
				{
					String oldValue = this._targetNodeIntermediaryId;
					this._targetNodeIntermediaryId = value;
					this.Validate();
					FirePropertyChanged("TargetNodeIntermediaryId");
				}
			}
        }

		/// <summary>
		/// Validates SourceNodeIntermediaryId.
		/// </summary>
		private void ValidateSourceNodeIntermediaryId() 
		{
			string errorMessage = null;
			SetValidationError("SourceNodeIntermediaryId", errorMessage);
		}

		/// <summary>
		/// Validates TargetNodeIntermediaryId.
		/// </summary>
		private void ValidateTargetNodeIntermediaryId() 
		{
			string errorMessage = null;
			SetValidationError("TargetNodeIntermediaryId", errorMessage);
		}

        /// <summary>
        /// LinkEdgeLabelView
        /// </summary>
		public LinkEdgeLabelViewModel LinkEdgeLabelView
		{
			get
			{
                return this._linkEdgeLabelView;
			}
			// Private, so code outside this class reaches the label child only through
			// CopyFromViewData or AddChild.
			private set
			{
				if (this._linkEdgeLabelView != value)
				{
					LinkEdgeLabelViewModel oldValue = this._linkEdgeLabelView;
					this._linkEdgeLabelView = value;
					// Only a non-null label is parented; setting null drops the reference and
					// leaves the previous label untouched.
					if (this._linkEdgeLabelView != null)
						this._linkEdgeLabelView.SetParentViewModel(this);
					this.Validate();
					FirePropertyChanged("LinkEdgeLabelView");
				}
			}
        }

		/// <summary>
		/// Validates LinkEdgeLabelView.
		/// </summary>
		private void ValidateLinkEdgeLabelView() 
		{
			// Records a null message, marking LinkEdgeLabelView valid on every pass.
			string errorMessage = null;
			SetValidationError("LinkEdgeLabelView", errorMessage);
		}

        #endregion
	}
}
