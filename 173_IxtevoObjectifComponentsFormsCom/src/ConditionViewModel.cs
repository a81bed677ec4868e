using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// The ConditionViewModel is of type ValidatingViewModel
	/// </summary>
	[ViewModel(typeof(ConditionViewData))]
	public class ConditionViewModel : ValidatingViewModel
	{
		#region Fields

		private object _valueToSet;
		private string _boundPropertyName;
		private object _valueToCompare;
		private ConditionOperatorKind _operator;

		#endregion

		#region Customizable Properties

		/// <summary>
		/// Gets and sets the ValueToSet property
		/// </summary>
		public object ValueToSet
		{
			get
			{
				return _valueToSet;
			}
			set
			{
				
				// The != here compares object references, so a boxed value equal to the current
				// one, such as a new boxed 5 against a stored 5, still counts as a change and
				// raises a notification.
				if (_valueToSet != value)
				{
					object oldValue = _valueToSet;
					_valueToSet = value;
					Validate();
					FirePropertyChanged("ValueToSet");
				}
			}
		}

		/// <summary>
		/// Gets and sets the BoundPropertyName property
		/// </summary>
		public string BoundPropertyName
		{
			get
			{
				return _boundPropertyName;
			}
			set
			{
				
				// This is string value equality, unlike the object comparisons on ValueToSet and
				// ValueToCompare.
				if (_boundPropertyName != value)
				{
					string oldValue = _boundPropertyName;
					_boundPropertyName = value;
					Validate();
					FirePropertyChanged("BoundPropertyName");
				}
			}
		}

		/// <summary>
		/// Gets and sets the ValueToCompare property
		/// </summary>
		public object ValueToCompare
		{
			get
			{
				return _valueToCompare;
			}
			set
			{
				
				// The comparison works by reference in the same way as for ValueToSet, so a boxed
				// value equal to the old one still counts as a change.
				if (_valueToCompare != value)
				{
					object oldValue = _valueToCompare;
					_valueToCompare = value;
					Validate();
					FirePropertyChanged("ValueToCompare");
				}
			}
		}

		/// <summary>
		/// Gets and sets the Operator property
		/// </summary>
		public ConditionOperatorKind Operator
		{
			get
			{
				return _operator;
			}
			set
			{
				
				if (_operator != value)
				{
					ConditionOperatorKind oldValue = _operator;
					_operator = value;
					Validate();
					FirePropertyChanged("Operator");
				}
			}
		}

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public ConditionViewModel()
		{
		}

		#region Validation

		/// <summary>
		/// Validates the entire ViewModel
		/// </summary>
		protected override void Validate()
		{
			// Unlike the control view models, this Validate does not call base.Validate, so only
			// these four properties are checked.
			this.ValidateValueToSet();
			this.ValidateBoundPropertyName();
			this.ValidateValueToCompare();
			this.ValidateOperator();
		}

		/// <summary>
		/// Validates the ValueToSet property
		/// </summary>
		private void ValidateValueToSet()
		{
			string validationError = null;
			this.SetValidationError("ValueToSet", validationError);
		}

		/// <summary>
		/// Validates the BoundPropertyName property
		/// </summary>
		private void ValidateBoundPropertyName()
		{
			string validationError = null;
			this.SetValidationError("BoundPropertyName", validationError);
		}

		/// <summary>
		/// Validates the ValueToCompare property
		/// </summary>
		private void ValidateValueToCompare()
		{
			string validationError = null;
			this.SetValidationError("ValueToCompare", validationError);
		}

		/// <summary>
		/// Validates the Operator property
		/// </summary>
		private void ValidateOperator()
		{
			string validationError = null;
			this.SetValidationError("Operator", validationError);
		}
		#endregion

		#region Conversion

		/// <summary>
		/// Copies all stored ViewData items to the ViewModel
		/// </summary>
		/// <param name="viewData">Source ViewData containing the item values</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The base copy is not called, so only these four values are loaded from the view
			// data. The cast throws if the view data is of another type.
			ConditionViewData typedViewData = (ConditionViewData)viewData;
			this.ValueToSet = typedViewData.ValueToSet;
			this.BoundPropertyName = typedViewData.BoundPropertyName;
			this.ValueToCompare = typedViewData.ValueToCompare;
			this.Operator = typedViewData.Operator;
		}

		/// <summary>
		/// Copies all stored ViewModel items to the given ViewData instance.
		/// </summary>
		/// <param name="viewData">ViewData to be updated.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			ConditionViewData typedViewData = (ConditionViewData)viewData;
			typedViewData.ValueToSet = this.ValueToSet;
			typedViewData.BoundPropertyName = this.BoundPropertyName;
			typedViewData.ValueToCompare = this.ValueToCompare;
			typedViewData.Operator = this.Operator;
		}

		/// <summary>
		/// Gets all EntityIds observed by the ViewModel and all core ViewModels.
		/// </summary>
		/// <returns>All observed EntityIds.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// This yields only its own id and does not merge in the ids from the base class.
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
		#endregion

		/// <summary>
		/// Indicates whether the designer hosting this ViewModel instance is in read-only mode.
		/// </summary>
		internal bool IsDesignerReadOnly => (TopMostViewModel as FormDesignerWindowModel)?.IsReadOnly ?? false;
	}
}
