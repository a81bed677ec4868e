/*
 * Represents one persona node on a diagram. It holds position, size, z-order, compartment heights,
 * an intermediary id, a custom stereotype color and a PersonaNodePersonaViewModel child that
 * carries the persona itself. Every setter follows the same pattern of compare, store, Validate
 * and raise a change event. CopyFromViewData and CopyToViewData move the state to and from
 * PersonaNodeViewData. Width and Height get default values both at construction and after each
 * copy from view data. For a node created through a dialog,
 * InitSemanticElementAndAttachTmpNodeToPropertyChanged builds a fresh persona child and mirrors
 * name and stereotype edits from the dialog onto it.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(PersonaNodeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic)]
	public class PersonaNodeViewModel : GraphNodeViewModel
	{
		private long _zIndex;
		private string _relativeCompartmentHeightsAsString;
		private double _width;
		private double _x;
		private double _y;
		private double _height;
		private PersonaNodePersonaViewModel _persona;
		private string _intermediaryId;
		private long? _stereoTypeCustomColor;

		public PersonaNodeViewModel()
		{
			// SetDefaultSize goes through the Width and Height setters, so a new node starts at
			// 120 by 134 and raises validation and change events during construction.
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
					FirePropertyChanged(nameof(ZIndex));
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

		public PersonaNodePersonaViewModel Persona
		{
			get { return _persona; }
			set
			{
				if (_persona != value)
				{
					_persona = value;
					if (_persona != null)
					{
						_persona.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged(nameof(Persona));
				}
			}
		}

		public override EntityId SemanticElementId
		{
			get
			{
				// The node's semantic element is its persona child. Without one, the node reports
				// no semantic element id.
				if (_persona == null) return null;
				return _persona.EntityId;
			}
		}

		protected override void Validate()
		{
			ValidateZIndex();
			ValidateRelativeCompartmentHeightsAsString();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidatePersona();
			ValidateIntermediaryId();
			ValidateStereoTypeCustomColor();
		}

		private void ValidateZIndex()
		{
			string errorMessage = null;
			SetValidationError(nameof(ZIndex), errorMessage);
		}

		private void ValidateRelativeCompartmentHeightsAsString()
		{
			string errorMessage = null;
			SetValidationError(nameof(RelativeCompartmentHeightsAsString), errorMessage);
		}

		private void ValidateWidth()
		{
			string errorMessage = null;
			SetValidationError(nameof(Width), errorMessage);
		}

		private void ValidateX()
		{
			string errorMessage = null;
			SetValidationError(nameof(X), errorMessage);
		}

		private void ValidateY()
		{
			string errorMessage = null;
			SetValidationError(nameof(Y), errorMessage);
		}

		private void ValidateHeight()
		{
			string errorMessage = null;
			SetValidationError(nameof(Height), errorMessage);
		}

		private void ValidatePersona()
		{
			string errorMessage = null;
			SetValidationError(nameof(Persona), errorMessage);
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// The persona field is appended even when it is null.
			children.Add(_persona);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Stores the child straight into the field, bypassing the Persona setter's validation
			// and change event. The parent link is set in both branches.
			if (propertyName == nameof(Persona))
			{
				_persona = (PersonaNodePersonaViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var explicitViewData = (PersonaNodeViewData)viewData;
			ZIndex = explicitViewData.ZIndex;
			RelativeCompartmentHeightsAsString = explicitViewData.RelativeCompartmentHeightsAsString;
			Width = explicitViewData.Width;
			X = explicitViewData.X;
			Y = explicitViewData.Y;
			Height = explicitViewData.Height;
			IntermediaryId = explicitViewData.IntermediaryId;
			StereoTypeCustomColor = explicitViewData.StereoTypeCustomColor;
			// A persona in the view data is reused or created through the factory with this node
			// as owner. A null persona clears the child.
			Persona = explicitViewData.Persona != null ? ViewModelFactory.GetOrCreate<PersonaNodePersonaViewModel>(this, explicitViewData.Persona) : null;

			// Runs after the copy so that sizes of zero or below from the view data are replaced.
			// For example, Width 0 and Height -5 become 120 and 134, while Width 200 stays 200.
			SetDefaultSize();
		}

		private void SetDefaultSize()
		{
			// Only non-positive sizes are changed; any positive width or height, however small, is
			// kept.
			if (Width <= 0)
			{
				Width = 120;
			}

			if (Height <= 0)
			{
				Height = 134;
			}
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var explicitViewData = (PersonaNodeViewData)viewData;
			explicitViewData.ZIndex = ZIndex;
			explicitViewData.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
			explicitViewData.Width = Width;
			explicitViewData.X = X;
			explicitViewData.Y = Y;
			explicitViewData.Height = Height;
			explicitViewData.Persona = Persona != null ? Persona.GetViewData<PersonaNodePersonaViewData>() : null;
			explicitViewData.IntermediaryId = IntermediaryId;
			explicitViewData.StereoTypeCustomColor = StereoTypeCustomColor;
		}

		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		public override string IntermediaryId
		{
			get => _intermediaryId;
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
		private void ValidateIntermediaryId()
		{
			string errorMessage = null;
			SetValidationError(nameof(IntermediaryId), errorMessage);
		}

		private void InitializeNodeElements()
		{
		}

		/// <summary>
		/// Commands take the persona entity as their context rather than the node. Without a
		/// persona the sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			if (Persona != null)
				yield return Persona.EntityId;
		}

		public long? StereoTypeCustomColor
		{
			get => _stereoTypeCustomColor;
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
			string errorMessage = null;
			SetValidationError(nameof(StereoTypeCustomColor), errorMessage);
		}

		public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, PersonaNodeDialogModel dialogModel)
		{
			// Replaces any existing persona with a new one initialised for the given owner id and
			// this node, then wires it to the dialog.
			Persona = new PersonaNodePersonaViewModel();
			Persona.InitNew(semanticElementOwnerId, this);
			AttachTmpNodeToPropertyChanged(dialogModel);
		}

		public void AttachTmpNodeToPropertyChanged(PersonaNodeDialogModel dialogModel)
		{
			// Requires dialogModel.SemanticElement and its Element to be set when this runs. Each
			// handler reads Persona at event time, so it updates whichever persona the node holds
			// then. Each call adds another pair of handlers, and none are removed here.
			dialogModel.SemanticElement.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(PersonaDialogModel.Name))
				{
					Persona.PersonaName = dialogModel.SemanticElement.Name;
				}
			};

			dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
			{
				// The property name is compared with the text StereoTypeId, which is what nameof
				// yields here. The value is read from the dialog element, not from the event
				// arguments.
				if (e.PropertyName == nameof(Persona.StereoTypeId))
				{
					Persona.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
				}
			};
		}

	}
}
