/*
 * A diagram node view model that holds a node's layout (position, size, z-order, expanded state,
 * compartment heights), its stereotype details and a single test case child view model.
 * CopyFromViewData loads these from a TestCaseNodeViewData through the property setters, so each
 * changed value reruns Validate and raises PropertyChanged. CopyToViewData writes a subset back
 * and then re-applies default sizes. The child is attached through the TestCase setter, AddChild
 * or InitSemanticElementAndAttachTmpNodeToPropertyChanged, which also mirrors dialog edits onto
 * it. The node's semantic element id and deviance context ids come from that child.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    /// <summary>
    /// The ViewModel attribute pairs this class with TestCaseNodeViewData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(TestCaseNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
    public class TestCaseNodeViewModel : GraphNodeViewModel
    {
        #region Constructor

        /// <summary>
        /// Sizes the node before any view data is loaded. The backing fields start at zero, so
        /// SetDefaultSize sets width to 300 and height to 140 through their setters, which run
        /// Validate and PropertyChanged.
        /// </summary>
        public TestCaseNodeViewModel()
        {
            SetDefaultSize();
            InitializeNodeElements();
        }

        #endregion

        #region Overrides of GraphNodeViewModel

        /// <summary>
        /// Each layout property follows the same pattern: it assigns only when the value differs,
        /// then reruns the full Validate, then raises PropertyChanged. Assigning an equal value
        /// does nothing.
        /// </summary>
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

        public override bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    Validate();
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        /// <summary>
        /// String inequality compares values, so assigning an equal string held in a different
        /// instance raises nothing.
        /// </summary>
        public override string RelativeCompartmentHeightsAsString
        {
            get { return _relativeCompartmentHeightsAsString; }
            set
            {
                if (_relativeCompartmentHeightsAsString != value)
                {
                    _relativeCompartmentHeightsAsString = value;
                    Validate();
                    FirePropertyChanged(nameof(RelativeCompartmentHeightsAsString));
                }
            }
        }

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

        public override double X
        {
            get { return _x; }
            set
            {
                if (_x != value)
                {
                    _x = value;
                    Validate();
                    FirePropertyChanged(nameof(X));
                }
            }
        }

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

        /// <summary>
        /// Unlike the layout properties, this setter skips Validate and only raises
        /// PropertyChanged; CopyFromViewData fills it.
        /// </summary>
        public override string StereoTypeName
        {
            get { return _stereoTypeName; }
            protected set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// The new id is always stored, but PropertyChanged fires only when the id goes from null
        /// to non-null or differs from the old one ignoring version. For example, the same id at a
        /// newer version replaces the field silently, and null replaced by null stays silent too.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public override string IntermediaryId
        {
            get { return _intermediaryId; }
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

        /// <summary>
        /// Compared by reference, so a different instance with equal content still counts as a
        /// change. A non-null new child gets this node as its parent before validation and
        /// notification.
        /// </summary>
        public TestCaseNodeTestCaseViewModel TestCase
        {
            get { return _testCase; }
            set
            {
                if (!ReferenceEquals(_testCase, value))
                {
                    _testCase = value;
                    if (_testCase != null)
                    {
                        _testCase.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(TestCase));
                }
            }
        }

        #endregion

        #region Overrides of GraphNodeViewModel

        /// <summary>
        /// Null when there is no test case child, because the node takes its semantic id only from
        /// that child.
        /// </summary>
        public override EntityId SemanticElementId
        {
            get { return TestCase?.EntityId; }
        }

        #endregion

        /// <summary>
        /// Reruns every per-property check after any single change. Each check passes a null error
        /// to SetValidationError, so none of them reports a problem.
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
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIntermediaryId();
            ValidateTestCase();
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

        private void ValidateTestCase()
        {
            string validationError = null;
            SetValidationError(nameof(TestCase), validationError);
        }

        /// <summary>
        /// Appends the test case child to the base list so that traversals of children include it.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_testCase);
            return children;
        }

        /// <summary>
        /// Writes the field directly instead of going through the TestCase setter, so no Validate
        /// or PropertyChanged runs. The parent link is set afterwards for every child, including
        /// those that the base class handles. The cast throws InvalidCastException if another type
        /// arrives under the TestCase name.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(TestCase):
                    _testCase = (TestCaseNodeTestCaseViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Assigns through the setters in this order, so each changed value triggers its own
        /// Validate and notification. The child comes from ViewModelFactory.GetOrCreate with this
        /// node as owner, or is cleared when the view data has none.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            TestCaseNodeViewData testCaseNodeViewData = (TestCaseNodeViewData)viewData;
            
            ZIndex = testCaseNodeViewData.ZIndex;
            IsExpanded = testCaseNodeViewData.IsExpanded;
            RelativeCompartmentHeightsAsString = testCaseNodeViewData.RelativeCompartmentHeightsAsString;
            Width = testCaseNodeViewData.Width;
            X = testCaseNodeViewData.X;
            Y = testCaseNodeViewData.Y;
            Height = testCaseNodeViewData.Height;
            StereoTypeName = testCaseNodeViewData.StereoTypeName;
            StereoTypeId = testCaseNodeViewData.StereoTypeId;
            IntermediaryId = testCaseNodeViewData.IntermediaryId;
            StereoTypeCustomColor = testCaseNodeViewData.StereoTypeCustomColor;
            TestCase = testCaseNodeViewData.TestCase == null ? null : ViewModelFactory.GetOrCreate<TestCaseNodeTestCaseViewModel>(this, testCaseNodeViewData.TestCase);
        }

        /// <summary>
        /// Writes back the layout, the intermediary id and the child's own view data. The
        /// stereotype name, id and custom color are not copied out.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            TestCaseNodeViewData testCaseNodeViewData = (TestCaseNodeViewData)viewData;
            
            testCaseNodeViewData.ZIndex = ZIndex;
            testCaseNodeViewData.IsExpanded = IsExpanded;
            testCaseNodeViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            testCaseNodeViewData.Width = Width;
            testCaseNodeViewData.X = X;
            testCaseNodeViewData.Y = Y;
            testCaseNodeViewData.Height = Height;
            testCaseNodeViewData.TestCase = TestCase?.GetViewData<TestCaseNodeTestCaseViewData>();
            testCaseNodeViewData.IntermediaryId = IntermediaryId;
            
            // Runs after the values are written, so any default applied here reaches the view data
            // only on a later CopyToViewData.
            SetDefaultSize();
        }

        /// <summary>
        /// Each size is replaced only when it is zero or negative. For example, a Height of 0 or -5
        /// becomes 140, while any positive Height, however small, is kept.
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
                Height = 140;
            }
        }

        /// <summary>
        /// Yields zero to two ids, the node's own entity id and its stereotype id, skipping
        /// whichever is null.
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

        private void InitializeNodeElements()
        {
        }

        /// <summary>
        /// Uses the test case child's id rather than the node's own EntityId.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields nothing when no TestCase is set.
            if (TestCase != null)
                yield return TestCase.EntityId;
        }

        /// <summary>
        /// Null means no custom color. The lifted != treats null followed by null as unchanged and
        /// null followed by a value as a change.
        /// </summary>
        public long? StereoTypeCustomColor
        {
            get { return _stereoTypeCustomColor; }
            set
            {
                if (_stereoTypeCustomColor != value)
                {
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

        /// <summary>
        /// Replaces any current child with a new one through the setter, lets it initialize against
        /// the owner id with this node as parent, and then links it to the dialog.
        /// </summary>
        public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, TestCaseNodeDialogModel dialogModel)
        {
            TestCase = new TestCaseNodeTestCaseViewModel();
            TestCase.InitNew(semanticElementOwnerId, this);

            AttachTmpNodeToPropertyChanged(dialogModel);
        }

        /// <summary>
        /// Mirrors dialog edits onto the current child: a Name change copies the name, and an
        /// Element StereoTypeId change copies the stereotype id. The handlers read TestCase only
        /// when an event fires, so they follow a later replacement of the child. Each call adds
        /// another pair of handlers, and a null SemanticElement or Element throws
        /// NullReferenceException here.
        /// </summary>
        public void AttachTmpNodeToPropertyChanged(TestCaseNodeDialogModel dialogModel)
        {
            dialogModel.SemanticElement.PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs args)
            {
                // nameof yields only the last member name, so this matches any PropertyChanged
                // whose name is "Name".
                if (args.PropertyName == nameof(dialogModel.SemanticElement.Name))
                {
                    TestCase.Name = dialogModel.SemanticElement.Name;
                }
            };

            dialogModel.SemanticElement.Element.PropertyChanged += delegate(object sender, System.ComponentModel.PropertyChangedEventArgs args)
            {
                if (args.PropertyName == nameof(dialogModel.SemanticElement.Element.StereoTypeId))
                {
                    TestCase.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                }
            };
        }
        
        
        
        
        /// <summary>
        /// Backing fields. _testCase is written both by the TestCase setter and by AddChild, which
        /// bypasses notification.
        /// </summary>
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
        private TestCaseNodeTestCaseViewModel _testCase;
        private long? _stereoTypeCustomColor;
    }
}
