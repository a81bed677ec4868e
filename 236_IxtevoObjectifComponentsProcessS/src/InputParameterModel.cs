using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels
{
	/// <summary>
	/// Class representing an <see cref="InputParameterData"/> ViewModel object.
	/// </summary>
	[ViewModel(typeof(InputParameterData))]
	public class InputParameterModel : ValidatingViewModel
	{
		#region Private Fields
		/// <summary>
		/// the InputParameters ID
		/// </summary>
		private string _id;

		/// <summary>
		/// the InputParameters Value
		/// </summary>
		private object _value;

		/// <summary>
		/// the InputParameters Type
		/// </summary>
		private InputParameterType _type;
		#endregion

		#region Getters/Setters
		/// <summary>
		/// Id of the value definition
		/// </summary>
		public string Id 
		{
			get 
			{
				return _id;
			}
			set 
			{ 
				if(_id != value)
				{
					var oldValue = _id; 
					_id = value;
					// ReSharper disable ExplicitCallerInfoArgument
					Validate();
					FirePropertyChanged("Id");
					// ReSharper restore ExplicitCallerInfoArgument
				}
			}
		}

		/// <summary>
		/// Value of the parameter definition
		/// </summary>
		public object Value 
		{
			get 
			{
				return _value;
			}
			set 
			{ 
				// Reference comparison on object: a boxed value equal to the current one still
				// counts as a change and reruns enum selection and validation.
				if(_value != value)
				{
					var oldValue = _value; 
					_value = value;
					HandleSelectEnumValues();
					// ReSharper disable ExplicitCallerInfoArgument
					Validate();
					FirePropertyChanged("Value");
					// ReSharper restore ExplicitCallerInfoArgument
				}
			}
		}

		/// <summary>
		/// handle enum values for configuration parameters
		/// </summary>
		private void HandleSelectEnumValues()
		{
			// Only a string value is split into enum values; any other value type leaves
			// enumValues null, which deselects every enum entry below.
			string concatValues = Value as string;

			string[] enumValues = null;

			if(concatValues != null)
			{
				// Values are stored as one string joined by '¶'; each piece is compared whole
				// against an entry's Value, so "A¶B" selects entries "A" and "B" and nothing else.
				enumValues = concatValues.Split('¶');
			}
			// get ConfigurationTypeModel for value list of EnumValues Parameter
			var vmParent = ParentViewModel as ProcessConfigurationTypeModel;

			// Without a ProcessConfigurationTypeModel parent there is no enum list to update, so
			// the value is kept but no selection changes.
			if(vmParent == null)
			{
				return;
			}

			// get the ContextEntityParameter
			var contextEntityParameter = vmParent.StaticParameterList.FirstOrDefault(para => para.Id == "ContextEntity");

			if(contextEntityParameter == null || contextEntityParameter.SelectedValue == null)
			{
				return;
			}

			// get the PropertyParameter
			var propertyParameter = contextEntityParameter.SelectedValue.SubParameter.FirstOrDefault(list => list.Id == "Property");

			// return if not an enum
			if(propertyParameter == null || propertyParameter.SelectedValue == null || (propertyParameter.SelectedValue.ValueKind != ConfigurationParameterValueKind.Enum
				&& propertyParameter.SelectedValue.ValueKind != ConfigurationParameterValueKind.UserDefinedEnum
				&& propertyParameter.SelectedValue.ValueKind != ConfigurationParameterValueKind.RawEnum))
			{
				return;
			}

			// get the EnumValues
			var enumValuesParameter = propertyParameter.SelectedValue.SubParameter.FirstOrDefault(para => para.Id == "EnumValues");

			if(enumValuesParameter == null)
			{
				return;
			}

			// select concatenated values
			foreach(var staticParameterListValue in enumValuesParameter.StaticParameterListValues)
			{
				// Every entry is rewritten, so entries missing from the new value are deselected,
				// and a null or non-string value clears them all.
				staticParameterListValue.IsSelected = enumValues != null && enumValues.Contains(staticParameterListValue.Value);
			}
		}
		#endregion

		#region Validation

		/// <summary>
		/// This method checks the state of all properties and sets single validation errors.
		/// </summary>
		protected override void Validate()
		{
			ValidateId();
			ValidateValue();
			ValidateType();
		}

		/// <summary>
		///   Perform the validation of the <see cref="Id"/> property and set error s.
		/// </summary>
		private void ValidateId()
		{
			string errorText = null;
			SetValidationError("Id", errorText);
		}

		/// <summary>
		///   Perform the validation of the <see cref="Value"/> property and set error s.
		/// </summary>
		private void ValidateValue()
		{
			string errorText = null;
			SetValidationError("Value", errorText);
		}
		#endregion

		#region ViewModel/ViewData copying

		/// <summary>
		/// Copies the data of the given view data to this view model.
		/// </summary>
		/// <param name="viewData">The view data from which to copy the properties from.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var inputParameterViewData = (InputParameterData)viewData;

			Id = inputParameterViewData.Id;
			Value = inputParameterViewData.Value;
			Type = inputParameterViewData.Type;
		}

		/// <summary>
		/// Copies the data of this view model to the given view data.
		/// </summary>
		/// <param name="viewData">The view data to copy the properties to.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			var inputParameterViewData = (InputParameterData)viewData;

			inputParameterViewData.Id = Id;
			inputParameterViewData.Value = Value;
			inputParameterViewData.Type = Type;
		}

		/// <summary>
		/// Gets the entity-ids of entities contained in this view model that should be observered for changes when the view model is an active instance.
		/// </summary>
		/// <returns>An enumerable of entity-ids that should be observed.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="InputParameterModel"/> class.
		/// </summary>
		public InputParameterModel()
		{
		}

		/// <summary>
		/// Type
		/// </summary>
		public InputParameterType Type
		{
			get
			{
				return _type;
			}
			set
			{
				if(_type != value)
				{
					var oldValue = _type;
					_type = value;
					// ReSharper disable ExplicitCallerInfoArgument
					Validate();
					FirePropertyChanged("Type");
					// ReSharper restore ExplicitCallerInfoArgument
				}
			}
		}
		#endregion

		#region Validation

		/// <summary>
		///   Perform the validation of the <see cref="Type"/> property and set error s.
		/// </summary>
		private void ValidateType()
		{
			string errorText = null;
			SetValidationError("Type", errorText);
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Save parameter to configuration Type.
		/// </summary>
		/// <param name="configurationType"><see cref="ConfigurationType"/> to save the parameter</param>
		public void SaveParameter(ConfigurationType configurationType)
		{
			// save parameter
			var parameter = new Parameter
			{
				Id = _id
			};

			// A null value is not written at all, so the parameter is missing from the
			// configuration rather than saved as empty.
			if(Value == null)
			{
				return;
			}

			if (Type == InputParameterType.CDataText)
			{
				var values = Value as string;
				if (!String.IsNullOrEmpty(values))
				{
					// CDataText is wrapped so the text can hold markup; LoadParameter strips
					// exactly this wrapper again.
					parameter.Value = $"<![CDATA[{values}]]>";
				}
				else
				{
					// An empty string is still saved as an empty CDATA section, so it differs from
					// a null value, which is skipped.
					parameter.Value = "<![CDATA[]]>";
				}
			}
			else
			{
				parameter.Value = Value;
			}

			// add parameter
			configurationType.Parameter.Add(parameter);
		}

		/// <summary>
		/// Save parameter to sub-paremter.
		/// </summary>
		/// <param name="parameter"><see cref="Parameter"/> parameter to save the sub-parmater in</param>
		public void SaveSubParameter(Parameter parameter)
		{
			// save parameter
			var subParameter = new Parameter
			{
				Id = _id,
				Value = Value
			};

			// add parameter
			parameter.SubParameter.Add(subParameter);
		}

		/// <summary>
		/// Loads a parameter into the model.
		/// </summary>
		/// <param name="parameter">The parameter to load.</param>
		public void LoadParameter(Parameter parameter)
		{
			// Type must already be set before loading, otherwise a CDATA value is read as plain
			// text and keeps its wrapper.
			if (Type == InputParameterType.CDataText)
			{
				var stringValue = parameter.Value as string;
				// remove cdata tags
				if (!String.IsNullOrEmpty(stringValue) && stringValue.StartsWith("<![CDATA[") && stringValue.EndsWith("]]>"))
				{
					// 9 is the length of "<![CDATA[" and 12 that plus "]]>"; "<![CDATA[ab]]>"
					// (length 14) yields Substring(9, 2) = "ab".
					Value = stringValue.Substring(9, stringValue.Length - 12);
				}
			}
			else
			{
				Value = parameter.Value;
			}
		}
		#endregion
		#region Clone

		/// <summary>
		/// Assigns the fields directly, so the copy runs no validation, enum selection or change
		/// notification, and the value is shared by reference.
		/// </summary>
		public object Clone()
		{
			return new InputParameterModel
			{
				_type = _type,
				_id = _id,
				_value = _value
			};
		}
		#endregion
	}
}
