/*
 * Diagram node for a stakeholder, keeping layout state (position, size, z-order, compartment
 * heights), stereotype data and an owned StakeholderNodeSemanticViewModel child whose EntityId
 * becomes the node's SemanticElementId. View data comes in through CopyFromViewData, which
 * rebuilds the child via ViewModelFactory and then enforces a default size, and goes out through
 * CopyToViewData, which serialises the child's own view data. A node created in a dialog is wired
 * with InitSemanticElementAndAttachTmpNodeToPropertyChanged so the dialog's name and stereotype
 * edits are mirrored into the child.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
	using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
	using Ixtevo.RiaFramework.RiaDiagram;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System;
	using System.Collections.Generic;
	
	/// <summary>
	/// Links the model to StakeholderNodeViewData, the type both copy methods cast to, and declares
	/// the Generic and GenericDynamic extended command kinds.
	/// </summary>
	[ViewModelAttribute(typeof(StakeholderNodeViewData))]
	[ViewModelCommandSettingsAttribute(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic)]
	public class StakeholderNodeViewModel : GraphNodeViewModel
	{
		/// <summary>
		/// Matches this class's namespace and name exactly, so it must be edited along with either
		/// if the type is moved or renamed.
		/// </summary>
		public const string ThisFullName = "Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.StakeholderNodeViewModel";

		#region Private Data
		private System.Int64 _zIndex;
		private System.String _relativeCompartmentHeightsAsString;
		private System.Double _width;
		private System.Double _x;
		private System.Double _y;
		private System.Double _height;
		private System.String _stereoTypeName;
		private EntityId _stereoTypeId;
		private System.String _intermediaryId;
		private StakeholderNodeSemanticViewModel _stakeholder;
		private System.Nullable<System.Int64> _stereoTypeCustomColor;
		#endregion Private Data
		#region Public Constructors
		
		/// <summary>
		/// Fields start at zero, so SetDefaultSize turns a new node into a 120 by 134 box before
		/// any data is loaded.
		/// </summary>
		public StakeholderNodeViewModel()
		{
			SetDefaultSize();
			InitializeNodeElements();
        }
		#endregion Public Constructors
		#region Public Properties
		
		public override System.Int64 ZIndex
		{
			get
			{
				return _zIndex;
			}
			
			set
			{
				if (_zIndex != value)
				{
					System.Int64 oldValue = _zIndex;
					_zIndex = value;
					Validate();
					FirePropertyChanged("ZIndex");
				}
			}
		}
		
		public override System.String RelativeCompartmentHeightsAsString
		{
			get
			{
				return _relativeCompartmentHeightsAsString;
			}
			
			set
			{
				if (_relativeCompartmentHeightsAsString != value)
				{
					System.String oldValue = _relativeCompartmentHeightsAsString;
					_relativeCompartmentHeightsAsString = value;
					Validate();
					FirePropertyChanged("RelativeCompartmentHeightsAsString");
				}
			}
		}
		
		/// <summary>
		/// No backing field: the id is read through the Stakeholder child on each call and is null
		/// while no child is set.
		/// </summary>
		public override EntityId SemanticElementId
		{
			get
			{
				if (Stakeholder != null)
				{
					return Stakeholder.EntityId;
				}
				else
				{
					return null;
				}
			}
		}
		
		public override System.Double Width
		{
			get
			{
				return _width;
			}
			
			set
			{
				if (_width != value)
				{
					System.Double oldValue = _width;
					_width = value;
					Validate();
					FirePropertyChanged("Width");
				}
			}
		}
		
		public override System.Double X
		{
			get
			{
				return _x;
			}
			
			set
			{
				if (_x != value)
				{
					System.Double oldValue = _x;
					_x = value;
					Validate();
					FirePropertyChanged("X");
				}
			}
		}
		
		public override System.Double Y
		{
			get
			{
				return _y;
			}
			
			set
			{
				if (_y != value)
				{
					System.Double oldValue = _y;
					_y = value;
					Validate();
					FirePropertyChanged("Y");
				}
			}
		}
		
		public override System.Double Height
		{
			get
			{
				return _height;
			}
			
			set
			{
				if (_height != value)
				{
					System.Double oldValue = _height;
					_height = value;
					Validate();
					FirePropertyChanged("Height");
				}
			}
		}
		
		/// <summary>
		/// Protected setter with no revalidation; CopyFromViewData assigns it, and CopyToViewData
		/// does not send it back.
		/// </summary>
		public override System.String StereoTypeName
		{
			get
			{
				return _stereoTypeName;
			}
			
			protected set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}
		
		public EntityId StereoTypeId
		{
			get
			{
				return _stereoTypeId;
			}
			
			// Stores and revalidates on every assignment, but notifies only when the entity
			// differs ignoring version, or when null becomes a non-null id.
			set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}
		
		public override System.String IntermediaryId
		{
			get
			{
				return _intermediaryId;
			}
			
			set
			{
				if (_intermediaryId != value)
				{
					System.String oldValue = _intermediaryId;
					_intermediaryId = value;
					Validate();
					FirePropertyChanged("IntermediaryId");
				}
			}
		}
		
		public StakeholderNodeSemanticViewModel Stakeholder
		{
			get
			{
				return _stakeholder;
			}
			
			// Compared by reference; the new child gets this node as parent before validation and
			// the event, so handlers already see the link. A null child is stored without any
			// parent call.
			set
			{
				if (_stakeholder != value)
				{
					_stakeholder = value;
					if (_stakeholder != null)
					{
						_stakeholder.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Stakeholder");
				}
			}
		}
		#endregion Public Properties
		#region Private And Protected Methods
		
		protected override void Validate()
		{
			ValidateZIndex();
			ValidateRelativeCompartmentHeightsAsString();
			ValidateWidth();
			ValidateX();
			ValidateY();
			ValidateHeight();
			ValidateStereoTypeName();
			ValidateStereoTypeId();
			ValidateIntermediaryId();
			ValidateStakeholder();
			ValidateStereoTypeCustomColor();
		}
		
		private void ValidateZIndex()
		{
			string error = null;
			SetValidationError("ZIndex", error);
		}
		
		private void ValidateRelativeCompartmentHeightsAsString()
		{
			string error = null;
			SetValidationError("RelativeCompartmentHeightsAsString", error);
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
		
		private void ValidateIntermediaryId()
		{
			string error = null;
			SetValidationError("IntermediaryId", error);
		}
		
		private void ValidateStakeholder()
		{
			string error = null;
			SetValidationError("Stakeholder", error);
		}
		
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_stakeholder);
			return children;
		}
		
		/// <summary>
		/// Writes the field directly rather than through Stakeholder, so no Validate or change
		/// event occurs; every added child, matched or passed to the base, then gets this node as
		/// parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Stakeholder":
					_stakeholder = (StakeholderNodeSemanticViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>
		/// Each differing value goes through its setter and so revalidates and notifies; the child
		/// is fetched or created by ViewModelFactory with this node passed in, or set to null when
		/// the data has none.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			StakeholderNodeViewData data = (StakeholderNodeViewData)viewData;

			ZIndex = data.ZIndex;
			RelativeCompartmentHeightsAsString = data.RelativeCompartmentHeightsAsString;
			Width = data.Width;
			X = data.X;
			Y = data.Y;
			Height = data.Height;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			IntermediaryId = data.IntermediaryId;
			StereoTypeCustomColor = data.StereoTypeCustomColor;

			Stakeholder =
				(data.Stakeholder != null) ?
					ViewModelFactory.GetOrCreate<StakeholderNodeSemanticViewModel>(this, data.Stakeholder) :
				null;
			// Runs last so loaded sizes of zero or below are replaced: data with Width 0 and
			// Height 80 ends as Width 120, Height 80.
			SetDefaultSize();
		}

		/// <summary>
		/// Only non-positive sizes are replaced; positive ones, however small, are kept, and each
		/// replacement goes through the setter and notifies.
		/// </summary>
		private void SetDefaultSize()
		{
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
			StakeholderNodeViewData data = (StakeholderNodeViewData)viewData;

			data.ZIndex = ZIndex;
			data.RelativeCompartmentHeightsAsString = RelativeCompartmentHeightsAsString;
			data.Width = Width;
			data.X = X;
			data.Y = Y;
			data.Height = Height;
			data.StereoTypeId = StereoTypeId;
			// The child is written as the StakeholderNodeSemanticViewData returned by its own
			// GetViewData, or as null when there is no child.
			data.Stakeholder = (Stakeholder != null) ? Stakeholder.GetViewData<StakeholderNodeSemanticViewData>() : null;
			data.IntermediaryId = IntermediaryId;
		}
		
		/// <summary>
		/// Observes only the node's own id and its stereotype id; the stakeholder child's id is not
		/// yielded here.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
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

		public static bool CanBeAddedToDiagram(GoalDiagramWindowModel diagramModel, String entityTypeId)
		{
			return true;
		}
		
		#endregion Private And Protected Methods
		#region Extension point: Collect entities for deviance command

		/// <summary>
		/// Supplies the stakeholder child's id, not the node's own id, as the context for deviance
		/// commands, reading it when the sequence is enumerated.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			yield return Stakeholder.EntityId;
		}
		#endregion Extension point: Collect entities for deviance command

		#region Public Properties

		/// <summary>
		/// This is generic StereoTypeCustomColor
		/// </summary>
		public System.Nullable<System.Int64> StereoTypeCustomColor
		{
			get
			{
				return _stereoTypeCustomColor;
			}

			set
			{
				// Nullable.Equals handles null on either side: null to 5 notifies, while 5 to 5
				// and null to null do not.
				if (!Nullable.Equals(_stereoTypeCustomColor, value))
				{
					System.Nullable<System.Int64> oldValue = _stereoTypeCustomColor;
					_stereoTypeCustomColor = value;
					Validate();
					FirePropertyChanged("StereoTypeCustomColor");
				}
			}
		}

		#endregion Public Properties

		#region Private And Protected Methods

		private void ValidateStereoTypeCustomColor()
		{
			string error = null;
			SetValidationError("StereoTypeCustomColor", error);
		}

		#endregion Private And Protected Methods

		/// <summary>
		/// The order matters: the child must exist and be initialised with its owner id and this
		/// node before the dialog handlers are attached, because those handlers write into
		/// Stakeholder.
		/// </summary>
		public void InitSemanticElementAndAttachTmpNodeToPropertyChanged(EntityId semanticElementOwnerId, StakeholderNodeDialogModel dialogModel)
		{
			this.Stakeholder = new StakeholderNodeSemanticViewModel();
			this.Stakeholder.InitNew(semanticElementOwnerId, this);
			this.AttachTmpNodeToPropertyChanged(dialogModel);
		}


		public void AttachTmpNodeToPropertyChanged(StakeholderNodeDialogModel dialogModel)
		{
			// Each handler reads this.Stakeholder when it fires, so a later replacement child
			// still receives the dialog's Name; only the named property triggers a copy.
			dialogModel.SemanticElement.PropertyChanged += (sender , e) =>
			{
				if (e.PropertyName == "Name")
				{
					this.Stakeholder.Name = dialogModel.SemanticElement.Name;
				}
			};
			// The stereotype id is watched on the dialog's inner Element, not on SemanticElement
			// itself, and is copied to the child each time that property changes.
			dialogModel.SemanticElement.Element.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == "StereoTypeId")
				{
					this.Stakeholder.StereoTypeId = dialogModel.SemanticElement.Element.StereoTypeId;
				}
			};
		}


	}
}
