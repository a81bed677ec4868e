/*
 * Diagram node view model for a persona scenario. It holds the node's position, size, z-order,
 * expand state, stereotype, custom colour and an intermediary id. A nested
 * PersonaScenarioNodePersonaScenarioViewModel carries the scenario's own data. Its EntityId serves
 * as the node's semantic element id and as the only id for deviance commands. CopyFromViewData
 * loads every field through the setters and then enforces default sizes. CopyToViewData writes all
 * of them back. A temporary node created for a dialog can be wired to that dialog's semantic
 * element, so that Name and StereoTypeId edits made there are copied into the nested scenario as
 * they happen.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
    [ViewModel(typeof (PersonaScenarioNodeViewData))]
[ViewModelCommandSettings(Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Generic | Ixtevo.RiaFramework.RiaViewModel.SupportedExtendedViewModelCommandKind.Dynamic)]
    public class PersonaScenarioNodeViewModel : GraphNodeViewModel
    {
        private long _zIndex;
        private bool _isExpanded;
        private string _relativeCompartmentHeightsAsString;
        private double _width;
        private double _x;
        private double _y;
        private double _height;
        private EntityId _stereoTypeId;
        private string _intermediaryId;
        private PersonaScenarioNodePersonaScenarioViewModel _personaScenario;
        /// <summary>
        /// Nullable colour value, loaded from and written back to the view data as is, null
        /// included.
        /// </summary>
        private long? _stereoTypeCustomColor;

        /// <summary>
        /// Default sizing runs before any view data is loaded, so a fresh node starts at 200 by 200
        /// with a collapsed height of 45.
        /// </summary>
        public PersonaScenarioNodeViewModel()
        {
            SetDefaultSize();
            InitializeNodeElements();
        }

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
                // Exact double comparison. Assigning NaN always counts as a change, because NaN !=
                // NaN is true.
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

        public EntityId StereoTypeId
        {
            // Always stores and validates the new id. The event is suppressed when the new id
            // equals the old one apart from version, or when both are null.
            get { return _stereoTypeId; }
            set
            {
                EntityId previousValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (((previousValue == null) && (_stereoTypeId != null)) || ((previousValue != null) && (previousValue.EqualsIgnoreVersion(_stereoTypeId) == false)))
                {
                    FirePropertyChanged("StereoTypeId");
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
                    FirePropertyChanged("IntermediaryId");
                }
            }
        }

        /// <summary>
        /// Taken from the nested scenario rather than stored on the node. It is null while
        /// PersonaScenario is null.
        /// </summary>
        public override EntityId SemanticElementId
        {
            get { return _personaScenario == null ? null : _personaScenario.EntityId; }
        }

        /// <summary>
        /// Runs all eleven checks after any change. None of them sets an error, so the node never
        /// reports one.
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
            ValidateIntermediaryId();
            ValidatePersonaScenario();
            ValidateStereoTypeCustomColor();
        }

        private void ValidateZIndex()
        {
            string validationError = null;
            SetValidationError("ZIndex", validationError);
        }

        private void ValidateIsExpanded()
        {
            string validationError = null;
            SetValidationError("IsExpanded", validationError);
        }

        private void ValidateRelativeCompartmentHeightsAsString()
        {
            string validationError = null;
            SetValidationError("RelativeCompartmentHeightsAsString", validationError);
        }

        private void ValidateWidth()
        {
            string validationError = null;
            SetValidationError("Width", validationError);
        }

        private void ValidateX()
        {
            string validationError = null;
            SetValidationError("X", validationError);
        }

        private void ValidateY()
        {
            string validationError = null;
            SetValidationError("Y", validationError);
        }

        private void ValidateHeight()
        {
            string validationError = null;
            SetValidationError("Height", validationError);
        }

        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError("StereoTypeId", validationError);
        }

        private void ValidateIntermediaryId()
        {
            string validationError = null;
            SetValidationError("IntermediaryId", validationError);
        }

        /// <summary>
        /// Fields are assigned in a fixed order through their setters, then PersonaScenario is
        /// resolved, then default sizes are applied last.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PersonaScenarioNodeViewData personaScenarioNodeViewData = (PersonaScenarioNodeViewData)viewData;
            ZIndex = personaScenarioNodeViewData.ZIndex;
            IsExpanded = personaScenarioNodeViewData.IsExpanded;
            RelativeCompartmentHeightsAsString = personaScenarioNodeViewData.RelativeCompartmentHeightsAsString;
            Width = personaScenarioNodeViewData.Width;
            X = personaScenarioNodeViewData.X;
            Y = personaScenarioNodeViewData.Y;
            Height = personaScenarioNodeViewData.Height;
            StereoTypeId = personaScenarioNodeViewData.StereoTypeId;
            IntermediaryId = personaScenarioNodeViewData.IntermediaryId;
            // The custom colour is read here and written back in CopyToViewData.
            StereoTypeCustomColor = personaScenarioNodeViewData.StereoTypeCustomColor;

            // A null scenario in the view data clears the child. Otherwise the factory's model is
            // assigned and parented through the setter.
            PersonaScenario = personaScenarioNodeViewData.PersonaScenario != null
                ? ViewModelFactory.GetOrCreate<PersonaScenarioNodePersonaScenarioViewModel>(this, personaScenarioNodeViewData.PersonaScenario)
                : null;

            // Runs after loading, so zero or negative sizes from stored data are replaced.
            // Example: Width 0 and Height 150 become Width 200 and Height 150.
            SetDefaultSize();
        }

        /// <summary>
        /// Each dimension is reset only when it is zero or negative: collapsed height to 45, width
        /// and height to 200. Positive values stay untouched.
        /// </summary>
        private void SetDefaultSize()
        {
            if (CollapsedHeight <= 0)
            {
                CollapsedHeight = 45;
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

        /// <summary>
        /// Writes back every field CopyFromViewData reads, including values that SetDefaultSize has
        /// just replaced.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PersonaScenarioNodeViewData personaScenarioNodeViewData = (PersonaScenarioNodeViewData)viewData;
            personaScenarioNodeViewData.ZIndex = ZIndex;
            personaScenarioNodeViewData.IsExpanded = IsExpanded;
            personaScenarioNodeViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
            personaScenarioNodeViewData.Width = Width;
            personaScenarioNodeViewData.X = X;
            personaScenarioNodeViewData.Y = Y;
            personaScenarioNodeViewData.Height = Height;
            personaScenarioNodeViewData.StereoTypeId = StereoTypeId;

            // The nested scenario is serialized through its own view model. A missing scenario is
            // written as null.
            personaScenarioNodeViewData.PersonaScenario = PersonaScenario != null
                ? PersonaScenario.GetViewData<PersonaScenarioNodePersonaScenarioViewData>()
                : null;

            personaScenarioNodeViewData.IntermediaryId = IntermediaryId;
            personaScenarioNodeViewData.StereoTypeCustomColor = StereoTypeCustomColor;
        }

        /// <summary>
        /// Yields the node's own EntityId and then the stereotype id, each only when not null. The
        /// scenario's id is not included here.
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

        public PersonaScenarioNodePersonaScenarioViewModel PersonaScenario
        {
            get { return _personaScenario; }
            set
            {
                if (_personaScenario != value)
                {
                    _personaScenario = value;
                    if (_personaScenario != null)
                    {
                        _personaScenario.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged("PersonaScenario");
                }
            }
        }

        private void ValidatePersonaScenario()
        {
            string validationError = null;
            SetValidationError("PersonaScenario", validationError);
        }

        /// <summary>
        /// The scenario child is added even when it is null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_personaScenario);
            return children;
        }

        /// <summary>
        /// Only the "PersonaScenario" name is handled here. Every other child goes to the base
        /// class, and in all cases the child is parented to this node.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "PersonaScenario")
            {
                // Sets the field directly, so the PersonaScenario setter's validation and change
                // event do not run for this path.
                _personaScenario = (PersonaScenarioNodePersonaScenarioViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Yields nothing when the node has no scenario.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            // Gives the scenario's EntityId, not the node's own id.
            if (PersonaScenario != null)
                yield return PersonaScenario.EntityId;
        }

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
            string validationError = null;
            SetValidationError("StereoTypeCustomColor", validationError);
        }

        /// <summary>
        /// Always replaces any existing scenario with a new one, initialized with the given owner
        /// id and this node as parent. It then wires the dialog, so the new scenario receives the
        /// later Name and StereoTypeId edits.
        /// </summary>
        public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, PersonaScenarioNodeDialogModel dialogModel)
        {
            PersonaScenario = new PersonaScenarioNodePersonaScenarioViewModel();
            PersonaScenario.InitNew(semanticElementOwnerId, this);
            AttachTmpNodeToPropertyChanged(dialogModel);
        }

        /// <summary>
        /// dialogModel.SemanticElement and its Element must be non-null when this is called. The
        /// handlers read PersonaScenario at the moment each event fires. Each call adds another
        /// pair of handlers, and none are removed here.
        /// </summary>
        public void AttachTmpNodeToPropertyChanged(PersonaScenarioNodeDialogModel dialogModel)
        {
            dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
                {
                    // Only Name changes are forwarded. Other properties of the semantic element
                    // are ignored by this handler.
                    if (e.PropertyName == "Name") PersonaScenario.Name = dialogModel.SemanticElement.Name;
                };
            dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
                {
                    // The stereotype is taken from the semantic element's Element child, not from
                    // the semantic element itself.
                    if (e.PropertyName == "StereoTypeId") PersonaScenario.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
                };
        }
    }
}
