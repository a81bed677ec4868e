/*
 * Wraps one class-node method for display and editing, and maps it to and from
 * ClassNodeMethodViewData. Loading from view data goes through the setters, so the editable values
 * (Signature, ReturnTypeName, Name, the two type IDs and StereoTypeHierarchy) revalidate the whole
 * model and notify, while StereoTypeName, Position, ElementPositionId and Kind only notify.
 * Writing back covers just the five values the editor may change. GetObservedEntityIds reports the
 * model's own entity together with the return type, stereotype and element-position entities it
 * refers to.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>
	/// Binds this model to ClassNodeMethodViewData and enables every extended command kind.
	/// </summary>
	[ViewModel(typeof(ClassNodeMethodViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.All)]
	public class ClassNodeMethodViewModel : ValidatingViewModel
	{
		private string _signature;
		private string _returnTypeName;
		private string _name;
		private string _stereoTypeName;
		private EntityId _returnTypeId;
		private EntityId _stereoTypeId;
		private string _stereoTypeHierarchy;
		private long _position;
		private EntityId _elementPositionId;
		/// <summary>
		/// Kind is loaded from view data but never written back, so it is read-only from the
		/// editor's side.
		/// </summary>
		private MethodKind _kind;

		public ClassNodeMethodViewModel() : base()
		{

		}

		/// <summary>
		/// The command context is only this model's own EntityId.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			yield return this.EntityId;
		}

		/// <summary>
		/// On a real change the value is stored, every property is revalidated, and then Signature
		/// is announced; assigning an equal string does nothing at all.
		/// </summary>
		public string Signature
		{
			get { return _signature; }
			set
			{
				if (_signature != value)
				{
					string oldValue = _signature;
					_signature = value;
					Validate();
					FirePropertyChanged(nameof(this.Signature));
				}
			}
		}



		public string ReturnTypeName
		{
			get { return _returnTypeName; }
			set
			{
				if (_returnTypeName != value)
				{
					string oldValue = _returnTypeName;
					_returnTypeName = value;
					Validate();
					FirePropertyChanged(nameof(this.ReturnTypeName));
				}
			}
		}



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
		/// Store and Validate run on every assignment; PropertyChanged fires only when the ID
		/// really differs, ignoring version. Example: an old ID of null and a new ID of A fires; A
		/// replaced by A with a newer version stays silent.
		/// </summary>
		public EntityId ReturnTypeId
		{
			get { return _returnTypeId; }
			set
			{
				EntityId oldValue = _returnTypeId;
				_returnTypeId = value;
				Validate();
				if ((oldValue == null && _returnTypeId != null)
					 || (oldValue != null && oldValue.EqualsIgnoreVersion(_returnTypeId) == false))
					 FirePropertyChanged(nameof(this.ReturnTypeId));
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
		/// Runs all ten property checks in a fixed order, so one setter call refreshes the errors
		/// of every property.
		/// </summary>
		protected override void Validate()
		{
			ValidateSignature();
			ValidateReturnTypeName();
			ValidateName();
			ValidateStereoTypeName();
			ValidateReturnTypeId();
			ValidateStereoTypeId();
			ValidateStereoTypeHierarchy();
			ValidatePosition();
			ValidateElementPositionId();
			ValidateKind();
		}

		/// <summary>
		/// Passes a null error for Signature to SetValidationError; the other ValidateX methods
		/// follow this pattern for their own properties.
		/// </summary>
		private void ValidateSignature()
		{
			string validationError = null;

			SetValidationError(nameof(this.Signature), validationError);
		}

		private void ValidateReturnTypeName()
		{
			string validationError = null;

			SetValidationError(nameof(this.ReturnTypeName), validationError);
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

		private void ValidateReturnTypeId()
		{
			string validationError = null;

			SetValidationError(nameof(this.ReturnTypeId), validationError);
		}

		private void ValidateStereoTypeId()
		{
			string validationError = null;

			SetValidationError(nameof(this.StereoTypeId), validationError);
		}

		/// <summary>
		/// Assigns through the setters, so the editable properties each trigger a full Validate;
		/// Signature is applied after the IDs, so the last revalidation sees all of them set. A
		/// non-method ViewData fails the cast.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ClassNodeMethodViewData mappedViewData = (ClassNodeMethodViewData)viewData;
			ReturnTypeName = mappedViewData.ReturnTypeName;
			Name = mappedViewData.Name;
			StereoTypeName = mappedViewData.StereoTypeName;
			ReturnTypeId = mappedViewData.ReturnTypeId;
			StereoTypeId = mappedViewData.StereoTypeId;
			Signature = mappedViewData.Signature;
			StereoTypeHierarchy = mappedViewData.StereoTypeHierarchy;
			Position = mappedViewData.Position;
			ElementPositionId = mappedViewData.ElementPositionId;
			Kind = mappedViewData.Kind;
		}

		/// <summary>
		/// Writes back only the editable values; StereoTypeName, StereoTypeHierarchy, Position,
		/// ElementPositionId and Kind are left as the view data already holds them.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ClassNodeMethodViewData mappedViewData = (ClassNodeMethodViewData)viewData;
			mappedViewData.ReturnTypeName = ReturnTypeName;
			mappedViewData.Name = Name;
			mappedViewData.ReturnTypeId = ReturnTypeId;
			mappedViewData.StereoTypeId = StereoTypeId;
			mappedViewData.Signature = Signature;
		}

		/// <summary>
		/// Yields this model's EntityId first, then the return type, stereotype and
		/// element-position IDs, omitting any that are null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;

			if (ReturnTypeId != null)
				yield return ReturnTypeId;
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



		/// <summary>
		/// Internal, with no validation; it notifies only when the number actually changes.
		/// </summary>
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
		/// Same version-ignoring change test as ReturnTypeId, but the stored ID is not validated
		/// when it is set.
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
		/// The enum comparison means reassigning the current kind raises no notification.
		/// </summary>
		public MethodKind Kind
		{
			get { return _kind; }
			internal set
			{
				if (_kind != value)
				{
					_kind = value;
					FirePropertyChanged(nameof(this.Kind));
				}
			}
		}

		private void ValidateKind()
		{
			string validationError = null;

			SetValidationError(nameof(this.Kind), validationError);
		}
	}
}
