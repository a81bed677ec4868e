/*
 * Holds the diagram layout of a package-import link's unique part: the waypoint string, the unique
 * label's visibility, position and anchor, and the node it attaches to. It owns the link's
 * PackageImportLinkUniqueSemanticViewModel as an extra child. CopyFromViewData loads the layout
 * through the setters and gets the child from ViewModelFactory. CopyToViewData writes the layout
 * back and converts the child into view data. The child is attached through either the
 * PackageImport setter or AddChild, and both paths make this model its parent. SemanticElement
 * exposes the same child to base-class code.
 */
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    //! Non-abstract specialization of the MultiEdgeUniquePartViewModel class
    [ViewModel(typeof(PackageImportLinkUniquePartViewData))]
    public class PackageImportLinkUniquePartViewModel 
            :
                MultiEdgeUniquePartViewModel
        
    {
        //! Default constructor of the class
        public PackageImportLinkUniquePartViewModel()
        {
        }
        
        private string _waypointsAsString;
        
        //! Gets and sets the WaypointsAsString according to the corresponding ViewData property
        public override string WaypointsAsString
        {
            get { return _waypointsAsString; }
            set 
            { 
                // Strings compare by value, so assigning an equal string does nothing. Any real
                // change revalidates all properties and then notifies.
                if (_waypointsAsString != value)
                {
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }
        
        private bool _isUniqueLabelVisible;
        
        //! Gets and sets the IsUniqueLabelVisible according to the corresponding ViewData property
        public override bool IsUniqueLabelVisible
        {
            get { return _isUniqueLabelVisible; }
            set 
            { 
                // Both setting paths follow the same order: store the value, run Validate over
                // every property, then raise the notification.
                if (_isUniqueLabelVisible != value)
                {
                    _isUniqueLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsUniqueLabelVisible");
                }
            }
        }
        
        private double _uniqueLabelX;
        
        //! Gets and sets the UniqueLabelX according to the corresponding ViewData property
        public override double UniqueLabelX
        {
            get { return _uniqueLabelX; }
            set 
            { 
                // The doubles are compared exactly. Moving the label from 10.0 to 10.0 is a no-op,
                // while 10.0 to 10.0000001 counts as a change and notifies.
                if (_uniqueLabelX != value)
                {
                    _uniqueLabelX = value;
                    Validate();
                    FirePropertyChanged("UniqueLabelX");
                }
            }
        }
        
        private double _uniqueLabelY;
        
        //! Gets and sets the UniqueLabelY according to the corresponding ViewData property
        public override double UniqueLabelY
        {
            get { return _uniqueLabelY; }
            set 
            { 
                if (_uniqueLabelY != value)
                {
                    _uniqueLabelY = value;
                    Validate();
                    FirePropertyChanged("UniqueLabelY");
                }
            }
        }
        
        private LabelAnchorKind _uniqueLabelAnchor;
        
        //! Gets and sets the UniqueLabelAnchor according to the corresponding ViewData property
        public override LabelAnchorKind UniqueLabelAnchor
        {
            get { return _uniqueLabelAnchor; }
            set 
            { 
                if (_uniqueLabelAnchor != value)
                {
                    _uniqueLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("UniqueLabelAnchor");
                }
            }
        }
        
        private EntityId _uniqueNodeId;
        
        //! Gets and sets the UniqueNodeId according to the corresponding ViewData property
        public override EntityId UniqueNodeId
        {
            get { return _uniqueNodeId; }
            set 
            {
                // Validate runs before the comparison, so it happens on every assignment,
                // including ones that end up raising no notification.
                var oldValue = _uniqueNodeId; 
                _uniqueNodeId = value;
                Validate();
                // A notification fires when a node id appears where there was none, or when the
                // old id is not EqualsIgnoreVersion to the new one. The field is overwritten in
                // every case.
                if (oldValue == null && _uniqueNodeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_uniqueNodeId))
                { 
                  FirePropertyChanged("UniqueNodeId"); 
                }
            }
        }
        /// <summary>
        /// Besides the layout values, this also runs the PackageImport, StereoTypeId and
        /// SemanticElement checks, so replacing the child rechecks the whole part.
        /// </summary>
        protected override void Validate()
        {
            ValidateWaypointsAsString();
            ValidateIsUniqueLabelVisible();
            ValidateUniqueLabelX();
            ValidateUniqueLabelY();
            ValidateUniqueLabelAnchor();
            ValidateUniqueNodeId();
            ValidatePackageImport();
            ValidateStereoTypeId();
            ValidateSemanticElement();
        }
        private void ValidateWaypointsAsString()
        {
            string validationMessage = null;
            SetValidationError("WaypointsAsString", validationMessage);
        }
        private void ValidateIsUniqueLabelVisible()
        {
            string validationMessage = null;
            SetValidationError("IsUniqueLabelVisible", validationMessage);
        }
        private void ValidateUniqueLabelX()
        {
            string validationMessage = null;
            SetValidationError("UniqueLabelX", validationMessage);
        }
        private void ValidateUniqueLabelY()
        {
            string validationMessage = null;
            SetValidationError("UniqueLabelY", validationMessage);
        }
        private void ValidateUniqueLabelAnchor()
        {
            string validationMessage = null;
            SetValidationError("UniqueLabelAnchor", validationMessage);
        }
        private void ValidateUniqueNodeId()
        {
            string validationMessage = null;
            SetValidationError("UniqueNodeId", validationMessage);
        }
        private void ValidatePackageImport()
        {
            string validationMessage = null;
            SetValidationError("PackageImport", validationMessage);
        }
        
        /// <summary>
        /// Takes the base class's child list and appends the semantic child, so any walk over the
        /// children reaches the package-import view model too.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_packageImport);

            return children;
        }
        
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // For the "PackageImport" key, the field is assigned directly and bypasses the
            // PackageImport setter. That means no Validate call and no change notification. Every
            // other key is handed to the base class.
            switch (propertyName)
            {
                case "PackageImport":
                    _packageImport = (PackageImportLinkUniqueSemanticViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs after either branch, so every child passed in gets this model as its parent,
            // including ones the base class stored.
            childViewModel.SetParentViewModel(this);
        }
        
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            PackageImportLinkUniquePartViewData structuredViewData = (PackageImportLinkUniquePartViewData)viewData;

            WaypointsAsString = structuredViewData.WaypointsAsString;
            IsUniqueLabelVisible = structuredViewData.IsUniqueLabelVisible;
            UniqueLabelX = structuredViewData.UniqueLabelX;
            UniqueLabelY = structuredViewData.UniqueLabelY;
            UniqueLabelAnchor = structuredViewData.UniqueLabelAnchor;
            UniqueNodeId = structuredViewData.UniqueNodeId;
            // The stereotype id is loaded here but not written back in CopyToViewData.
            StereoTypeId = structuredViewData.StereoTypeId;

            // A null PackageImport in the view data clears the child. Otherwise
            // ViewModelFactory.GetOrCreate receives this model and the child's view data. The
            // result goes through the setter, which sets the parent, revalidates and notifies if
            // the instance differs.
            PackageImport = (structuredViewData.PackageImport != null ? ViewModelFactory.GetOrCreate<PackageImportLinkUniqueSemanticViewModel>(this, structuredViewData.PackageImport) : null);
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            PackageImportLinkUniquePartViewData scriptingViewData = (PackageImportLinkUniquePartViewData)viewData;

            scriptingViewData.WaypointsAsString = WaypointsAsString;
            scriptingViewData.IsUniqueLabelVisible = IsUniqueLabelVisible;
            scriptingViewData.UniqueLabelX = UniqueLabelX;
            scriptingViewData.UniqueLabelY = UniqueLabelY;
            scriptingViewData.UniqueLabelAnchor = UniqueLabelAnchor;
            scriptingViewData.UniqueNodeId = UniqueNodeId;

            // The child is turned back into its own view data through GetViewData. With no child,
            // the view data gets null.
            scriptingViewData.PackageImport = (PackageImport != null ? PackageImport.GetViewData<PackageImportLinkUniqueSemanticViewData>() : null);
        }

        /// <summary>
        /// Yields this part's EntityId, then the node and stereotype ids, skipping nulls. The
        /// semantic child's package ids are not included here, because the child reports its own.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (UniqueNodeId != null)
            {
                yield return UniqueNodeId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
            
        }

        private PackageImportLinkUniqueSemanticViewModel _packageImport;

        public PackageImportLinkUniqueSemanticViewModel PackageImport
        {
            get { return _packageImport; }
            set 
            { 
                // Instances are compared by reference, so only a different object or null triggers
                // the parent link, validation and notification. Assigning null skips
                // SetParentViewModel.
                if (_packageImport != value)
                {
                    _packageImport = value;
                    if (_packageImport != null)
                    {
                        _packageImport.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("PackageImport");
                }
            }
        }

		/// <summary>
		/// Like the other checks, each of these three records a null message under its own key.
		/// </summary>
		private void ValidateParentDiagramViewDataType()
		{
			string validationMessage = null;
			SetValidationError("ParentDiagramViewDataType", validationMessage);
		}
		
		private void ValidateMultiEdgeViewDataType()
		{
			string validationMessage = null;
			SetValidationError("MultiEdgeViewDataType", validationMessage);
		}
		
		private void ValidateSharedPartViewDataType()
		{
			string validationMessage = null;
			SetValidationError("SharedPartViewDataType", validationMessage);
		}

		private EntityId _stereoTypeId;
		
		#region StereoTypeId

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
                // This internal setter uses the same EqualsIgnoreVersion change test as
                // UniqueNodeId, but it never calls Validate.
                var oldValue = _stereoTypeId; 
				_stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                { 
                    FirePropertyChanged("StereoTypeId"); 
                }
			}
		}

		private void ValidateStereoTypeId()
		{
            string validationMessage = null;
			SetValidationError("StereoTypeId", validationMessage);
		}

		#endregion

		#region SemanticElement

        /// <summary>
        /// This is an alias for PackageImport typed as the base ViewModel. The setter's cast throws
        /// InvalidCastException for any other view model type, while null passes through and clears
        /// the child.
        /// </summary>
        public override ViewModel SemanticElement
        {
            get { return PackageImport; }
            set { PackageImport = (PackageImportLinkUniqueSemanticViewModel)value; }
        }

        private void ValidateSemanticElement()
        {
            string validationMessage = null;
            SetValidationError("SemanticElement", validationMessage);
        }

		#endregion

    }

}
