/*
 * View model for one class box on a class diagram. It holds the box's layout (position, size,
 * z-order, expansion, compartment heights), a stereotype and a child ClassNodeClassViewModel. It
 * copies these to and from a ClassDiagramClassNodeViewData. Most layout setters act only when the
 * value changes: they rerun Validate over every property and then raise a property change. The
 * member lists shown in the box are built lazily from the child class. A dialog path creates a new
 * child class and keeps its name and stereotype in step with the dialog's semantic element through
 * PropertyChanged handlers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    [ViewModel(typeof(ClassDiagramClassNodeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
    public class ClassDiagramClassNodeViewModel : GraphNodeViewModel
    {
        private long _zIndex;
        private bool _isExpanded;
        private string _relativeCompartmentHeightsAsString;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private EntityId _stereoTypeId;
        /// <summary>
        /// Built lazily by InitSubElements and then kept; it stays null while Class is null.
        /// </summary>
        private ObservableCompositeList _subElements;
        private string _stereoTypeName;
        private ClassNodeClassViewModel _class;
        private string _intermediaryId;
        /// <summary>
        /// Defaults to sorting by view model type, then by name, until a caller sets another
        /// criterion.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.ViewModelTypeAndName;

        /// <summary>
        /// SetDefaultSize runs first, so Width and Height go through their setters with the
        /// defaults. InitSubElements builds nothing here while Class is still null, and SubElements
        /// retries on a later read.
        /// </summary>
        public ClassDiagramClassNodeViewModel()
        {
            SetDefaultSize();
            InitSubElements();
            InitializeNodeElements();
        }
        /// <summary>
        /// Chains the class's attribute, property, method, event and delegate lists into one
        /// composite, in that order. It returns without building anything when Class is null, so
        /// _subElements stays null and the next SubElements read tries again.
        /// </summary>
        private void InitSubElements()
        {
            if (Class == null)
                return;

            var sublements = new ObservableCompositeList();
            sublements.AddList(Class.Attributes);
            sublements.AddList(Class.ClassProperties);
            sublements.AddList(Class.Methods);
            sublements.AddList(Class.ClassEvents);
            sublements.AddList(Class.Delegates);

            _subElements = sublements;
        }

        /// <summary>
        /// Once the composite exists it is returned as is. Setting Class afterwards does not
        /// rebuild it from the new class.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get
            {
                if (_subElements == null)
                {
                    InitSubElements();
                }

                return _subElements;
            }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }


        /// <summary>
        /// Like the other layout setters below, an equal value is ignored. Otherwise the field is
        /// stored, Validate reruns, and then the change is raised.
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

        /// <summary>
        /// Only code in this assembly can set it. Unlike the layout setters, it does not run
        /// Validate.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // The change event fires when the id goes from null to non-null, or when the old
                // id differs from the new one apart from version. An id that changes only in its
                // version raises nothing.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Taken from the child class's EntityId, so it is null until a class is attached.
        /// </summary>
        public override EntityId SemanticElementId
        {
            get
            {
                if (_class != null)
                {
                    return _class.EntityId;
                }

                return null;
            }
        }
        /// <summary>
        /// Every property validator called here currently stores a null error, so a run clears any
        /// error recorded under these property names.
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
            ValidateStereoTypeId();
            ValidateStereoTypeName();
            ValidateClass();
            ValidateIntermediaryId();
            ValidateSubElementsSortCriteria();
        }


        private void ValidateZIndex()
        {
            string error = null;
            SetValidationError("ZIndex", error);
        }
        private void ValidateIsExpanded()
        {
            string error = null;
            SetValidationError("IsExpanded", error);
        }

        private void ValidateCompartmentHeightsAsString()
        {
            string error = null;
            SetValidationError("CompartmentHeightsAsString", error);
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

        /// <summary>
        /// The values go through the property setters, so each changed value reruns Validate and
        /// raises its own change event.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var classDiagramClassNodeViewData = (ClassDiagramClassNodeViewData)viewData;

            ZIndex = classDiagramClassNodeViewData.ZIndex;
           
            IsExpanded = classDiagramClassNodeViewData.IsExpanded;
           
            RelativeCompartmentHeightsAsString = classDiagramClassNodeViewData.RelativeCompartmentHeightsAsString;
           
            Width = classDiagramClassNodeViewData.Width;
           
            X = classDiagramClassNodeViewData.X;
           
            Y = classDiagramClassNodeViewData.Y;
           
            Height = classDiagramClassNodeViewData.Height;
           
            StereoTypeId = classDiagramClassNodeViewData.StereoTypeId;
           
            StereoTypeName = classDiagramClassNodeViewData.StereoTypeName;
            
            IntermediaryId = classDiagramClassNodeViewData.IntermediaryId;
            // The child comes from the factory with this node as owner. A view data without a
            // class leaves Class null.
            Class = classDiagramClassNodeViewData.Class != null ? ViewModelFactory.GetOrCreate<ClassNodeClassViewModel>(this, classDiagramClassNodeViewData.Class) : null;
            // Runs after the copy, so non-positive sizes from the view data are replaced. For
            // example, a stored Width of 0 becomes 180.
            SetDefaultSize();
        }

        /// <summary>
        /// Writes back layout, the child class's view data and the intermediary id. The stereotype
        /// id and name are read in CopyFromViewData but not written here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var classDiagramClassNodeViewData = (ClassDiagramClassNodeViewData)viewData;

            classDiagramClassNodeViewData.ZIndex = ZIndex;
            classDiagramClassNodeViewData.IsExpanded = IsExpanded;
            classDiagramClassNodeViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            classDiagramClassNodeViewData.Width = Width;
            classDiagramClassNodeViewData.X = X;
            classDiagramClassNodeViewData.Y = Y;
            classDiagramClassNodeViewData.Height = Height;
            classDiagramClassNodeViewData.Class = Class != null ? Class.GetViewData<ClassNodeClassViewData>() : null;
            classDiagramClassNodeViewData.IntermediaryId = IntermediaryId;
        }

        /// <summary>
        /// Yields zero, one or two ids: the node's own EntityId and the stereotype id, each only
        /// when set.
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

        /// <summary>
        /// Accepts any diagram and any entity type id.
        /// </summary>
        public static bool CanBeAddedToDiagram(ClassDiagramWindowModel diagramModel, string entityTypeId)
        {
            return true;
        }

        private void ValidateParentDiagramViewDataType()
        {
            string error = null;
            SetValidationError("ParentDiagramViewDataType", error);
        }

        private void ValidateSemanticStereoTypeId()
        {
            string error = null;
            SetValidationError("SemanticStereoTypeId", error);
        }

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string error = null;
            SetValidationError("RelativeCompartmentHeightsAsString", error);
        }

        /// <summary>
        /// Appends the child class view model after whatever the base class reports.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_class);
            return children;
        }

        /// <summary>
        /// A child named "Class" is stored directly in _class, which bypasses the Class setter, so
        /// no Validate or change event runs. Other names go to the base class. In both cases the
        /// child's parent is set to this node.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Class":
                    _class = (ClassNodeClassViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        public override string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Only this class and derived classes can set it. The setter raises a change but does
            // not run Validate.
            protected set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public ClassNodeClassViewModel Class
        {
            get { return _class; }
            // A non-null class is given this node as its parent before validation and the change
            // notification run.
            set
            {
                if (_class != value)
                {
                    _class = value;
                    if (_class != null)
                    {
                        _class.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Class");
                }
            }
        }

        private void ValidateClass()
        {
            string error = null;

            SetValidationError("Class", error);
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
                    FirePropertyChanged("IntermediaryId");
                }
            }
        }

        private void ValidateIntermediaryId()
        {
            string error = null;
            SetValidationError("IntermediaryId", error);
        }


        private void InitializeNodeElements()
        {
        }

        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Yields nothing when no class is set.
            if (Class != null)
                yield return Class.EntityId;
        }

        private void ValidateSubElementsSortCriteria()
        {
            string error = null;
            SetValidationError("SubElementsSortCriteria", error);
        }

        /// <summary>
        /// Merges only the attributes and methods of Class, ordered by their Position values. For
        /// example, attributes at positions 2 and 0 and a method at 1 come out as attribute 0,
        /// method 1, attribute 2. Class must be non-null. Each item must be of the cast type, and a
        /// view model appearing twice makes Dictionary.Add throw.
        /// </summary>
        public IEnumerable<ValidatingViewModel> CompartmentList
        {
            get
            {
                var dict = new Dictionary<ValidatingViewModel, long>();

                foreach (ClassNodeAttributeViewModel i in Class.Attributes)
                {
                    dict.Add(i, i.Position);
                }

                foreach (ClassNodeMethodViewModel i in Class.Methods)
                {
                    dict.Add(i, i.Position);
                }


                // The dictionary is filled when the getter runs, but the sort runs only when the
                // result is enumerated.
                return dict.OrderBy(i => i.Value).Select(i => i.Key);
            }
        }

        /// <summary>
        /// Any size that is zero or negative gets its default: 48 for the collapsed height, 180 for
        /// the width and 140 for the height. Positive values are left untouched.
        /// </summary>
        private void SetDefaultSize()
        {
            if (CollapsedHeight <= 0)
            {
                CollapsedHeight = 48;
            }
            if (Width <= 0)
            {
                Width = 180;
            }
            if (Height <= 0)
            {
                Height = 140;
            }
        }

        /// <summary>
        /// Creates a fresh child class, initialises it with the owner id and this node, and only
        /// then attaches the dialog. The attach step writes the stereotype into Class, so Class
        /// must exist first.
        /// </summary>
        public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, ClassNodeDialogModel dialogModel)
        {
            Class = new ClassNodeClassViewModel();
            Class.InitNew(semanticElementOwnerId, this);

            AttachTmpNodeToPropertyChanged(dialogModel);
        }

        /// <summary>
        /// Copies the dialog's current stereotype once, then subscribes to later changes. The
        /// handlers read Class when an event fires, so they update whichever class is attached at
        /// that time. Nothing here unsubscribes them, and each call adds another pair.
        /// </summary>
        public void AttachTmpNodeToPropertyChanged(ClassNodeDialogModel dialogModel)
        {
            SetStereoType(dialogModel);

            // Only a change named "Name" is copied, and the new name is read from the semantic
            // element itself rather than from the event arguments.
            dialogModel.SemanticElement.PropertyChanged += (sender, args) => 
            { 
                if (args.PropertyName == "Name") 
                    Class.Name = dialogModel.SemanticElement.Name; 
            };

            // A stereotype id change on the underlying element reapplies the full stereotype
            // selection.
            dialogModel.SemanticElement.Element.PropertyChanged += (sender, args) => 
            {
                if (args.PropertyName == "StereoTypeId")
                    SetStereoType(dialogModel);
            };
        }

        /// <summary>
        /// When the element has no selected stereotype, only its StereoTypeId is copied to the
        /// class. Otherwise both the id and the name of the selected stereotype are passed through
        /// Class.SetStereoType.
        /// </summary>
        private void SetStereoType(ClassNodeDialogModel dialogModel)
        {
            var StereoType = dialogModel.SemanticElement.Element.GetSelectedStereoType();
            if (StereoType == null)
                Class.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
            else
            {
                Class.SetStereoType(StereoType.EntityId, StereoType.Name);
            }
        }
    }
}
