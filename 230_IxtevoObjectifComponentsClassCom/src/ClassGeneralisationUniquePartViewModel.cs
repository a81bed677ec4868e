using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;


/// Generated code; do not edit!
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	[ViewModel(typeof(ClassGeneralisationUniquePartViewData))]
	public class ClassGeneralisationUniquePartViewModel : MultiEdgeUniquePartViewModel
	{
		public ClassGeneralisationUniquePartViewModel()
		{
		}

		public override String WaypointsAsString
		{
			get { return _waypointsAsString; }
			set
			{
				if (_waypointsAsString != value)
				{
                    String oldValue = _waypointsAsString;
					_waypointsAsString = value;
					this.Validate();
					this.FirePropertyChanged("WaypointsAsString");
				}
			}
		}

		public override EntityId UniqueNodeId
		{
			get { return _uniqueNodeId; }
			set
			{
				EntityId oldValue = _uniqueNodeId;
				_uniqueNodeId = value;
				this.Validate();
				if ((oldValue == null && _uniqueNodeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_uniqueNodeId)))
				{
					this.FirePropertyChanged("UniqueNodeId");
				}
			}
		}

		public override bool IsUniqueLabelVisible
		{
			get { return _isUniqueLabelVisible; }
			set
			{
				if (_isUniqueLabelVisible != value)
				{
                    bool oldValue = _isUniqueLabelVisible;
					_isUniqueLabelVisible = value;
					this.Validate();
					this.FirePropertyChanged("IsUniqueLabelVisible");
				}
			}
		}

		public override double UniqueLabelX
		{
			get { return _uniqueLabelX; }
			set
			{
				if (_uniqueLabelX != value)
				{
                    double oldValue = _uniqueLabelX;
					_uniqueLabelX = value;
					this.Validate();
					this.FirePropertyChanged("UniqueLabelX");
				}
			}
		}

		public override double UniqueLabelY
		{
			get { return _uniqueLabelY; }
			set
			{
				if (_uniqueLabelY != value)
				{
                    double oldValue = _uniqueLabelY;
					_uniqueLabelY = value;
					this.Validate();
					this.FirePropertyChanged("UniqueLabelY");
				}
			}
		}

		public override LabelAnchorKind UniqueLabelAnchor
		{
			get { return _uniqueLabelAnchor; }
			set
			{
				if (_uniqueLabelAnchor != value)
				{
                    LabelAnchorKind oldValue = _uniqueLabelAnchor;
					_uniqueLabelAnchor = value;
					this.Validate();
					this.FirePropertyChanged("UniqueLabelAnchor");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			internal set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public ClassGeneralisationLinkSemanticViewModel Generalisation
		{
			get { return _generalisation; }
			set
			{
				if (!Object.ReferenceEquals(_generalisation, value))
				{
					_generalisation = value;
					if (_generalisation != null)
					{
						_generalisation.SetParentViewModel(this);
					}
					this.Validate();
					this.FirePropertyChanged("Generalisation");
				}
			}
		}

		protected override void Validate()
		{
			this.ValidateWaypointsAsString();
			this.ValidateUniqueNodeId();
			this.ValidateIsUniqueLabelVisible();
			this.ValidateUniqueLabelX();
			this.ValidateUniqueLabelY();
			this.ValidateUniqueLabelAnchor();
			this.ValidateStereoTypeId();
			this.ValidateGeneralisation();
			this.ValidateSemanticElement();
		}

		private void ValidateWaypointsAsString()
		{
			String validationError = null;
			this.SetValidationError("WaypointsAsString", validationError);
		}

		private void ValidateUniqueClassNodeId()
		{
			String validationError = null;
			this.SetValidationError("UniqueClassNodeId", validationError);
		}

		private void ValidateIsUniqueLabelVisible()
		{
			String validationError = null;
			this.SetValidationError("IsUniqueLabelVisible", validationError);
		}

		private void ValidateUniqueLabelX()
		{
			String validationError = null;
			this.SetValidationError("UniqueLabelX", validationError);
		}

		private void ValidateUniqueLabelY()
		{
			String validationError = null;
			this.SetValidationError("UniqueLabelY", validationError);
		}

		private void ValidateUniqueLabelAnchor()
		{
			String validationError = null;
			this.SetValidationError("UniqueLabelAnchor", validationError);
		}

		private void ValidateStereoTypeId()
		{
			String validationError = null;
			this.SetValidationError("StereoTypeId", validationError);
		}

		private void ValidateGeneralisation()
		{
			String validationError = null;
			this.SetValidationError("Generalisation", validationError);
		}

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.Add(_generalisation);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, String propertyName)
		{
			if (propertyName == "Generalisation")
			{
				_generalisation = (ClassGeneralisationLinkSemanticViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassGeneralisationUniquePartViewData concreteViewData =
				(ClassGeneralisationUniquePartViewData)viewData;
			this.WaypointsAsString = concreteViewData.WaypointsAsString;
			this.IsUniqueLabelVisible = concreteViewData.IsUniqueLabelVisible;
			this.UniqueLabelX = concreteViewData.UniqueLabelX;
			this.UniqueLabelY = concreteViewData.UniqueLabelY;
			this.UniqueLabelAnchor = concreteViewData.UniqueLabelAnchor;
			this.UniqueNodeId = concreteViewData.UniqueNodeId;
			this.StereoTypeId = concreteViewData.StereoTypeId;
			this.Generalisation = 
                concreteViewData.Generalisation != null
                    ? ViewModelFactory.GetOrCreate<ClassGeneralisationLinkSemanticViewModel>(this, concreteViewData.Generalisation)
                    : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ClassGeneralisationUniquePartViewData concreteViewData =
				(ClassGeneralisationUniquePartViewData)viewData;
			concreteViewData.WaypointsAsString = this.WaypointsAsString;
			concreteViewData.IsUniqueLabelVisible = this.IsUniqueLabelVisible;
			concreteViewData.UniqueLabelX = this.UniqueLabelX;
			concreteViewData.UniqueLabelY = this.UniqueLabelY;
			concreteViewData.UniqueLabelAnchor = this.UniqueLabelAnchor;
			concreteViewData.UniqueNodeId = this.UniqueNodeId;
			concreteViewData.Generalisation = 
                this.Generalisation != null
                    ? this.Generalisation.GetViewData<ClassGeneralisationLinkSemanticViewData>()
                    : null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
			if (this.UniqueNodeId != null)
			{
				yield return this.UniqueNodeId;
			}
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
		}

		private void ValidateUniqueNodeId()
		{
			String validationError = null;
			this.SetValidationError("UniqueNodeId", validationError);
		}

		public override ViewModel SemanticElement
		{
			get { return this.Generalisation; }
			set { this.Generalisation = (ClassGeneralisationLinkSemanticViewModel)value; }
		}

		private void ValidateSemanticElement()
		{
			String validationError = null;
			this.SetValidationError("SemanticElement", validationError);
		}

		private String _waypointsAsString;
		private EntityId _uniqueNodeId = null;
		private bool _isUniqueLabelVisible = false;
		private double _uniqueLabelX = 0.0;
		private double _uniqueLabelY = 0.0;
		private LabelAnchorKind _uniqueLabelAnchor;
		private EntityId _stereoTypeId = null;

		// semantic element
		private ClassGeneralisationLinkSemanticViewModel _generalisation;
	}
}
