/*
 * Represents one object node in an activity diagram as a graph node: z-order, position, size,
 * stereotype, intermediary ID and a semantic child whose EntityId becomes SemanticElementId.
 * CopyFromViewData loads an ActivityObjectNodeViewData through the setters and then applies a
 * default size, and CopyToViewData writes the geometry, the semantic child and the intermediary ID
 * back. Tracked setters change state only on a real change, run Validate, then notify. No
 * validator records an error, so the validation keys exist but stay empty.
 */
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    // ViewModel forActivityObjectNode
    [ViewModelAttribute(typeof(ActivityObjectNodeViewData))]
    public class ActivityObjectNodeViewModel : GraphNodeViewModel
    {

        #region Fields
        private long _zIndex;
        
        private double _width;

        private double _x;

        private double _y;

        private double _height;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        /// <summary>
        /// Intermediary identifier, loaded from and written back to the view data.
        /// </summary>
        private string _intermediaryId;

        /// <summary>
        /// Semantic child. Its EntityId is returned as SemanticElementId, and it is the only child
        /// this class adds.
        /// </summary>
        private ActivityObjectNodeSemanticViewModel _activityElement;
        #endregion Fields

        #region Constructors

        public ActivityObjectNodeViewModel()
        {
            // Width and Height are still 0 here, so a new node starts at 180 by 60 before any data
            // is loaded.
            SetDefaultSize();
            InitializeNodeElements();
        }
        #endregion Constructors

        #region Properties
        #region ActivityObjectNode Properties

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
                    // Each setter here follows the same order: skip if unchanged, store, Validate,
                    // then notify.
                    var oldValue = _zIndex;
                    _zIndex = value;
                    Validate();
                    // "set_ZIndex" with its first four characters removed gives "ZIndex", the name
                    // used in the change notification.
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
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
                // Exact floating-point comparison: any difference, however small, counts as a
                // change and notifies.
                if (_width != value)
                {
                    var oldValue = _width;
                    _width = value;
                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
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
                    var oldValue = _x;
                    _x = value;
                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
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
                    var oldValue = _y;
                    _y = value;
                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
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
                    var oldValue = _height;
                    _height = value;
                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }
        
        public override EntityId SemanticElementId
        {
            get
            {
                // Null when no semantic child is attached. Otherwise the child's EntityId.
                return _activityElement != null ? _activityElement.EntityId : null;
            }
        } 

        #endregion ActivityObjectNode Properties

        #endregion Properties

        #region Methods

        #region ViewModel Behavior

        public override string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Protected setter with change check and notification but no Validate pass.
            protected set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // Always stores the value, but notifies only when the ID changes: null to an ID fires,
            // null to null does not, and IDs for which EqualsIgnoreVersion returns true do not.
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        /// <summary>
        /// Runs all nine per-property validators. Each passes a null error, so none adds a
        /// validation message.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIntermediaryId();
            ValidateActivityElement();
        }

        private void ValidateZIndex()
        {
            var validationError = (string)null;
            SetValidationError("ZIndex", validationError);
        }

        private void ValidateWidth()
        {
            var validationError = (string)null;
            SetValidationError("Width", validationError);
        }

        private void ValidateX()
        {
            var validationError = (string)null;
            SetValidationError("X", validationError);
        }

        private void ValidateY()
        {
            var validationError = (string)null;
            SetValidationError("Y", validationError);
        }

        private void ValidateHeight()
        {
            var validationError = (string)null;
            SetValidationError("Height", validationError);
        }

        private void ValidateStereoTypeName()
        {
            var validationError = (string)null;
            SetValidationError("StereoTypeName", validationError);
        }

        private void ValidateStereoTypeId()
        {
            var validationError = (string)null;
            SetValidationError("StereoTypeId", validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var lViewData = (ActivityObjectNodeViewData)viewData;
            // The stereotype is set first. Each geometry setter that changes a value then runs
            // Validate and notifies.
            StereoTypeId = lViewData.StereoTypeId;
            StereoTypeName = lViewData.StereoTypeName;
            ZIndex = lViewData.ZIndex;
            Height = lViewData.Height;
            Width = lViewData.Width;
            X = lViewData.X;
            Y = lViewData.Y;
            IntermediaryId = lViewData.IntermediaryId;

            // Reuses or creates the semantic child with this node as parent. Null in the data
            // clears it.
            ActivityElement = (lViewData.ActivityElement != null) ? ViewModelFactory.GetOrCreate<ActivityObjectNodeSemanticViewModel>(this, lViewData.ActivityElement) : null;
            // Applied after loading, so stored sizes of zero or less are replaced. For example,
            // data with Width 0 and Height 45 becomes 180 by 45.
            SetDefaultSize();
        }

        private void SetDefaultSize()
        {
            // The check uses <= 0, so negative sizes are replaced as well, for example -5 becomes
            // 180. Each dimension is handled separately.
            if (Width <= 0)
            {
                Width = 180;
            }
            if (Height <= 0)
            {
                Height = 60;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes the position, size, z-order, semantic child and intermediary ID into the
            // given view data. The cast throws if another ViewData type is passed.
            var lViewData = (ActivityObjectNodeViewData)viewData;
            lViewData.ZIndex = ZIndex;
            lViewData.Height = Height;
            lViewData.Width = Width;
            lViewData.X = X;
            lViewData.Y = Y;
            lViewData.ActivityElement = (ActivityElement != null) ? ActivityElement.GetViewData<ActivityObjectNodeSemanticViewData>() : null;
            lViewData.IntermediaryId = IntermediaryId;
        }

        /// <summary>
        /// Lazily yields the node's own ID and its stereotype ID, skipping either one that is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        #endregion ViewModel Behavior
        #region Attributes

        public override string IntermediaryId
        {
            get
            {
                return _intermediaryId;
            }
            set
            {
                // Change-guarded like the geometry setters: store, Validate, notify.
                if (_intermediaryId != value)
                {
                    var oldValue = _intermediaryId;
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        private void ValidateIntermediaryId()
        {
            var validationError = (string)null;
            SetValidationError("IntermediaryId", validationError);
        }

        #endregion Attributes
        #region Roles

        // Reference to standardized IEObjectModel
        public ActivityObjectNodeSemanticViewModel ActivityElement
        {
            get { return _activityElement; }
            set
            {
                // Compares by reference. A new instance is parented to this node before Validate
                // and the notification run.
                if (!ReferenceEquals(_activityElement, value))
                {
                    _activityElement = value;
                    if (_activityElement != null)
                    {
                        _activityElement.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
                }
            }
        }

        private void ValidateActivityElement()
        {
            var validationError = (string)null;
            SetValidationError("ActivityElement", validationError);
        }
        #endregion Roles

        #region Children Management

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();

            // Appends the semantic child to the base class's children.
            children.Add(_activityElement);

            return children;
        }

        /// <summary>
        /// Assigns the field directly, bypassing the ActivityElement setter, so no Validate pass or
        /// notification runs. The child is parented in every branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ActivityElement":
                    _activityElement = (ActivityObjectNodeSemanticViewModel)childViewModel;
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        #endregion Children Management

        /// <summary>
        /// Returns true for any diagram and entity type, including null arguments.
        /// </summary>
        public static bool CanBeAddedToDiagram(ActivityDiagramWindowModel diagramModel, string entityTypeId)
        {
            return true;
        }

        private void InitializeNodeElements()
        {
            
        }

        #endregion Methods
    }
}
