/*
 * Represents one unique part of a multi-edge package merge link in a diagram: its waypoint string,
 * the position, anchor and visibility of its label, the id of the owning node, a stereotype id and
 * a child semantic view model. Setters store the value, revalidate and raise a change notice, with
 * EntityId values compared ignoring version. CopyFromViewData loads every field from
 * PackageMergeLinkUniquePartViewData, obtaining the semantic child through ViewModelFactory, and
 * CopyToViewData writes every field back, turning the child into its own view data. The child is
 * reachable both as PackageMerge and as the base class's SemanticElement, is parented to this part
 * and is listed by GetChildren.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagram;
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// A unique part with a control point, an id property and a label.
    /// </summary>
    [ViewModel(typeof(PackageViewDatas.PackageMergeLinkUniquePartViewData))]
    public class PackageMergeLinkUniquePartViewModel : MultiEdgeUniquePartViewModel
    { 

        #region Properties

        /// <summary>
        /// Stored exactly as given; nothing in this class parses or checks the bracketed waypoint
        /// format.
        /// </summary>
        private string _waypointsAsString;
        /// <summary>
        /// List of all waypoints as a string, separated by a ';'.
        /// Each waypoint is enclosed in a [] string. The format is [x.x, y.y]. 
        /// </summary>
        public override string WaypointsAsString
        {
            get
            {
                return _waypointsAsString;
            }
            set
            {
                if (_waypointsAsString != value)
                {
                    string oldValue = _waypointsAsString;
                    _waypointsAsString = value;
                    Validate();
                    FirePropertyChanged("WaypointsAsString");
                }
            }
        }



        #endregion

        #region Properties

        /// <summary>
        /// Overrides of the base label members, backed by plain fields here and filled from view
        /// data by CopyFromViewData.
        /// </summary>
        private bool _isUniqueLabelVisible;
        public override bool IsUniqueLabelVisible
        {
            get
            {
                return _isUniqueLabelVisible;
            }
            set
            {
                if (_isUniqueLabelVisible != value)
                {
                    bool oldValue = _isUniqueLabelVisible;
                    _isUniqueLabelVisible = value;
                    Validate();
                    FirePropertyChanged("IsUniqueLabelVisible");
                }
            }
        }



        #endregion

        #region Properties

        private double _uniqueLabelX;
        public override double UniqueLabelX
        {
            get
            {
                return _uniqueLabelX;
            }
            set
            {
                // Compared with !=, so a NaN coordinate never equals itself: assigning NaN again
                // always revalidates and raises the notice.
                if (_uniqueLabelX != value)
                {
                    double oldValue = _uniqueLabelX;
                    _uniqueLabelX = value;
                    Validate();
                    FirePropertyChanged("UniqueLabelX");
                }
            }
        }



        #endregion



        #region Properties

        private double _uniqueLabelY;
        public override double UniqueLabelY
        {
            get
            {
                return _uniqueLabelY;
            }
            set
            {
                if (_uniqueLabelY != value)
                {
                    double oldValue = _uniqueLabelY;
                    _uniqueLabelY = value;
                    Validate();
                    FirePropertyChanged("UniqueLabelY");
                }
            }
        }



        #endregion

        #region Properties

        /// <summary>
        /// A LabelAnchorKind enum value, compared by value, so reassigning the same anchor does
        /// nothing.
        /// </summary>
        private LabelAnchorKind _uniqueLabelAnchor;
        public override LabelAnchorKind UniqueLabelAnchor
        {
            get
            {
                return _uniqueLabelAnchor;
            }
            set
            {
                if (_uniqueLabelAnchor != value)
                {
                    LabelAnchorKind oldValue = _uniqueLabelAnchor;
                    _uniqueLabelAnchor = value;
                    Validate();
                    FirePropertyChanged("UniqueLabelAnchor");
                }
            }
        }



        #endregion

        #region Properties

        private EntityId _uniqueNodeId;
        /// <summary>
        /// Id of the unique model element, i.e. the model element that owns this part.
        /// </summary>
        public override EntityId UniqueNodeId
        {
            get
            {
                return _uniqueNodeId;
            }
            set
            {
                // Always stores and revalidates; the notice fires for null to non-null or for an
                // id that differs ignoring version, so only a newer version of the same node id
                // passes silently.
                EntityId oldValue = _uniqueNodeId;
                _uniqueNodeId = value;
                Validate();
                if ((oldValue == null && _uniqueNodeId != null) ||
                        (oldValue != null && !oldValue.EqualsIgnoreVersion(_uniqueNodeId)))
                {
                  FirePropertyChanged("UniqueNodeId");                }
            }
        }



        #endregion

        #region Properties

        private EntityId _stereoTypeId;
        /// <summary>
        /// Id of the STEREOTYPE to the UML model element.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
           // Internal and without Validate, unlike UniqueNodeId; within this class only
           // CopyFromViewData assigns it.
           internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) ||
                        (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                  FirePropertyChanged("StereoTypeId");                }
            }
        }



        #endregion

        #region Properties

        private PackageMergeLinkUniqueSemanticViewModel _packageMerge;
        public PackageMergeLinkUniqueSemanticViewModel PackageMerge
        {
            get
            {
                return _packageMerge;
            }
            set
            {
                // Reassigning the same instance does nothing; a different instance replaces the
                // field, and the previous child is not detached from this part here.
                if (_packageMerge != value)
                {
                    PackageMergeLinkUniqueSemanticViewModel oldValue = _packageMerge;
                    _packageMerge = value;
                    // Only a non-null child gets this part as its parent, so setting null simply
                    // clears the reference.
                    if (_packageMerge != null)
                    {
                        _packageMerge.SetParentViewModel(this);
                    }
                    Validate();
                  FirePropertyChanged("PackageMerge");                }
            }
        }



        #endregion

        /// <summary>
        /// Revalidate all properties and sub properties.
        /// </summary>
        protected override void Validate()
        {
            // Calls the validators in a fixed order, ending with SemanticElement; each records a
            // null error text under its property name.
            ValidateWaypointsAsString();
              ValidateIsUniqueLabelVisible();
              ValidateUniqueLabelX();
              ValidateUniqueLabelY();
              ValidateUniqueLabelAnchor();
            ValidateUniqueNodeId();
            ValidateStereoTypeId();
            ValidatePackageMerge();
            ValidateSemanticElement();
        }

        private void ValidateWaypointsAsString()
        {
            string text = null;
            SetValidationError("WaypointsAsString", text);
          }
        private void ValidateIsUniqueLabelVisible()
        {
            string text = null;
            SetValidationError("IsUniqueLabelVisible", text);
          }
        private void ValidateUniqueLabelX()
        {
            string text = null;
            SetValidationError("UniqueLabelX", text);
          }
        private void ValidateUniqueLabelY()
        {
            string text = null;
            SetValidationError("UniqueLabelY", text);
          }
        private void ValidateUniqueLabelAnchor()
        {
            string text = null;
            SetValidationError("UniqueLabelAnchor", text);
          }
          private void ValidateUniquePackageNodeId()
        {
            string text = null;
            SetValidationError("UniquePackageNodeId", text);
        }

        private void ValidateStereoTypeId()
        {
            string text = null;
            SetValidationError("StereoTypeId", text);
          }
        private void ValidatePackageMerge()
        {
            string text = null;
            SetValidationError("PackageMerge", text);
        }

         /// <summary>
         /// The semantic child is appended after the base children even when PackageMerge is null,
         /// in which case the list holds a null entry.
         /// </summary>
         protected override List<ViewModel> GetChildren()
        {
            System.Collections.Generic.List<ViewModel> children = base.GetChildren();
            children.Add(_packageMerge);
            return children;
        }

        /// <summary>
        /// The "PackageMerge" case writes the field directly instead of going through the setter,
        /// so neither Validate nor the change notice runs. The parent is set after the switch, so
        /// children handled by the base class are parented to this part as well.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "PackageMerge":
                    _packageMerge = (PackageMergeLinkUniqueSemanticViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
           }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PackageViewDatas.PackageMergeLinkUniquePartViewData packageMergeLinkUniquePartViewData = (PackageViewDatas.PackageMergeLinkUniquePartViewData)viewData;
            // Each setter below revalidates as it runs, and PackageMerge is assigned last, so the
            // child is attached after all scalar fields are in place.
            WaypointsAsString = packageMergeLinkUniquePartViewData.WaypointsAsString;
            IsUniqueLabelVisible = packageMergeLinkUniquePartViewData.IsUniqueLabelVisible;
            UniqueLabelX = packageMergeLinkUniquePartViewData.UniqueLabelX;
            UniqueLabelY = packageMergeLinkUniquePartViewData.UniqueLabelY;
            UniqueLabelAnchor = packageMergeLinkUniquePartViewData.UniqueLabelAnchor;
            UniqueNodeId = packageMergeLinkUniquePartViewData.UniqueNodeId;
            StereoTypeId = packageMergeLinkUniquePartViewData.StereoTypeId;
            // A null semantic view data clears the child; otherwise ViewModelFactory.GetOrCreate
            // supplies the view model with this part as owner, and the setter then sets its
            // parent.
            PackageMerge = packageMergeLinkUniquePartViewData.PackageMerge != null ? ViewModelFactory.GetOrCreate<PackageMergeLinkUniqueSemanticViewModel>(this, packageMergeLinkUniquePartViewData.PackageMerge) : null;
        }

        /// <summary>
        /// Copies data from the view model to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Unlike the single semantic view model, every field here, including StereoTypeId, is
            // written back to the view data.
            PackageViewDatas.PackageMergeLinkUniquePartViewData packageMergeLinkUniquePartViewData =(PackageViewDatas.PackageMergeLinkUniquePartViewData)viewData;
            packageMergeLinkUniquePartViewData.WaypointsAsString= WaypointsAsString;
            packageMergeLinkUniquePartViewData.IsUniqueLabelVisible= IsUniqueLabelVisible;
            packageMergeLinkUniquePartViewData.UniqueLabelX= UniqueLabelX;
            packageMergeLinkUniquePartViewData.UniqueLabelY= UniqueLabelY;
            packageMergeLinkUniquePartViewData.UniqueLabelAnchor= UniqueLabelAnchor;
            packageMergeLinkUniquePartViewData.UniqueNodeId= UniqueNodeId;
            packageMergeLinkUniquePartViewData.StereoTypeId= StereoTypeId;
            // A missing child is written as null rather than as an empty view data.
            packageMergeLinkUniquePartViewData.PackageMerge = PackageMerge != null ? PackageMerge.GetViewData<PackageViewDatas.PackageMergeLinkUniqueSemanticViewData>() : null;
        }

       /// <summary>
       /// An iterator yielding, when enumerated, EntityId, UniqueNodeId and StereoTypeId in that
       /// order, skipping each one that is null.
       /// </summary>
       protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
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

        private void ValidateUniqueNodeId()
        {
            string text = null;
            SetValidationError("UniqueNodeId", text);
        }

        /// <summary>
        /// Maps the base class's generic semantic element onto PackageMerge; the setter's cast
        /// throws InvalidCastException for any other view model type, while null passes the cast
        /// and clears the child.
        /// </summary>
        public override ViewModel SemanticElement
        {
          get
            {
                return PackageMerge;
          }
            set
            {
                PackageMerge = (PackageMergeLinkUniqueSemanticViewModel)value;
             }
        }

        /// <summary>
        /// Called last from Validate; records a null error text under "SemanticElement", separately
        /// from the one kept for "PackageMerge".
        /// </summary>
        private void ValidateSemanticElement()
        {
            string text = null;
            SetValidationError("SemanticElement", text);
        }
    }
}
