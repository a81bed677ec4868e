using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// Viewmodel for the ViewData <see cref="BindingViewData"/>.
	/// </summary>
	[ViewModel(typeof(BindingViewData))]
    public class BindingViewModel : ValidatingViewModel
	{
        #region Name Property

        private string _name;

		/// <summary>
		/// Provides access to the binding name.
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
					FirePropertyChanged("Name");
				}
			}
		}
		#endregion

		private System.Nullable<bool> _contextIsSource;

		#region ContextIsSource Property

		/// <summary>
		/// Provides access to the binding context is source information.
		/// </summary>
		public System.Nullable<bool> ContextIsSource
		{
			get { return _contextIsSource; }
			set
			{
				if (_contextIsSource != value)
				{
					System.Nullable<bool> oldValue = _contextIsSource;
					_contextIsSource = value;

					Validate();
					FirePropertyChanged("ContextIsSource");
				}
			}
		}

		#endregion

		/// <summary>
		/// Creates a new instance of the <see cref="Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.BindingViewModel"/> class.
		/// </summary>
		public BindingViewModel()
		{

		}

		/// <summary>
		/// Performs a check for wellformedness of this viewmodel.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateContextIsSource();
			ValidateKey();
			ValidateRelationshipPropertyKind();
			ValidateDefaultValue();
			ValidateIsDefaultValueSet();
			ValidateDefaultValueType();
		}

		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);

		}

		private void ValidateContextIsSource()
		{
			string error = null;
			SetValidationError("ContextIsSource", error);

		}

		/// <summary>
		/// Fills the view model with the given ViewData.
		/// </summary>
		/// <param name="viewData">The ViewData create the view model with.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			BindingViewData bindingViewData = (BindingViewData)viewData;

			Name = bindingViewData.Name;
			ContextIsSource = bindingViewData.ContextIsSource;
			Key = bindingViewData.Key;
			RelationshipPropertyKind = bindingViewData.RelationshipPropertyKind;
			DefaultValue = bindingViewData.DefaultValue;
			IsDefaultValueSet = bindingViewData.IsDefaultValueSet;
			DefaultValueType = bindingViewData.DefaultValueType;

			// convert back to BindingSpecialDefaultValue
			var bindingSpecialDefaultValue = BindingSpecialDefaultValue.ConvertFromString(DefaultValue as string);
			if (bindingSpecialDefaultValue != null)
			{
				DefaultValue = bindingSpecialDefaultValue;
			}

			// replace placeholders in aribute value with language-dependent ones
			if (IsDefaultValueSet && DefaultValue is string)
			{
				DefaultValue = TextSnippetService.ConvertPlaceholdersToLocalizedPlaceholders((string)DefaultValue, null);
			}
		}

		/// <summary>
		/// Fills the given ViewData with data from this ViewModel.
		/// </summary>
		/// <param name="viewData">The ViewData to copy data into.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			BindingViewData bindingViewData = (BindingViewData)viewData;

			bindingViewData.Name = Name;
			bindingViewData.ContextIsSource = ContextIsSource;
			bindingViewData.Key = Key;
			bindingViewData.RelationshipPropertyKind = RelationshipPropertyKind;
			bindingViewData.DefaultValue = DefaultValue;
			bindingViewData.IsDefaultValueSet = IsDefaultValueSet;
			bindingViewData.DefaultValueType = DefaultValueType;
			// The special value is turned back into its string form before the placeholder step,
			// so it also goes through that step when IsDefaultValueSet is true.
			if (DefaultValue is BindingSpecialDefaultValue)
			{
				bindingViewData.DefaultValue = DefaultValue.ToString();
			}

			// replace placeholders in aribute value with language-independent ones
			if (bindingViewData.IsDefaultValueSet && bindingViewData.DefaultValue is string)
			{
				bindingViewData.DefaultValue = TextSnippetService.ConvertPlaceholdersFromLocalizedPlaceholders((string)bindingViewData.DefaultValue, null);
			}

		}
		/// <summary>
		/// Determines all entity ids to observe.
		/// </summary>
		/// <returns>All entities to observe.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}


		#region Key Property

		private string _key;

		/// <summary>
		/// Provides access to the binding key.
		/// </summary>
		public string Key
		{
			get { return _key; }
			set
			{
				if (_key != value)
				{
					string oldValue = _key;
					_key = value;

					Validate();
					FirePropertyChanged("Key");
				}
			}
		}

		/// <summary>
		/// Perform a validation of the key.
		/// </summary>
		private void ValidateKey()
		{
			string error = null;
			SetValidationError("Key", error);

		}

		#endregion


		/// <summary>
		/// Perform a validation of the RelationshipPropertyKind.
		/// </summary>
		private void ValidateRelationshipPropertyKind()
		{
			string error = null;
			SetValidationError("RelationshipPropertyKind", error);
		}


		#region DefaultValue Property

		private object _defaultValue;

		/// <summary>
		/// Provides access to the binding default value.
		/// </summary>
		public object DefaultValue
		{
			get { return _defaultValue; }
			set
			{
				// This is a reference comparison on object, so equal boxed values such as two
				// separate boxed 5s still count as a change and raise the event.
				if (_defaultValue != value)
				{
					object oldValue = _defaultValue;
					_defaultValue = value;

					Validate();
					FirePropertyChanged("DefaultValue");
				}
			}
		}


		/// <summary>
		/// Perform a validation of the binding default value
		/// </summary>
		private void ValidateDefaultValue()
		{
			string error = null;
			SetValidationError("DefaultValue", error);
		}

		#endregion


		private bool _isDefaultValueSet;

		#region IsDefaultValueSet Property

		/// <summary>
		/// Provides access to the information whether the default value is explicitly set
		/// </summary>
		public bool IsDefaultValueSet
		{
			get { return _isDefaultValueSet; }
			set
			{
				if (_isDefaultValueSet != value)
				{
					bool oldValue = _isDefaultValueSet;
					_isDefaultValueSet = value;

					Validate();
					FirePropertyChanged("IsDefaultValueSet");
				}
			}
		}

		/// <summary>
		/// Perform a validation of the binding default value is set information
		/// </summary>
		private void ValidateIsDefaultValueSet()
		{
			string error = null;
			SetValidationError("IsDefaultValueSet", error);
		}

		#endregion


		private string _defaultValueType;

		#region DefaultValueType Property

		/// <summary>
		/// Provides access to the type why the default value is explicitly set
		/// </summary>
		public string DefaultValueType
		{
			get { return _defaultValueType; }
			set
			{
				if (_defaultValueType != value)
				{
					string oldValue = _defaultValueType;
					_defaultValueType = value;

					Validate();
					FirePropertyChanged("DefaultValueType");
				}
			}
		}

		/// <summary>
		/// Perform a validation of the type why the default value is set
		/// </summary>
		private void ValidateDefaultValueType()
		{
			string error = null;
			SetValidationError("DefaultValueType", error);
		}
		#endregion
		#region RelationshipPropertyKind Property
		private Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.RelationshipPropertyKind _relationshipPropertyKind;

		/// <summary>
		/// Provides access to the relationship property kind.
		/// </summary>
		public Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.RelationshipPropertyKind RelationshipPropertyKind
		{
			get { return _relationshipPropertyKind; }
			set
			{
				if (_relationshipPropertyKind != value)
				{
					Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums.RelationshipPropertyKind oldValue = _relationshipPropertyKind;
					_relationshipPropertyKind = value;

					Validate();
					FirePropertyChanged("RelationshipPropertyKind");
				}
			}
		}
		#endregion
	}
}
