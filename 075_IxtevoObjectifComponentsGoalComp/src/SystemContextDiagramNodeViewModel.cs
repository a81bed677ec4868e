using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(SystemContextDiagramNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic | SupportedExtendedViewModelCommandKind.Generic)]
    public class SystemContextDiagramNodeViewModel : GraphNodeViewModel
    {
        private long _zIndex;
        /// <summary>
        /// Gets or sets the z index of the current instance.
        /// </summary>
        /// <value>The z index.</value>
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

        private bool _isExpanded;
        /// <summary>
        /// Gets or sets a value indicating whether this instance is expanded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is expanded; otherwise, <c>false</c>.
        /// </value>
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

        private string _relativeCompartmentHeightsAsString;
        /// <summary>
        /// Gets or sets the relative compartment heights as string.
        /// </summary>
        /// <value>The relative compartment heights as string.</value>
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
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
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
        /// Gets or sets the x position.
        /// </summary>
        /// <value>The x position.</value>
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
        /// Gets or sets the y position.
        /// </summary>
        /// <value>The y position.</value>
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
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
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

        private string _stereoTypeName;
        /// <summary>
        /// Gets or sets the name of the stereo type.
        /// </summary>
        /// <value>The name of the stereo type.</value>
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
        /// Gets or sets the stereo type id.
        /// </summary>
        /// <value>The stereo type id.</value>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) ||
                      (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private string _intermediaryId;
        /// <summary>
        /// Gets or sets the intermediary id.
        /// </summary>
        /// <value>The intermediary id.</value>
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

        private EntityId _creationSemanticElementId;
        /// <summary>
        /// Gets or sets the id of the semantic element which the diagram element should be created for
        /// in server database, or null if the identity is already taken (by updating the view element)
        /// or should be derived from the parent (if that element already exist)
        /// </summary>
        /// <value>The id of the semantic element which the diagram element should be created for
        /// in server database, or null if the identity is already taken (by updating the view element)
        /// or should be derived from the parent (if that element already exist)</value>
        public EntityId CreationSemanticElementId
        {
            get { return _creationSemanticElementId; }
            set
            {
                var oldValue = _creationSemanticElementId;
                _creationSemanticElementId = value;
                Validate();
                if ((oldValue == null && _creationSemanticElementId != null) ||
                      (oldValue != null && !oldValue.EqualsIgnoreVersion(_creationSemanticElementId)))
                {
                    FirePropertyChanged("CreationSemanticElementId");
                }
            }
        }

        private SystemContextDiagramNodeSystemContextDiagramViewModel _systemContextDiagram;
        /// <summary>
        /// Gets the system context diagram. (System Context Diagram)
        /// </summary>
        /// <value>The system context diagram.</value>
        public SystemContextDiagramNodeSystemContextDiagramViewModel SystemContextDiagram
        {
            get { return _systemContextDiagram; }
            private set
            {
                if (_systemContextDiagram != value)
                {
                    _systemContextDiagram = value;
                    if (_systemContextDiagram != null)
                        _systemContextDiagram.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("SystemContextDiagram");
                }
            }
        }

        private SystemContextDiagramSimpleViewModel _systemContextDiagramSimpleView;
        /// <summary>
        /// Gets the system context diagram simple view. (SystemContextDiagram)
        /// </summary>
        /// <value>The system context diagram simple view.</value>
        public SystemContextDiagramSimpleViewModel SystemContextDiagramSimpleView
        {
            get { return _systemContextDiagramSimpleView; }
            private set
            {
                if (_systemContextDiagramSimpleView != value)
                {
                    _systemContextDiagramSimpleView = value;
                    if (_systemContextDiagramSimpleView != null)
                        _systemContextDiagramSimpleView.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("SystemContextDiagramSimpleView");
                }
            }
        }

        /// <summary>
        /// Gets the valid command extension kinds.
        /// </summary>
        /// <value>The valid command extension kinds.</value>
        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get { return CommandExtensionKind.DiagramEditingOfSemanticElement | CommandExtensionKind.SemanticTreeNode; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemContextDiagramNodeViewModel"/> class.
        /// </summary>
        public SystemContextDiagramNodeViewModel()
        {
            SetDefaultSize();
            InitializeNodeElements();
        }

        /// <summary>
        /// Validates the viewmodel. (That is, check that it doesn't contain any errors.)
        /// If it doesn't contain any errors all error properties should be set to <c>null</c>,
        /// to indicate that there no longer is any reason to notify that any error property
        /// has changed (that is, that any error now is gone.)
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
            ValidateCreationSemanticElementId();
            ValidateSystemContextDiagram();
            ValidateSystemContextDiagramSimpleView();
            ValidateStereoTypeCustomColor();
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="ZIndex"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateZIndex()
        {
            string err = null;
            
            SetValidationError("ZIndex", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="IsExpanded"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateIsExpanded()
        {
            string err = null;
            
            SetValidationError("IsExpanded", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="RelativeCompartmentHeightsAsString"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string err = null;
            
            SetValidationError("RelativeCompartmentHeightsAsString", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="Width"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateWidth()
        {
            string err = null;
            
            SetValidationError("Width", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="X"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateX()
        {
            string err = null;
            
            SetValidationError("X", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="Y"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateY()
        {
            string err = null;
            
            SetValidationError("Y", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="Height"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateHeight()
        {
            string err = null;
            
            SetValidationError("Height", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="StereoTypeName"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string err = null;
            
            SetValidationError("StereoTypeName", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="StereoTypeId"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string err = null;
            
            SetValidationError("StereoTypeId", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="IntermediaryId"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateIntermediaryId()
        {
            string err = null;
            
            SetValidationError("IntermediaryId", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="CreationSemanticElementId"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateCreationSemanticElementId()
        {
            string err = null;
            
            SetValidationError("CreationSemanticElementId", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="SystemContextDiagram"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateSystemContextDiagram()
        {
            string err = null;
            
            SetValidationError("SystemContextDiagram", err);
        }

        /// <summary>
        /// Validates that there is no error for the <see cref="SystemContextDiagramSimpleView"/> property.
        /// If there is an error, an appropriate error text should be provided, otherwise
        /// <c>null</c>. The appropriate way to provide this is by calling <see cref="ViewModel.SetValidationError"/>.
        /// If the error text is same as for the previous call there is no need to call <see cref="SetValidationError"/>.
        /// </summary>
        private void ValidateSystemContextDiagramSimpleView()
        {
            string err = null;
            
            SetValidationError("SystemContextDiagramSimpleView", err);
        }

        /// <summary>
        /// Gets the children of the viewmodel, used for managing parenting for the framework.
        /// </summary>
        /// <remarks>
        /// IMPORTANT! DO NOT EDIT
        /// This method is automatically generated. Therefore do not edit. Any changes made to this file may therefore be overridden.
        /// </remarks>
        /// <returns>A list of ViewModels that are children of this ViewModel.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var viewModels = base.GetChildren();
            viewModels.Add(_systemContextDiagram);
            viewModels.Add(_systemContextDiagramSimpleView);
            return viewModels;
        }


        /// <summary>
        /// Add a child. That is, defines the local attribute for the child, determined by the given property name.
        /// No actual assigment takes place, but the parent of the child will be set.
        /// </summary>
        /// <remarks>
        /// IMPORTANT! DO NOT EDIT
        /// This method is automatically generated. Therefore do not edit. Any changes made to this file may therefore be overridden.
        /// </remarks>
        /// <param name="childViewModel">The child view model to add.</param>
        /// <param name="propertyName">The name of the property to connect the child to.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SystemContextDiagram")
            {
                _systemContextDiagram = (SystemContextDiagramNodeSystemContextDiagramViewModel) childViewModel;
            }
            else if (propertyName == "SystemContextDiagramSimpleView")
            {
                _systemContextDiagramSimpleView = (SystemContextDiagramSimpleViewModel) childViewModel;
            }
            else
                base.AddChild(childViewModel, propertyName);

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies data from a datamodel, that is, from a ViewData instance. This copy must be done
        /// so that any ViewData reference is not leaked to the ViewModel.
        /// (The ViewModel must have it's own copy of the values in the ViewData.)
        /// This method also takes control over possible parenting of ViewModels.
        /// </summary>
        /// <remarks>
        /// IMPORTANT! DO NOT EDIT
        /// This method is automatically generated. Therefore do not edit. Any changes made to this file may therefore be overridden.
        /// </remarks>
        /// <param name="viewData">The ViewData to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var goalSystemContextDiagramNodeViewData = (SystemContextDiagramNodeViewData) viewData;
            ZIndex = goalSystemContextDiagramNodeViewData.ZIndex;
            IsExpanded = goalSystemContextDiagramNodeViewData.IsExpanded;
            RelativeCompartmentHeightsAsString = goalSystemContextDiagramNodeViewData.RelativeCompartmentHeightsAsString;
            Width = goalSystemContextDiagramNodeViewData.Width;
            X = goalSystemContextDiagramNodeViewData.X;
            Y = goalSystemContextDiagramNodeViewData.Y;
            Height = goalSystemContextDiagramNodeViewData.Height;
            StereoTypeName = goalSystemContextDiagramNodeViewData.StereoTypeName;
            StereoTypeId = goalSystemContextDiagramNodeViewData.StereoTypeId;
            IntermediaryId = goalSystemContextDiagramNodeViewData.IntermediaryId;
            CreationSemanticElementId = goalSystemContextDiagramNodeViewData.CreationSemanticElementId;
            StereoTypeCustomColor = goalSystemContextDiagramNodeViewData.StereoTypeCustomColor;

            SystemContextDiagram = goalSystemContextDiagramNodeViewData.SystemContextDiagram != null ? ViewModelFactory.GetOrCreate<SystemContextDiagramNodeSystemContextDiagramViewModel>(this, goalSystemContextDiagramNodeViewData.SystemContextDiagram) : null;
            
            SystemContextDiagramSimpleView = goalSystemContextDiagramNodeViewData.SystemContextDiagramSimpleView != null ? ViewModelFactory.GetOrCreate<SystemContextDiagramSimpleViewModel>(this, goalSystemContextDiagramNodeViewData.SystemContextDiagramSimpleView) : null;
            
            SetDefaultSize();
        }

        /// <summary>
        /// Copies data to a datamodel (ViewData instance). This copy must be done
        /// so that any ViewData reference is not a problem (e.g. by forgetting/loosing references to ViewModels).
        /// The datamodel must have it's own copy of the values in the ViewModel.
        /// Note that no data pertaining to any children (parts or part of other ViewData instances) will
        /// be copied, since such data may be invalid.
        /// This method is typically used before ViewData should be saved, but when the ViewData should
        /// be disconnected from its ViewModel (until it's reconnected again).
        /// </summary>
        /// <remarks>
        /// IMPORTANT! DO NOT EDIT
        /// This method is automatically generated. Therefore do not edit. Any changes made to this file may therefore be overridden.
        /// </remarks>
        /// <param name="viewData">The ViewData to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var goalSystemContextDiagramNodeViewData = (SystemContextDiagramNodeViewData) viewData;
            goalSystemContextDiagramNodeViewData.ZIndex = ZIndex;
            goalSystemContextDiagramNodeViewData.IsExpanded = IsExpanded;
            goalSystemContextDiagramNodeViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            goalSystemContextDiagramNodeViewData.Width = Width;
            goalSystemContextDiagramNodeViewData.X = X;
            goalSystemContextDiagramNodeViewData.Y = Y;
            goalSystemContextDiagramNodeViewData.Height = Height;
            goalSystemContextDiagramNodeViewData.StereoTypeId = StereoTypeId;
            goalSystemContextDiagramNodeViewData.IntermediaryId = IntermediaryId;
            goalSystemContextDiagramNodeViewData.CreationSemanticElementId = CreationSemanticElementId;
        }

        /// <summary>
        /// Gets the ids of all observed entities. This is used to determine which to query metadata for
        /// and then what viewmodel should observe the metadata.
        /// </summary>
        /// <remarks>
        /// IMPORTANT! DO NOT EDIT
        /// This method is automatically generated. Therefore do not edit. Any changes made to this file may therefore be overridden.
        /// </remarks>
        /// <returns>IEnumerable&lt;EntityId&gt;.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
             yield return EntityId;
            if (StereoTypeId != null)
             yield return StereoTypeId;
            if (CreationSemanticElementId != null)
             yield return CreationSemanticElementId;
        }

        #region Extension points

        private void InitializeNodeElements()
        {
        }

        /// <summary>
        /// Gets the semantic element id.
        /// </summary>
        /// <value>The semantic element id.</value>
        public override EntityId SemanticElementId
        {
            get { return _systemContextDiagram?.EntityId; }
        }

        /// <summary>
        /// Inits the temporary semantic element.
        /// </summary>
        /// <param name="semanticElementId">The semantic element id.</param>
        public void InitTempSemanticElement(EntityId semanticElementId)
        {
            SystemContextDiagram = new SystemContextDiagramNodeSystemContextDiagramViewModel();
            SystemContextDiagram.Init(semanticElementId, null);
        }

        /// <summary>
        /// RIA cannot support conflict resolve for initial graph node size when Copy-Paste the diagram.
        /// As a simple solution, we will try to apply default sizes from the client side.
        /// </summary>
        private void SetDefaultSize()
        {
            if (CollapsedHeight <= 0)
            {
                CollapsedHeight = 58;
            }

            if (Width <= 0)
            {
                Width = 200;
            }

            if (Height <= 0)
            {
                Height = 200;
            }
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            if (SystemContextDiagram != null)
                yield return SystemContextDiagram.EntityId;
        }

        private long? _stereoTypeCustomColor;
        /// <summary>
        /// Gets or sets the stereo type custom color.
        /// </summary>
        /// <value>The stereo type custom color.</value>
        public long? StereoTypeCustomColor
        {
            get { return _stereoTypeCustomColor; }
            set
            {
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
            string err = null;
            SetValidationError("StereoTypeCustomColor", err);
        }

        #endregion Extension points
    }
}
