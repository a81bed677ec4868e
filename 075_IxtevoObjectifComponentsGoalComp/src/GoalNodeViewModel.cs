namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    using Ixtevo.RiaFramework.RiaDiagram;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;

    using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;

    /// <summary>
    /// Goal declaration
    /// </summary>
    [ViewModel(typeof(GoalNodeViewData)),
     ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
    public class GoalNodeViewModel : GraphNodeViewModel
    {
        private long _zIndex;
        /// <summary>
        /// ordering nodes within the diagram. Default is 0.
        /// bigger values are drawn above smaller ones.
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

                    FirePropertyChanged("ZIndex");
                }
            }
        }

        private string _relativeCompartmentHeightsAsString;
        /// <summary>
        /// Composition nodes are rendered in a vertically arranged compartment staricase. The relative compartment
        /// heights define the height of the compartments in relation to each other. Smaller values result gets more
        /// space. The encoding form is [0-9]*(','[0-9]*)*. The number of enlisted values must be bigger than the
        /// compartment count.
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

                    FirePropertyChanged("RelativeCompartmentHeightsAsString");
                }
            }
        }

        private double _width;
        /// <summary>
        /// horisontal dimension of the entity. default 180
        /// </summary>
        public override double Width
        {
            get { return _width; }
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

        private double _x;
        /// <summary>
        /// horizontal position of the entity. 0 is left side of the canvas.
        /// </summary>
        public override double X
        {
            get { return _x; }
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

        private double _y;
        /// <summary>
        /// vertical position of the entity. 0 is at the top of the canvas.
        /// </summary>
        public override double Y
        {
            get { return _y; }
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

        private double _height;
        /// <summary>
        /// Vertical dimension of the entity
        /// </summary>
        public override double Height
        {
            get { return _height; }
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

        private GoalNodeSemanticViewModel _goal;
          private EntityId _goalId;
        /// <summary>
        /// the goal declaration node is based on
        /// </summary>
        public GoalNodeSemanticViewModel Goal
        {
            
            get { return _goal; }
            set
            {
                if (_goal != value)
                {
                    _goal = value;
                    if (_goal != null)
                    {
                        _goal.SetParentViewModel(this);
                    }
                    Validate();

                    FirePropertyChanged("Goal");
                }
            }
        }
        /// <summary>
        /// Identifier of Goal
        /// </summary>
        public EntityId GoalId
        {
            get { return _goalId; }
            private set
            {
                var oldValue = _goalId;
                _goalId = value;
                // Same rule as StereoTypeId: the notification fires only when the ids differ with
                // the version ignored, or when the id goes from null to a value. The setter is
                // private, so only copying from view data changes it.
                if ((oldValue == null && _goalId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_goalId)))
                {
                    FirePropertyChanged("GoalId");
                }
            }
        }
        /// <summary>
        /// Gets the Semantic element id.
        /// </summary>
        public override EntityId SemanticElementId
        {
            get
            {
                // Follows the attached Goal, not GoalId, so it is null whenever no goal model is
                // attached, even if GoalId is set.
                return Goal != null ? Goal.EntityId : null;
            }
        }

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GoalNodeViewModel"/> class.
        /// </summary>
        public GoalNodeViewModel()
        {
            // Default sizes are applied before any view data is copied in, so a freshly created
            // node is never zero-sized.
            SetDefaultSize();
            InitializeNodeElements();
        }

        #endregion

        #region Copying

        /// <summary>
        /// Updates the view model from the specified viewData instance.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        /// <remarks>
        /// Relationships are not copied.
        /// Use AttachRelations for attaching.
        /// </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = ((GoalNodeViewData)(viewData));
            // ZIndex, the size and the position setters each call Validate. Validate runs every
            // validator, so one copy triggers many validation passes.
            ZIndex = typedViewData.ZIndex;
            RelativeCompartmentHeightsAsString = typedViewData.RelativeCompartmentHeightsAsString;
            Width = typedViewData.Width;
            X = typedViewData.X;
            Y = typedViewData.Y;
            Height = typedViewData.Height;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;
            IsExpanded = typedViewData.IsExpanded;
            IntermediaryId = typedViewData.IntermediaryId;
            StereoTypeCustomColor = typedViewData.StereoTypeCustomColor;
            GoalId = typedViewData.GoalId;
            // A null Goal in the view data clears the node's goal. Otherwise the factory reuses or
            // creates the semantic child for this node. GoalId is copied separately and is not
            // derived from Goal.
            Goal = typedViewData.Goal == null ? null : ViewModelFactory.GetOrCreate<GoalNodeSemanticViewModel>(this, typedViewData.Goal);

            // This runs again after copying, so stored view data with zero or negative sizes falls
            // back to the defaults. For example, a stored Width of 0 becomes 180, while a stored
            // 250 is kept. X, Y and ZIndex are left as stored, even when they are zero or
            // negative.
            SetDefaultSize();
        }

        /// <summary>
        /// Only values less than or equal to 0 are replaced. Any positive value, however small, is
        /// kept.
        /// </summary>
        private void SetDefaultSize()
        {
            if (this.CollapsedHeight <= 0)
            {
                // The collapsed height is checked against the base class property, which this
                // class does not copy from or to view data.
                this.CollapsedHeight = 46;  // the size used by generic diagram commands 
                                            // when hiding and collapsing goal nodes
            }

            if (this.Width <= 0)
            {
                this.Width = 180;
            }

            if (this.Height <= 0)
            {
                this.Height = 140;
            }

        }

        /// <summary>
        /// Copies the data from the view model to the specified view data instance.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // StereoTypeName and StereoTypeCustomColor are not written back. They flow only from
            // view data into the node.
            var typedViewData = ((GoalNodeViewData)(viewData));
            typedViewData.ZIndex = ZIndex;
            typedViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            typedViewData.Width = Width;
            typedViewData.X = X;
            typedViewData.Y = Y;
            typedViewData.Height = Height;
            typedViewData.StereoTypeId = StereoTypeId;
            typedViewData.IsExpanded = IsExpanded;
            typedViewData.GoalId = GoalId;
            // The goal's view data is requested from the semantic child. When there is no goal,
            // null is written.
            typedViewData.Goal = Goal == null ? null : Goal.GetViewData<GoalNodeSemanticViewData>();
            typedViewData.IntermediaryId = IntermediaryId;
        }

        #endregion

        /// <summary>
        /// Runs the validations of all properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateZIndex();
            ValidateRelativeCompartmentHeightsAsString();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateGoal();
            ValidateGoalId();
            ValidateIntermediaryId();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsExpanded();
            ValidateStereoTypeCustomColor();
        }

        private void ValidateZIndex()
        {
            string errorMessage = null;
           
            SetValidationError("ZIndex", errorMessage);
        }

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string errorMessage = null;
           
            SetValidationError("RelativeCompartmentHeightsAsString", errorMessage);
        }

        private void ValidateWidth()
        {
            string errorMessage = null;
           
            SetValidationError("Width", errorMessage);
        }

        private void ValidateX()
        {
            string errorMessage = null;
           
            SetValidationError("X", errorMessage);
        }

        private void ValidateY()
        {
            string errorMessage = null;
           
            SetValidationError("Y", errorMessage);
        }

        private void ValidateHeight()
        {
            string errorMessage = null;
           
            SetValidationError("Height", errorMessage);
        }

        private void ValidateIntermediaryId()
        {
            string errorMessage = null;
           
            SetValidationError("IntermediaryId", errorMessage);
        }

        private void ValidateGoal()
        {
            string errorMessage = null;
           
            SetValidationError("Goal", errorMessage);
        }

        private void ValidateGoalId()
        {
            string errorMessage = null;
           
            SetValidationError("GoalId", errorMessage);
        }

        #region Handling child relationships

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // This may add null when no goal is attached.
            children.Add(_goal);
            
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Goal")
            {
                // The field is assigned directly, so Validate and the change notification of the
                // Goal setter are bypassed.
                _goal = (GoalNodeSemanticViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }
        #endregion

        private string _stereoTypeName;
        /// <summary>
        /// The status of the goal using a stereotype.
        /// </summary>
        public override string StereoTypeName
        {
            get { return _stereoTypeName; }
            protected set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;

                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

          private EntityId _stereoTypeId;

          /// <summary>
          /// Changes to the node itself, its goal and its stereotype are all observed. Null ids are
          /// skipped.
          /// </summary>
          protected override IEnumerable<EntityId> GetObservedEntityIds()
          {
              if (this.EntityId != null) yield return this.EntityId;
              if (this.GoalId != null) yield return this.GoalId;
              if (this.StereoTypeId != null) yield return this.StereoTypeId;
          }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
           
            SetValidationError("StereoTypeName", errorMessage);
        }

        /// <summary>
        /// The id of the stereotype.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // The validation runs on every set, whether or not the id changed.
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
           
            SetValidationError("StereoTypeId", errorMessage);
        }


        private string _intermediaryId;
        /// <summary>
        /// Renewing identifier defined at user level.
        /// </summary>
        public override string IntermediaryId
        {
            get { return _intermediaryId; }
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

        private void InitializeNodeElements()
        {
        }


        private bool _isExpanded;
        /// <summary>
        /// The value of this parameter should be 'True' in a situation when both icon and name of a node are visible or 'False' in a situation when the node is collapsed, meaning that only the icon of the collapsed node is visible (not name).
        /// </summary>
        public override bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;

                    Validate();

                    FirePropertyChanged("IsExpanded");
                }
            }
        }

        private void ValidateIsExpanded()
        {
            string errorMessage = null;
           
            SetValidationError("IsExpanded", errorMessage);
        }
        /// <summary>
        /// Currently this accepts every diagram and every entity type.
        /// </summary>
        public static bool CanBeAddedToDiagram(GoalDiagramWindowModel diagramModel, string entityTypeId)
        {
            return true;
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields nothing when no Goal is attached.
            if (this.Goal != null)
                yield return this.Goal.EntityId;
        }

        private long? _stereoTypeCustomColor;
        /// <summary>
        /// Custom color derived from the stereotype of the node.
        /// </summary>
        public long? StereoTypeCustomColor
        {
            get { return _stereoTypeCustomColor; }
            set
            {
                // Compares the nullable values, so null and 0 count as different colours and a
                // change between them notifies.
                if (_stereoTypeCustomColor != value)
                {
                    _stereoTypeCustomColor = value;

                    Validate();

                    FirePropertyChanged("StereoTypeCustomColor");
                }
            }
        }

        private void ValidateStereoTypeCustomColor()
        {
            string errorMessage = null;
           
            SetValidationError("StereoTypeCustomColor", errorMessage);
        }


        /// <summary>
        /// Initialize semantic element
        /// </summary>
        /// <param name="semanticElementOwnerId">The semantic element owner id.</param>
        /// <param name="dialogModel">The dialog model where information is constructed.</param>
        public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, GoalNodeDialogModel dialogModel)
        {
            // A new semantic goal replaces any existing one. Through the Goal setter it gets this
            // node as its parent, and it is then initialised under the given owner.
            Goal = new GoalNodeSemanticViewModel();
            Goal.InitNew(semanticElementOwnerId, this);

            // Attaching the handlers must come after Goal is created, because they write into
            // this.Goal.
            AttachTmpNodeToPropertyChanged(dialogModel);
        }

        /// <summary>
        /// Keeps the node's goal in step with the dialog while it is open. Each call adds two more
        /// handlers and none are removed. Repeated calls therefore stack handlers, and the dialog's
        /// objects keep this node referenced.
        /// </summary>
        public void AttachTmpNodeToPropertyChanged(GoalNodeDialogModel dialogModel)
        {
            // attach viewmodel when dialog values changes
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
            {
                // Only Name changes on the semantic element are mirrored. Other properties are
                // ignored.
                if (e.PropertyName == "Name")
                {   
                    this.Goal.Name = dialogModel.SemanticElement.Name;
                }
            };

            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
            {
                // The stereotype is taken from the inner Element, not from SemanticElement itself.
                // The write goes through the goal's own setter.
                if (e.PropertyName == "StereoTypeId")
                {
                    this.Goal.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                }
            };
        }

    }
}
