/*
 * Wraps one class-node attribute for display and editing, and maps it to and from
 * ClassNodeAttributeViewData. CopyFromViewData loads every field through the property setters, so
 * each load runs validation and raises change notifications. CopyToViewData writes back only Name,
 * TypeId and StereoTypeId; the internally set properties flow one way, from view data into the
 * model. Editable setters call Validate before raising PropertyChanged, and GetObservedEntityIds
 * reports the entity IDs this model depends on.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>
	/// The attributes tie this model to its view data type and enable every extended command kind.
	/// </summary>
	[ViewModel(typeof(ClassNodeAttributeViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
	public class ClassNodeAttributeViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Backing fields, changed only through their property setters so that notifications stay
		/// in step with the stored values.
		/// </summary>
		private string _typeName;
		private string _name;
		private string _stereoTypeName;
		private EntityId _typeId;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		private long _position;
		private EntityId _elementPositionId;

		public ClassNodeAttributeViewModel() : base()
		{

		}

		/// <summary>
		/// Display-only: set internally, it raises PropertyChanged only when the new string
		/// differs, and it runs no validation.
		/// </summary>
		public string TypeName
		{
			get { return _typeName; }
			internal set
			{
				if (_typeName != value)
				{
					_typeName = value;
					FirePropertyChanged(nameof(this.TypeName));
				}
			}
		}



		/// <summary>
		/// Editable: on a real change the value is stored, the whole model is revalidated, and only
		/// then is PropertyChanged raised, so listeners already see current validation errors.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged(nameof(this.Name));
				}
			}
		}



		public string StereoTypeName
		{
			get { return _stereoTypeName; }
			internal set
			{
				if (_stereoTypeName != value)
				{
					_stereoTypeName = value;
					FirePropertyChanged(nameof(this.StereoTypeName));
				}
			}
		}



		/// <summary>
		/// Unlike the string setters, the value is always stored and Validate always runs; only the
		/// notification depends on a change. The comparison uses EqualsIgnoreVersion, so a newer
		/// version of the same entity raises nothing. Example: null to an ID fires, null to null
		/// does not, and an ID to the same ID with another version does not.
		/// </summary>
		public EntityId TypeId
		{
			get { return _typeId; }
			set
			{
				EntityId oldValue = _typeId;
				_typeId = value;
				Validate();
				if ((oldValue == null && _typeId != null)
					 || (oldValue != null && oldValue.EqualsIgnoreVersion(_typeId) == false))
					 FirePropertyChanged(nameof(this.TypeId));
			}
		}



		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }
			set
			{
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate();
				if ((oldValue == null && _stereoTypeId != null)
					 || (oldValue != null && oldValue.EqualsIgnoreVersion(_stereoTypeId) == false))
					 FirePropertyChanged(nameof(this.StereoTypeId));
			}
		}


		/// <summary>
		/// Revalidates every property in a fixed order on each call, including those whose value
		/// did not change.
		/// </summary>
		protected override void Validate()
		{
			ValidateTypeName();
			ValidateName();
			ValidateStereoTypeName();
			ValidateTypeId();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidatePosition();
			ValidateElementPositionId();
		}

		/// <summary>
		/// Records a null error for TypeName through SetValidationError; each ValidateX method
		/// below has this same shape for its own property.
		/// </summary>
		private void ValidateTypeName()
		{
			string validationError = null;

			SetValidationError(nameof(this.TypeName), validationError);
		}

		private void ValidateName()
		{
			string validationError = null;

			SetValidationError(nameof(this.Name), validationError);
		}

		private void ValidateStereoTypeName()
		{
			string validationError = null;

			SetValidationError(nameof(this.StereoTypeName), validationError);
		}

		private void ValidateTypeId()
		{
			string validationError = null;

			SetValidationError(nameof(this.TypeId), validationError);
		}

		private void ValidateStereoTypeId()
		{
			string validationError = null;

			SetValidationError(nameof(this.StereoTypeId), validationError);
		}

		/// <summary>
		/// The cast requires a ClassNodeAttributeViewData; any other ViewData type throws
		/// InvalidCastException.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassNodeAttributeViewData mappedViewData = (ClassNodeAttributeViewData)viewData;
			TypeName = mappedViewData.TypeName;
			Name = mappedViewData.Name;
			StereoTypeName = mappedViewData.StereoTypeName;
			TypeId = mappedViewData.TypeId;
			StereoTypeId = mappedViewData.StereoTypeId;
			StereoTypeHierarchy = mappedViewData.StereoTypeHierarchy;
			Position = mappedViewData.Position;
			ElementPositionId = mappedViewData.ElementPositionId;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ClassNodeAttributeViewData mappedViewData = (ClassNodeAttributeViewData)viewData;
			mappedViewData.Name = Name;
			mappedViewData.TypeId = TypeId;
			mappedViewData.StereoTypeId = StereoTypeId;
		}

		/// <summary>
		/// Yields this model's own EntityId, then each referenced ID, skipping nulls, so the
		/// sequence is empty when nothing is set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;

			if (TypeId != null)
				yield return TypeId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
			if (ElementPositionId != null)
				yield return ElementPositionId;
		}



		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				if (_stereoTypeHierarchy != value)
				{
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged(nameof(this.StereoTypeHierarchy));
				}
			}
		}

		private void ValidateStereoTypeHierarchy()
		{
			string validationError = null;

			SetValidationError(nameof(this.StereoTypeHierarchy), validationError);
		}



		public long Position
		{
			get { return _position; }
			internal set
			{
				if (_position != value)
				{
					_position = value;
					FirePropertyChanged(nameof(this.Position));
				}
			}
		}

		/// <summary>
		/// Display-only ID: it is stored without validation and uses the same version-ignoring
		/// change test as TypeId.
		/// </summary>
		public EntityId ElementPositionId
		{
			get { return _elementPositionId; }
			internal set
			{
				EntityId oldValue = _elementPositionId;
				_elementPositionId = value;
				if ((oldValue == null && _elementPositionId != null)
					 || (oldValue != null && oldValue.EqualsIgnoreVersion(_elementPositionId) == false))
					 FirePropertyChanged(nameof(this.ElementPositionId));
			}
		}

		private void ValidatePosition()
		{
			string validationError = null;

			SetValidationError(nameof(this.Position), validationError);
		}

		private void ValidateElementPositionId()
		{
			string validationError = null;

			SetValidationError(nameof(this.ElementPositionId), validationError);
		}

		/// <summary>
		/// The command context is this model's own EntityId alone.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			yield return this.EntityId;
		}
	}
}
