/*
 * Holds the diagram state of an activity fork or join bar, whose default size depends on
 * Orientation. CopyFromViewData assigns Orientation before it calls SetDefaultSize, so the default
 * width and height follow the loaded orientation; CopyToViewData writes Orientation back with the
 * layout and the semantic element's view data. The guarded setters ignore an unchanged value; a
 * changed one is stored, then Validate runs, then a notification is raised. The semantic element
 * is a child view model, and the ActivityElement setter and AddChild both make this node its
 * parent.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// The view data type named here is the one CopyFromViewData and CopyToViewData cast to; any
    /// other ViewData makes those casts throw InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ActivityForkJoinNodeViewData))]
    public class ActivityForkJoinNodeViewModel : GraphNodeViewModel
    {
        private long _zIndex;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _intermediaryId;
        private ActivityForkJoinNodeSemanticViewModel _activityElement;
        /// <summary>
        /// SetDefaultSize reads this: zero chooses a 10 wide by 100 high default, and any other
        /// value chooses 100 by 10.
        /// </summary>
        private long _orientation;

        public ActivityForkJoinNodeViewModel()
        {
            // Orientation is still zero here, so a new bar gets the 10 by 100 default.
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
                // An equal value is ignored entirely: no validation and no notification. The other
                // settable properties share this guard, except StereoTypeId.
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
                // Null while no ActivityElement is attached.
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

            // Raises a change notification without calling Validate, unlike the layout setters.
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

            // The new id is always stored, but a notification fires only when going from null to
            // an id, or when the old id does not EqualsIgnoreVersion the new one; null to null
            // stays silent. Validate is not called.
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
        /// Runs all per-property checks, Orientation included; setters call it after storing their
        /// value so the checks see the current state.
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
            ValidateOrientation();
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
        /// Orientation must be assigned before SetDefaultSize runs, because SetDefaultSize uses it
        /// to choose defaults: data with Orientation 1, Width 0 and Height 0 becomes 100 by 10,
        /// while Orientation 0 gives 10 by 100.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ActivityForkJoinNodeViewData data = (ActivityForkJoinNodeViewData)viewData;
            StereoTypeId = data.StereoTypeId;
            StereoTypeName = data.StereoTypeName;
            ZIndex = data.ZIndex;
            Width = data.Width;
            Height = data.Height;
            X = data.X;
            Y = data.Y;
            IntermediaryId = data.IntermediaryId;
            Orientation = data.Orientation;
            // ViewModelFactory.GetOrCreate supplies the semantic view model for
            // data.ActivityElement, with this node passed in; a null element in the data clears
            // ActivityElement.
            ActivityElement = data.ActivityElement != null ? ViewModelFactory.GetOrCreate<ActivityForkJoinNodeSemanticViewModel>(this, data.ActivityElement) : null;

            SetDefaultSize();
        }

        /// <summary>
        /// Fills only sizes of zero or less and never swaps existing ones. For example, Orientation
        /// 0 with Width 40 and Height 0 gives 40 by 100, and a bar that already has a size keeps it
        /// when its orientation differs.
        /// </summary>
        private void SetDefaultSize()
        {
            if (Orientation == 0)
            {
                if (Width <= 0)
                {
                    Width = 10d;
                }

                if (Height <= 0)
                {
                    Height = 100d;
                }
            }
            else
            {
                if (Width <= 0)
                {
                    Width = 100d;
                }

                if (Height <= 0)
                {
                    Height = 10d;
                }
            }
        }
        #endregion
        #region -  CopyToViewData  -

        /// <summary>
        /// Orientation is saved along with the layout. StereoTypeId and StereoTypeName are not
        /// written, so they only flow from view data into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ActivityForkJoinNodeViewData data = (ActivityForkJoinNodeViewData)viewData;
            data.ZIndex = ZIndex;
            data.Width = Width;
            data.Height = Height;
            data.X = X;
            data.Y = Y;
            data.Orientation = Orientation;
            data.ActivityElement = ActivityElement != null ? ActivityElement.GetViewData<ActivityForkJoinNodeSemanticViewData>() : null;
            data.IntermediaryId = IntermediaryId;
        }

        #endregion

        /// <summary>
        /// This is lazy: the ids are read when the caller enumerates, and a null EntityId or
        /// StereoTypeId is skipped, so the result holds zero to two ids.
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

        public ActivityForkJoinNodeSemanticViewModel ActivityElement
        {
            get
            {
                return _activityElement;
            }

            // A non-null element is made a child of this node before Validate and the notification
            // run; null only clears the field.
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
        /// Adds the semantic element to the base's child list.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> childrens = base.GetChildren();
            childrens.Add(_activityElement);
            return childrens;
        }


        /// <summary>
        /// "ActivityElement" is stored directly in the field, without the setter's Validate or
        /// notification; every other name is handled by the base. Either way, the child's parent is
        /// then set to this node.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ActivityElement":
                    _activityElement = (ActivityForkJoinNodeSemanticViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Accepts any diagram and entity type without reading either argument.
        /// </summary>
        public static bool CanBeAddedToDiagram(ActivityDiagramWindowModel diagramModel, string entityTypeId)
        {
            return true;
        }

        private void InitializeNodeElements()
        {
        }

        /// <summary>
        /// Changing this does not resize the bar; sizes are only recomputed by SetDefaultSize,
        /// which runs again on the next CopyFromViewData, and even then only non-positive sizes are
        /// replaced.
        /// </summary>
        public long Orientation 
        { 
            get
            {
                return _orientation;
            }
            set
            {
                if (_orientation != value) 
                { 
                    _orientation = value; 
                    Validate(); 
                    FirePropertyChanged("Orientation"); 
                }
            }
        }

        private void ValidateOrientation()
        {
            string error = null;
            SetValidationError("Orientation", error);
        }


        /// <summary>
        /// Fixed at 2 whatever the width, height or Orientation.
        /// </summary>
        public override double CornerMargin
        {
            get
            {
                return 2d;
            }
        }
    }
}
