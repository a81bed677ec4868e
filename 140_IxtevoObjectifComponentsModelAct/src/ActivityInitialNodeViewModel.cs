/*
 * Holds the diagram state of an activity initial node and moves it to and from an
 * ActivityInitialNodeViewData. Loading goes through CopyFromViewData, which assigns each value via
 * its setter and then calls SetDefaultSize to replace non-positive sizes with 16. A guarded setter
 * skips an unchanged value; a changed one is stored, then Validate runs, then a change
 * notification is raised. CopyToViewData writes the layout, the intermediary id and the semantic
 * element's view data back. The semantic element is held as a child view model whose parent is
 * this node, and the node is drawn as an ellipse.
 */
using System.Collections.Generic;
using RiaDiagramEnums =  Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;


namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// CopyFromViewData and CopyToViewData cast to the view data type named here, so passing any
    /// other ViewData throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ActivityInitialNodeViewData))]
    public class ActivityInitialNodeViewModel : GraphNodeViewModel
    {
        /// <summary>
        /// Backing fields for the properties below; width and height start at zero, which
        /// SetDefaultSize reads as unset.
        /// </summary>
        private long _zIndex;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _intermediaryId;
        private ActivityInitialNodeSemanticViewModel _activityElement;

        public ActivityInitialNodeViewModel()
        {
            // Width and height are zero when this runs, so a new node starts at 16 by 16, set
            // through the ordinary setters.
            SetDefaultSize();
            InitializeNodeElements();
        }

        #region -  ZIndex  -

        public override long ZIndex
        {
            get
            {
                return _zIndex;
            }

            set
            {
                // Reassigning the current value causes no validation and no notification; the
                // other settable properties use the same guard, except StereoTypeId.
                if (_zIndex != value)
                {
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged("ZIndex");
                }
            }
        }

        #endregion


        #region -  Width  -

        public override double Width
        {
            get
            {
                return _width;
            }

            set
            {
                if (_width != value)
                {
                    _width = value;
                    Validate();
                    FirePropertyChanged("Width");
                }
            }
        }

        #endregion


        #region -  X  -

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
                    _x = value;
                    Validate();
                    FirePropertyChanged("X");
                }
            }
        }

        #endregion


        #region -  Y  -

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
                    _y = value;
                    Validate();
                    FirePropertyChanged("Y");
                }
            }
        }

        #endregion


        #region -  Height  -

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
                    _height = value;
                    Validate();
                    FirePropertyChanged("Height");
                }
            }
        }

        #endregion


        #region -  SemanticElementId  -

        public override EntityId SemanticElementId
        {
            get
            {
                // Null until an ActivityElement is attached, so callers must handle a node without
                // a semantic element.
                if (_activityElement != null)
                {
                    return _activityElement.EntityId;
                }
                return null;
            }
        }

        #endregion


        #region -  StereoTypeName  -

        public override string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            // Notifies on change but skips Validate, unlike the layout setters.
            protected set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        #endregion


        #region -  StereoTypeId  -

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            // The value is replaced every time, but a notification fires only from null to an id,
            // or when the old id is not EqualsIgnoreVersion to the new one; null to null fires
            // nothing. No Validate call.
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                if (((oldValue == null) && (_stereoTypeId != null)) || ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        #endregion


        #region -  Validate  -

        /// <summary>
        /// Runs each per-property check in turn, after a setter has stored its new value.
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
            string error = null;
            SetValidationError("ZIndex", error);
        }

        private void ValidateWidth()
        {
            string error = null;
            SetValidationError("Width", error);
        }

        private void ValidateX()
        {
            string error = null;
            SetValidationError("X", error);
        }

        private void ValidateY()
        {
            string error = null;
            SetValidationError("Y", error);
        }

        private void ValidateHeight()
        {
            string error = null;
            SetValidationError("Height", error);
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }
        #endregion
        #region -  CopyFromViewData  -

        /// <summary>
        /// Every value passes through its setter, so only real changes are validated and announced.
        /// SetDefaultSize must run last so that non-positive sizes from the data are overridden:
        /// Width 0 and Height 30 in the data end as 16 by 30.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityInitialNodeViewData data = (ActivityInitialNodeViewData)viewData;
            StereoTypeId = data.StereoTypeId;
            StereoTypeName = data.StereoTypeName;
            ZIndex = data.ZIndex;
            Height = data.Height;
            Width = data.Width;
            X = data.X;
            Y = data.Y;
            IntermediaryId = data.IntermediaryId;
            // The semantic view model for data.ActivityElement comes from
            // ViewModelFactory.GetOrCreate, called with this node; a null element in the data sets
            // ActivityElement to null.
            ActivityElement = data.ActivityElement != null ? ViewModelFactory.GetOrCreate<ActivityInitialNodeSemanticViewModel>(this, data.ActivityElement) : null;

            SetDefaultSize();
        }

        /// <summary>
        /// Replaces a width or height of zero or less with 16 and keeps any positive value, even a
        /// very small one.
        /// </summary>
        private void SetDefaultSize()
        {
            if (Width <= 0)
            {
                Width = 16d;
            }

            if (Height <= 0)
            {
                Height = 16d;
            }
        }
        #endregion
        #region -  CopyToViewData  -

        /// <summary>
        /// StereoTypeId and StereoTypeName are not written back, so they only move from view data
        /// into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityInitialNodeViewData data = (ActivityInitialNodeViewData)viewData;
            data.ZIndex = ZIndex;
            data.Height = Height;
            data.Width = Width;
            data.X = X;
            data.Y = Y;
            data.ActivityElement = ActivityElement != null ? ActivityElement.GetViewData<ActivityInitialNodeSemanticViewData>() : null;
            data.IntermediaryId = IntermediaryId;
        }

        #endregion

        /// <summary>
        /// The ids are read lazily when the result is enumerated, and a null id is skipped, so
        /// zero, one or two ids come out.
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

        #region -  IntermediaryId  -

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
                    FirePropertyChanged("IntermediaryId");
                }
            }
        }

        #endregion


        #region -  ActivityElement  -

        public ActivityInitialNodeSemanticViewModel ActivityElement
        {
            get
            {
                return _activityElement;
            }

            // A non-null element takes this node as its parent before Validate and the
            // notification run; null only clears the field.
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
                    FirePropertyChanged("ActivityElement");
                }
            }
        }

        #endregion


        private void ValidateIntermediaryId()
        {
            string error = null;
            SetValidationError("IntermediaryId", error);
        }

        private void ValidateActivityElement()
        {
            string error = null;
            SetValidationError("ActivityElement", error);
        }

        /// <summary>
        /// Adds the semantic element to the base's child list so it is treated as part of this
        /// node.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childrens = base.GetChildren();
            childrens.Add(_activityElement);
            return childrens;
        }


        /// <summary>
        /// For "ActivityElement" the field is set directly, without the setter's Validate or
        /// notification; other names go to the base. The child's parent is set to this node in
        /// every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ActivityElement":
                    _activityElement = (ActivityInitialNodeSemanticViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Returns true for any diagram and entity type; neither argument is used.
        /// </summary>
        public static bool CanBeAddedToDiagram(ActivityDiagramWindowModel diagramModel, string entityTypeId)
        {
            return true;
        }


        /// <summary>
        /// Half the current width, so the 16-wide default gives 8.
        /// </summary>
        public override double CornerMargin
        {
            get
            {
                return Width /2;
            }
        }

        private void InitializeNodeElements()
        {
        }

        public override RiaDiagramEnums.ShapeKind Shape
        {
            get
            {
                return RiaDiagramEnums.ShapeKind.Ellipse;
            }
        }
    }
}
