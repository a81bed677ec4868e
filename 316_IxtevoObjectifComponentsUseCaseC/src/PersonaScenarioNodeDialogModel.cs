/*
 * Wraps a persona scenario dialog model as a diagram node that also carries position, size and
 * stacking order. The SemanticElement setter and AddChild both make this node the parent of the
 * nested model, and GetChildren reports that model as a child. CopyFromViewData sets the layout
 * values first and then gets or creates the nested model from the nested view data; CopyToViewData
 * rebuilds the nested view data from it. Custom size and read-only state are taken from the nested
 * model, with 0 and false when there is none.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof(PersonaScenarioNodeDialogData))]
    public class PersonaScenarioNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel
    {
        /// <summary>
        /// Nested semantic model; null until assigned or loaded, and every member that reads it
        /// checks for null first.
        /// </summary>
        PersonaScenarioDialogModel _semanticElement;
        long _zIndex;
        double _width;
        double _x;
        double _y;
        double _height;
        public PersonaScenarioNodeDialogModel()
        {
        }

        public PersonaScenarioDialogModel SemanticElement
        {
            get { return _semanticElement; }
            set
            {
                // The check uses reference equality, so assigning the same instance again skips
                // re-parenting, validation and notification.
                if (_semanticElement != value)
                {
                    _semanticElement = value;
                    // Registers this node as parent before Validate and the notification run, so
                    // listeners already see the link.
                    if (_semanticElement != null)
                        _semanticElement.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("SemanticElement");
                }
            }
        }

        /// <summary>
        /// True if element is read only
        /// </summary>
        public bool IsReadOnly { get { return SemanticElement != null && SemanticElement.IsReadOnly; } }

        public long ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Layout setters all follow one pattern: on a change they store the value, run
                // Validate, then notify; an equal value does nothing.
                if (_zIndex != value)
                {
                    _zIndex = value;
                    Validate();
                    FirePropertyChanged("ZIndex");
                }
            }
        }

        public double Width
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

        public double X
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

        public double Y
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

        public double Height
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
        /// StereoTypeCustomColor is an auto-property with no Validate call or notification, and
        /// neither CopyFromViewData nor CopyToViewData touches it.
        /// </summary>
        public long? StereoTypeCustomColor { get; set; }

        public long GetCustomWidth()
        {
            // Example: with no semantic element the node reports width 0; otherwise it returns
            // whatever the nested model reports.
            return _semanticElement != null ? _semanticElement.GetCustomWidth() : 0L;
        }

        public long GetCustomHeight()
        {
            return _semanticElement != null ? _semanticElement.GetCustomHeight() : 0L;
        }

        /// <summary>
        /// Each of the seven checks passes a null error under its property name, so none of them
        /// reports a failure.
        /// </summary>
        protected override void Validate()
        {
            ValidateSemanticElement();
            ValidateZIndex();
            ValidateWidth();
            ValidateX();
            ValidateY();
            ValidateHeight();
            ValidateStereoTypeCustomColor();
        }

        void ValidateSemanticElement()
        {
            string validationError = null;
            SetValidationError("SemanticElement", validationError);
        }

        void ValidateZIndex()
        {
            string validationError = null;
            SetValidationError("ZIndex", validationError);
        }

        void ValidateWidth()
        {
            string validationError = null;
            SetValidationError("Width", validationError);
        }

        void ValidateX()
        {
            string validationError = null;
            SetValidationError("X", validationError);
        }

        void ValidateY()
        {
            string validationError = null;
            SetValidationError("Y", validationError);
        }

        void ValidateHeight()
        {
            string validationError = null;
            SetValidationError("Height", validationError);
        }

        void ValidateStereoTypeCustomColor()
        {
            string validationError = null;
            SetValidationError("StereoTypeCustomColor", validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Adds the nested model to whatever children the base class reports.
            List<ViewModel> children = base.GetChildren();
            children.Add(_semanticElement);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Assigns the field directly, bypassing the setter, so no Validate call or
            // SemanticElement notification happens when the framework attaches the child.
            if (propertyName == "SemanticElement")
            {
                _semanticElement = (PersonaScenarioDialogModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for both branches, so a child handed to the base class is also parented to this
            // node.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PersonaScenarioNodeDialogData d = (PersonaScenarioNodeDialogData)viewData;
            // Layout values are set before the nested model, so their notifications fire while
            // SemanticElement still holds the previous model.
            this.ZIndex = d.ZIndex;
            this.Width = d.Width;
            this.X = d.X;
            this.Y = d.Y;
            this.Height = d.Height;
            // GetOrCreate is given this node and the nested view data; null nested data clears the
            // element, which then leaves custom size at 0 and IsReadOnly false.
            this.SemanticElement = d.SemanticElement != null ? ViewModelFactory.GetOrCreate<PersonaScenarioDialogModel>(this, d.SemanticElement) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            PersonaScenarioNodeDialogData d = (PersonaScenarioNodeDialogData)viewData;
            d.ZIndex = this.ZIndex;
            d.Width = this.Width;
            d.X = this.X;
            d.Y = this.Y;
            d.Height = this.Height;
            // The nested view data is rebuilt from the nested model's own GetViewData rather than
            // copied field by field.
            d.SemanticElement = this.SemanticElement != null ? this.SemanticElement.GetViewData<PersonaScenarioDialogData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only this node's own id is yielded here; ids of the nested model are not added.
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
