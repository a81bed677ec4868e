/*
 * Holds the diagram state of an activity decision node and moves it to and from an
 * ActivityDecisionNodeViewData. CopyFromViewData pushes each stored value through its property
 * setter and then runs SetDefaultSize to fill in a missing width or height. The guarded setters
 * ignore an unchanged value; a changed one is stored, then Validate runs, then a change
 * notification is raised. CopyToViewData writes the layout, the intermediary id and the semantic
 * element's view data back out. The semantic element is a child view model, and the
 * ActivityElement setter and AddChild both make this node its parent.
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
    /// The attribute names the view data type that CopyFromViewData and CopyToViewData cast their
    /// argument to, so any other ViewData passed to them throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ActivityDecisionNodeViewData))]
    public class ActivityDecisionNodeViewModel : GraphNodeViewModel
    {
        /// <summary>
        /// Backing fields for the properties below; width and height start at zero, which
        /// SetDefaultSize treats as unset.
        /// </summary>
        private long _zIndex;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _intermediaryId;
        private ActivityDecisionNodeSemanticViewModel _activityElement;

        public ActivityDecisionNodeViewModel()
        {
            // Width and height are still zero at this point, so a new node starts at 22 by 22,
            // assigned through the setters like any later change.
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
                // Assigning the current value does nothing: no validation and no notification. The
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
                // Null until an ActivityElement is attached, so callers must cope with a node that
                // has no semantic element.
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

            // Raises a change notification but, unlike the layout setters, does not call Validate.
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

            // Always stores the new id but notifies only for a real change: null to an id fires,
            // null to null does not, and an id that EqualsIgnoreVersion matches to the old one
            // does not fire although it replaces it. Validate is not called.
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
        /// Runs every per-property check in turn; setters call it after storing the new value, so
        /// the checks see the current state.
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
        /// Each value goes through its setter, so only changed values are validated and announced.
        /// SetDefaultSize must stay last because it overrides non-positive sizes carried by the
        /// data: data with Width 0 and Height 30 ends as 22 by 30.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityDecisionNodeViewData data = (ActivityDecisionNodeViewData)viewData;
            StereoTypeId = data.StereoTypeId;
            StereoTypeName = data.StereoTypeName;
            ZIndex = data.ZIndex;
            Height = data.Height;
            Width = data.Width;
            X = data.X;
            Y = data.Y;
            IntermediaryId = data.IntermediaryId;
            // Asks ViewModelFactory.GetOrCreate for the semantic view model that matches
            // data.ActivityElement, passing this node; a null element in the data clears
            // ActivityElement.
            ActivityElement = data.ActivityElement != null ? ViewModelFactory.GetOrCreate<ActivityDecisionNodeSemanticViewModel>(this, data.ActivityElement) : null;

            SetDefaultSize();
        }

        /// <summary>
        /// Treats a width or height of zero or less as unset and replaces it with 22; positive
        /// values, however small, are kept.
        /// </summary>
        private void SetDefaultSize()
        {
            if (Width <= 0)
            {
                Width = 22d;
            }

            if (Height <= 0)
            {
                Height = 22d;
            }
        }
        #endregion
        #region -  CopyToViewData  -

        /// <summary>
        /// StereoTypeId and StereoTypeName are not written back, so they only flow from view data
        /// into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityDecisionNodeViewData data = (ActivityDecisionNodeViewData)viewData;
            data.ZIndex = ZIndex;
            data.Height = Height;
            data.Width = Width;
            data.X = X;
            data.Y = Y;
            data.ActivityElement = ActivityElement != null ? ActivityElement.GetViewData<ActivityDecisionNodeSemanticViewData>() : null;
            data.IntermediaryId = IntermediaryId;
        }

        #endregion

        /// <summary>
        /// As an iterator, this reads the ids only when the sequence is enumerated and skips
        /// whichever is null, so it yields zero, one or two ids.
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

        public ActivityDecisionNodeSemanticViewModel ActivityElement
        {
            get
            {
                return _activityElement;
            }

            // A non-null element gets this node as its parent before Validate and the notification
            // run; assigning null only clears the field.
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
        /// Adds the semantic element to the base's child list so it is handled as part of this
        /// node.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childrens = base.GetChildren();
            childrens.Add(_activityElement);
            return childrens;
        }


        /// <summary>
        /// For "ActivityElement" the child goes straight into the field, bypassing the setter and
        /// therefore Validate and the notification; other names go to the base. In both cases the
        /// child's parent is then set to this node.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ActivityElement":
                    _activityElement = (ActivityDecisionNodeSemanticViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Accepts any diagram and entity type; neither argument is read.
        /// </summary>
        public static bool CanBeAddedToDiagram(ActivityDiagramWindowModel diagramModel, string entityTypeId)
        {
            return true;
        }


        /// <summary>
        /// Half the current width, so a node at the 22-wide default gives 11.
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
