using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaDiagramEnums;


/// Generated code; do not edit!
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	[ViewModel(typeof(ClassDependsRelationshipLinkSemanticViewData))]
	public class ClassDependsRelationshipLinkSemanticViewModel : ValidatingViewModel
	{
		public ClassDependsRelationshipLinkSemanticViewModel()
		{
		}

		public String Constraints
		{
			get { return _constraints; }
			set
			{
				if (_constraints != value)
				{
                    String oldValue = _constraints;
					_constraints = value;
					this.Validate();
					this.FirePropertyChanged("Constraints");
				}
			}
		}

		public String DependsRelationshipName
		{
			get { return _dependsRelationshipName; }
			set
			{
				if (_dependsRelationshipName != value)
				{
                    String oldValue = _dependsRelationshipName;
					_dependsRelationshipName = value;
					this.Validate();
					this.FirePropertyChanged("DependsRelationshipName");
				}
			}
		}

		public String StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					this.FirePropertyChanged("StereoTypeName");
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

		protected override void Validate()
		{
			this.ValidateConstraints();
			this.ValidateDependsRelationshipName();
			this.ValidateStereoTypeName();
			this.ValidateStereoTypeId();
			this.ValidateClientElementId();
			this.ValidateServerElementId();
			this.ValidateIsQueryOnly();
		}

		private void ValidateConstraints()
		{
			String validationError = null;
			this.SetValidationError("Constraints", validationError);
		}

		private void ValidateDependsRelationshipName()
		{
			String validationError = null;
			this.SetValidationError("DependsRelationshipName", validationError);
		}

		private void ValidateStereoTypeName()
		{
			String validationError = null;
			this.SetValidationError("StereoTypeName", validationError);
		}

		private void ValidateStereoTypeId()
		{
			String validationError = null;
			this.SetValidationError("StereoTypeId", validationError);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassDependsRelationshipLinkSemanticViewData concreteViewData =
				(ClassDependsRelationshipLinkSemanticViewData)viewData;
			this.DependsRelationshipName = concreteViewData.DependsRelationshipName;
			this.StereoTypeName = concreteViewData.StereoTypeName;
			this.StereoTypeId = concreteViewData.StereoTypeId;
			this.ClientElementId = concreteViewData.ClientElementId;
			this.ServerElementId = concreteViewData.ServerElementId;
			this.IsQueryOnly = concreteViewData.IsQueryOnly;
			this.Constraints = concreteViewData.Constraints;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ClassDependsRelationshipLinkSemanticViewData concreteViewData =
				(ClassDependsRelationshipLinkSemanticViewData)viewData;
			concreteViewData.DependsRelationshipName = this.DependsRelationshipName;
			concreteViewData.ClientElementId = this.ClientElementId;
			concreteViewData.ServerElementId = this.ServerElementId;
			concreteViewData.Constraints = this.Constraints;
			concreteViewData.IsQueryOnly = this.IsQueryOnly;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
			if (this.StereoTypeId != null)
			{
				yield return this.StereoTypeId;
			}
			if (this.ClientElementId != null)
			{
				yield return this.ClientElementId;
			}
			if (this.ServerElementId != null)
			{
				yield return this.ServerElementId;
			}
		}

		public EntityId ClientElementId
		{
			get { return _clientElementId; }
			set
			{
				EntityId oldValue = _clientElementId;
				_clientElementId = value;
				this.Validate();
				if ((oldValue == null && _clientElementId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_clientElementId)))
				{
					this.FirePropertyChanged("ClientElementId");
				}
			}
		}

		public EntityId ServerElementId
		{
			get { return _serverElementId; }
			set
			{
				EntityId oldValue = _serverElementId;
				_serverElementId = value;
				this.Validate();
				if ((oldValue == null && _serverElementId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId)))
				{
					this.FirePropertyChanged("ServerElementId");
				}
			}
		}

		private void ValidateClientElementId()
		{
			String validationError = null;
			this.SetValidationError("ClientElementId", validationError);
		}

		private void ValidateServerElementId()
		{
			String validationError = null;
			this.SetValidationError("ServerElementId", validationError);
		}

		public bool IsQueryOnly
		{
			get { return _isQueryOnly; }
			set
			{
				if (_isQueryOnly != value)
				{
                    bool oldValue = _isQueryOnly;
					_isQueryOnly = value;
					this.Validate();
					this.FirePropertyChanged("IsQueryOnly");
				}
			}
		}

		private void ValidateIsQueryOnly()
		{
			String validationError = null;
			this.SetValidationError("IsQueryOnly", validationError);
		}

		private String _constraints;
		private String _dependsRelationshipName;
		private String _stereoTypeName;
		private EntityId _stereoTypeId = null;
		private EntityId _clientElementId = null;
		private EntityId _serverElementId = null;
		private bool _isQueryOnly = false;
	}
}
