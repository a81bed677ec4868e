/*
 * Drawable activity action node in a diagram: it stores position, size, z-order, stereotype data
 * and an IntermediaryId, and links to one ActivityActionNodeSemanticViewModel child that supplies
 * its semantic element id. CopyFromViewData loads all of these and then applies the default size,
 * and CopyToViewData writes the geometry, the element and IntermediaryId back. Geometry, element
 * and IntermediaryId setters rerun the whole Validate chain before notifying, while the stereotype
 * setters only notify. The constructor applies the same default size, so a new node starts at 180
 * by 60.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(ActivityActionNodeViewData))]
    #region ViewModelCommands
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    #endregion
    public class ActivityActionNodeViewModel : GraphNodeViewModel
    {
        /// <summary>
        /// Deviance commands on this node work on the linked activity element; with no element
        /// nothing is yielded.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (ActivityElement != null)
                yield return ActivityElement.EntityId;
        }
        public ActivityActionNodeViewModel()
        {
            // The backing fields start at 0, so SetDefaultSize sets Width to 180 and Height to 60;
            // InitializeNodeElements has an empty body.
            SetDefaultSize();
            InitializeNodeElements();
        }

        #region X

        private double _x;

        public override double X
        {
            get { return _x; }
            set
            {
                // Equal values are skipped; otherwise the value is stored, all nine validators
                // run, then the notification fires. Y, Width, Height, ZIndex and IntermediaryId
                // follow the same steps. Since NaN != NaN is true, assigning NaN always counts as
                // a change.
                if (_x != value)
                {
                    _x = value;
                    Validate();
                    FirePropertyChanged(nameof(X));
                }
            }
        }

        #endregion

        #region Y

        private double _y;

        public override double Y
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

        #endregion

        #region Width

        private double _width;

        public override double Width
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

        #endregion

        #region Height

        private double _height;

        public override double Height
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

        #endregion

        #region SemanticElementId (read-only, fixed)

        public override EntityId SemanticElementId
        {
            // Has no backing field: it reads the element's EntityId on each access and is null
            // when no element is linked. Setting ActivityElement raises no notification for this
            // property.
            get { return _activityElement?.EntityId; }
        }

        #endregion

        #region StereoTypeName

        private string _stereoTypeName;

        public override string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Notifies only; no validation runs for the stereotype name.
            protected set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        #endregion

        #region StereoTypeId

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The new value is always stored, but the notification depends on the
                // version-insensitive comparison: null to an id notifies, an id replaced by one
                // that EqualsIgnoreVersion reports equal (for example the same id with another
                // version) is stored silently, and null to null stays silent.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // compare EntityIds without version number
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        #endregion

        #region Implement CornerMargin

        public override double CornerMargin
        {
            get
            {
                // A fixed 16 for every node, with no setter or view-data field behind it.
                return 16d;
            }
        }

        #endregion Implement CornerMargin

        #region ZIndex

        private long _zIndex;

        public override long ZIndex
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

        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Each assignment goes through its setter, so Validate can run several times during
            // one load. The element is created with this node as owner, or cleared when the view
            // data has none.
            var activityActionNodeViewData = (ActivityActionNodeViewData)viewData;
            StereoTypeId = activityActionNodeViewData.StereoTypeId;
            StereoTypeName = activityActionNodeViewData.StereoTypeName;
            ZIndex = activityActionNodeViewData.ZIndex;
            Height = activityActionNodeViewData.Height;
            Width = activityActionNodeViewData.Width;
            X = activityActionNodeViewData.X;
            Y = activityActionNodeViewData.Y;
            IntermediaryId = activityActionNodeViewData.IntermediaryId;
            ActivityElement = activityActionNodeViewData.ActivityElement != null ? ViewModelFactory.GetOrCreate<ActivityActionNodeSemanticViewModel>(this, activityActionNodeViewData.ActivityElement) : null;
            // SetDefaultSize must stay last: it replaces zero or negative sizes that came from the
            // view data; for example Width 0 and Height 75 become Width 180 and Height 75.
            SetDefaultSize();
        }

        private void SetDefaultSize()
        {
            // Only set the defaults if those two members are not already set
            if (Width <= 0)
            {
                Width = 180d;
            }

            if (Height <= 0)
            {
                Height = 60d;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // Writes geometry, the element's view data (or null) and IntermediaryId; the
            // stereotype id and name are not written here.
            var activityActionNodeViewData = (ActivityActionNodeViewData)viewData;
            activityActionNodeViewData.ZIndex = ZIndex;
            activityActionNodeViewData.Height = Height;
            activityActionNodeViewData.Width = Width;
            activityActionNodeViewData.X = X;
            activityActionNodeViewData.Y = Y;
            activityActionNodeViewData.ActivityElement = ActivityElement != null ? ActivityElement.GetViewData<ActivityActionNodeSemanticViewData>() : null;
            activityActionNodeViewData.IntermediaryId = IntermediaryId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazily yields the node's own id and then the stereotype id, each only when non-null,
            // so a node with neither yields nothing.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        protected override void Validate()
        {
            // Runs each property validator in a fixed order. Each one passes a null error, so the
            // order only sets the sequence of SetValidationError calls.
            ValidateX();
            ValidateY();
            ValidateWidth();
            ValidateHeight();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateZIndex();
            ValidateActivityElement();
            ValidateIntermediaryId();
        }

        #region Validation methods

        private void ValidateZIndex()
        {
            string validationError = null;            
            SetValidationError(nameof(ZIndex), validationError);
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

        #region Scope validation

        public static bool CanBeAddedToDiagram(ActivityDiagramWindowModel diagramModel, string entityTypeId)
        {
            // Returns true for any diagram and type id, including null, so scope checks never
            // reject this node.
            return true;
        }

        #endregion Scope validation

        #endregion

        #region ActivityElement

        private ActivityActionNodeSemanticViewModel _activityElement;

        public ActivityActionNodeSemanticViewModel ActivityElement
        {
            get { return _activityElement; }
            // Like the geometry setters, but it also makes this node the element's parent before
            // validating; the previous element is left unchanged.
            set
            {
                if (_activityElement != value)
                {
                    _activityElement = value;

                    if (_activityElement != null)
                    {
                        _activityElement.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(ActivityElement));
                }
            }
        }

        private void ValidateActivityElement()
        {
            string validationError = null;
            SetValidationError(nameof(ActivityElement), validationError);
        }
        protected override List<ViewModel> GetChildren()
        {
            // Appends the element field to the inherited list even when it is null.
            List<ViewModel> childrenList = base.GetChildren();
            childrenList.Add(_activityElement);

            return childrenList;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Stores the element by exact property name directly in the field, skipping the
            // setter, so neither Validate nor a notification runs. Any other name goes to the
            // base, and every child gets this node as parent.
            if (propertyName == "ActivityElement")
            {
                _activityElement = (ActivityActionNodeSemanticViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);

        }

        #endregion ActivityElement

        #region IntermediaryId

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
                    _intermediaryId = value;
                    Validate();
                    FirePropertyChanged(nameof(IntermediaryId));
                }
            }
        }
        private void ValidateIntermediaryId()
        {
            string validationError = null;
            SetValidationError(nameof(IntermediaryId), validationError);
        }

        #endregion

        private void InitializeNodeElements()
        {
        }
    }
}
