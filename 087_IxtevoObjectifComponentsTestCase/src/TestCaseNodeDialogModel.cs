/*
 * Holds the editable state of a test-case node shown as a diagram dialog: its stacking order,
 * position and size, plus a nested TestCaseDialogModel that carries the semantic content.
 * CopyFromViewData fills the properties from a TestCaseNodeDialogData through their setters, and
 * CopyToViewData writes the geometry and the nested model's view data back. Each geometry or
 * semantic setter returns early on an unchanged value; otherwise it stores the value, reruns
 * Validate over all properties and then raises PropertyChanged. The nested model gets this dialog
 * as its parent both when assigned through the property and when added by name in AddChild, and
 * custom size queries are forwarded to it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Ixtevo.RiaFramework.RiaViewModel;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;


using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    [ViewModel(typeof(TestCaseNodeDialogData))]
    public class TestCaseNodeDialogModel : ValidatingViewModel, IDialogModel, IResizableDialogModel, INodeDialogViewModel
    {
        public Action<ViewModel> ProcessResultAction { get; set; }

        /// <summary>
        /// Starts as true, so a new dialog is read-only until IsReadOnly is set to false.
        /// </summary>
        bool _isReadOnly = true;

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Notifies only on an actual change; unlike the geometry setters, this setter does
                // not rerun Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        public TestCaseNodeDialogModel() { }

        /// <summary>
        /// ZIndex
        /// </summary>
        long _zIndex;

        /// <summary>
        /// ZIndex
        /// </summary>
        public long ZIndex
        {
            get
            {
                return _zIndex;
            }
            set
            {
                // The early return on an equal value means re-assigning the same ZIndex, as
                // CopyFromViewData may do, neither revalidates nor raises a change notification.
                if (_zIndex == value) return;
                _zIndex = value;
                // Validation runs before the notification, so PropertyChanged handlers already see
                // the refreshed validation state of every property.
                Validate();
                FirePropertyChanged("ZIndex");
            }
        }

        /// <summary>
        /// Width
        /// </summary>
        double _width;

        /// <summary>
        /// Width
        /// </summary>
        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                // This is an exact double comparison: any difference, however small, counts as a
                // change and triggers validation and notification.
                if (_width == value) return;
                _width = value;
                Validate();
                FirePropertyChanged("Width");
            }
        }

        /// <summary>
        /// X
        /// </summary>
        double _x;

        /// <summary>
        /// X
        /// </summary>
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                if (_x == value) return;
                _x = value;
                Validate();
                FirePropertyChanged("X");
            }
        }

        /// <summary>
        /// Y
        /// </summary>
        double _y;

        /// <summary>
        /// Y
        /// </summary>
        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                if (_y == value) return;
                _y = value;
                Validate();
                FirePropertyChanged("Y");
            }
        }

        /// <summary>
        /// Height
        /// </summary>
        double _height;

        /// <summary>
        /// Height
        /// </summary>
        public double Height
        {
            get
            {
                return _height;
            }
            set
            {
                if (_height == value) return;
                _height = value;
                Validate();
                FirePropertyChanged("Height");
            }
        }

        /// <summary>
        /// SemanticElement
        /// </summary>
        TestCaseDialogModel _semanticElement;
        public TestCaseDialogModel SemanticElement
        {
            get { return _semanticElement; }
            set
            {
                // This is a reference comparison: assigning the same model instance again does
                // nothing, and its parent is not set again.
                if (_semanticElement == value) return;
                _semanticElement = value;
                // Only a non-null new value gets this dialog as its parent; the previously held
                // model is not touched here.
                if (value != null)
                    value.SetParentViewModel(this);

                Validate();
                FirePropertyChanged("SemanticElement");
            }
        }

        /// <summary>
        /// Runs every per-property check in one pass, so a change to any single property refreshes
        /// the error entry of all of them. This includes properties such as LastOpenedDiagram and
        /// ContainerDiagramLane, whose setters never call Validate.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateSemanticElement();
            ValidateLastOpenedDiagram();
            ValidateIsReadOnly();
            ValidateContainerDiagramLane();
            ValidateProcessResultAction();
            ValidateStereoTypeCustomColor();
        }

        /// <summary>
        /// Each Validate method in this class passes a null message for its property name, so no
        /// check here rejects a value.
        /// </summary>
        void ValidateZIndex()
        {
            string errorMessage = null;
            SetValidationError("ZIndex", errorMessage);
        }

        void ValidateWidth()
        {
            string errorMessage = null;
            SetValidationError("Width", errorMessage);
        }

        void ValidateX()
        {
            string errorMessage = null;
            SetValidationError("X", errorMessage);
        }

        void ValidateY()
        {
            string errorMessage = null;
            SetValidationError("Y", errorMessage);
        }

        void ValidateHeight()
        {
            string errorMessage = null;
            SetValidationError("Height", errorMessage);
        }

        void ValidateSemanticElement()
        {
            string errorMessage = null;
            SetValidationError("SemanticElement", errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Adds the semantic element field to the children that the base class reports.
            var basics = base.GetChildren();
            basics.Add(_semanticElement);
            return basics;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Writes the field directly and bypasses the SemanticElement setter, so no validation
            // or PropertyChanged occurs; any other property name is handled by the base class.
            if (propertyName == "SemanticElement") _semanticElement = (TestCaseDialogModel)childViewModel;
            else
                base.AddChild(childViewModel, propertyName);
            // Both branches end here, so the child gets this dialog as its parent whichever
            // property it was added under.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if view data of any other type is passed in.
            var data = (TestCaseNodeDialogData)viewData;

            // Assigning through the setters means each changed value validates and notifies, so a
            // single load can fire up to six notifications.
            ZIndex = data.ZIndex;
            Width = data.Width;
            X = data.X;
            Y = data.Y;
            Height = data.Height;
            // Null nested data yields a null SemanticElement; otherwise the model comes from
            // ViewModelFactory.GetOrCreate, called with this dialog and the nested data.
            SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<TestCaseDialogModel>(this, data.SemanticElement) : null;
        }
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (TestCaseNodeDialogData)viewData;
            data.ZIndex = ZIndex;
            data.Width = Width;
            data.X = X;
            data.Y = Y;
            data.Height = Height;
            // The nested model converts itself to TestCaseDialogData; when there is no model, null
            // is written.
            data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<TestCaseDialogData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields this dialog's own id only when it is set, so a model without an EntityId
            // observes nothing.
            if (EntityId != null) yield return EntityId;
        }

        public ViewModel LastOpenedDiagram { get; set; }

        void ValidateLastOpenedDiagram()
        {
            string errorMessage = null;
            SetValidationError("LastOpenedDiagram", errorMessage);
        }

        /// <summary>
        /// eOb.COMに付随した固有機能
        /// </summary>
        public LaneViewModel ContainerDiagramLane { get; internal set; }

        void ValidateContainerDiagramLane()
        {
            string errorMessage = null;
            SetValidationError("ContainerDiagramLane", errorMessage);
        }

        public long GetCustomWidth()
        {
            // Forwards the call to the semantic element. For example, a dialog loaded from view
            // data with no SemanticElement reports 0 for both width and height.
            return (SemanticElement != null) ? SemanticElement.GetCustomWidth() : 0;
        }

        public long GetCustomHeight()
        {
            return (SemanticElement != null) ? SemanticElement.GetCustomHeight() : 0;
        }

        void ValidateIsReadOnly()
        {
            string errorMessage = null;
            SetValidationError("IsReadOnly", errorMessage);
        }

        void ValidateProcessResultAction()
        {
            string errorMessage = null;
            SetValidationError("ProcessResultAction", errorMessage);
        }

        /// <summary>
        /// 標準色の上書き（ステレオタイプごとの標準色を変えたい場合）
        /// </summary>
        public long? StereoTypeCustomColor { get; set; }

        void ValidateStereoTypeCustomColor()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeCustomColor", errorMessage);
        }
    }
}
