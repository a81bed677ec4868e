/*
 * Represents one value of an enum property type, a name and a position, copied from and back to
 * EnumPropertyTypeValueViewData. Each setter reruns Validate before FirePropertyChanged, so
 * validation state is updated before listeners hear of the change. When Name changes to or from
 * empty, the setter calls the parent EnumPropertyTypeViewModel, which then keeps exactly one
 * empty-named value in its list.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(EnumPropertyTypeValueViewData))]
	public class EnumPropertyTypeValueViewModel : ValidatingViewModel
	{
		#region Constructor

		public EnumPropertyTypeValueViewModel()
		{
		}

		#endregion

		#region View data methods

		protected override void CopyFromViewData(ViewData viewData)
		{
			var enumPropertyTypeValueViewData = (EnumPropertyTypeValueViewData)viewData;

			Name = enumPropertyTypeValueViewData.Name;
			Position = enumPropertyTypeValueViewData.Position;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		#endregion

		#region Validations

		protected override void Validate()
		{
			ValidateName();
			ValidatePosition();
		}

		/// <summary>
		/// Passes a null message, so the name carries no validation error; ValidatePosition does
		/// the same for Position.
		/// </summary>
		private void ValidateName()
		{
			string message = null;
			SetValidationError("Name", message);
		}

		#endregion

		#region Save

		protected override void CopyToViewData(ViewData viewData)
		{
			var enumPropertyTypeValueViewData = (EnumPropertyTypeValueViewData)viewData;

			enumPropertyTypeValueViewData.Name = Name;
			enumPropertyTypeValueViewData.Position = Position;
		}

		#endregion

		#region Properties

		public override bool IsValid
		{
			get
			{
				PropagateDialogValidation();
				return base.IsValid;
			}
		}

		/// <summary>
		/// Unlike IsValid, this skips PropagateDialogValidation; the parent's
		/// SelfAndChildrenAreValid reads it for each value.
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			get
			{
				return base.IsValid;
			}
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					// The name is stored first so that the parent's scan sees it. Example: going
					// from empty to "Red" leaves no blank entry, so the parent appends one. Going
					// from "Red" to empty may leave two blank entries, so the extra one is
					// removed. Going from "Red" to "Blue" skips the call.
					if (string.IsNullOrEmpty(oldValue) || string.IsNullOrEmpty(value))
					{
						var enumPropertyTypeViewModel = ParentViewModel as EnumPropertyTypeViewModel;
						if (enumPropertyTypeViewModel != null)
						{
							enumPropertyTypeViewModel.ExtendEnumValueCollection();
						}
					}

					Validate();

					FirePropertyChanged("Name");
				}
			}
		}

		private long _position;
		public long Position
		{
			get { return _position; }
			set
			{
				if (_position != value)
				{
					_position = value;

					Validate();

					FirePropertyChanged("Position");
				}
			}
		}
		private void ValidatePosition()
		{
			string message = null;
			SetValidationError("Position", message);
		}

		#endregion
	}
}
