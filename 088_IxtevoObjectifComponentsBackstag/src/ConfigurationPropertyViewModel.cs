/*
 * Holds the editable state of one configuration property for the view layer: its name, question,
 * tooltip, type, position, text format, allowed enum values, context ids and a value in one of
 * five typed slots (text, long, double, bool, date/time). CopyFromViewData fills the properties
 * from a ConfigurationPropertyViewData, and CopyToViewData writes them back field for field, so
 * both methods must list the same fourteen properties. Each setter that receives a new value
 * stores it, reruns Validate over all fourteen checks, and then raises PropertyChanged with the
 * property's name. Each check passes a null message to SetValidationError under its property's
 * name.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Interfaces;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	/// <summary>
	/// The attribute pairs this view model with ConfigurationPropertyViewData, which is the type
	/// both copy methods cast their argument to. Passing any other ViewData type makes those casts
	/// throw InvalidCastException.
	/// </summary>
	[ViewModel(typeof(ConfigurationPropertyViewData))]
	public class ConfigurationPropertyViewModel: ValidatingViewModel, IConfigurationPlaceholderItemViewModel
	{
		/// <summary>
		/// Allowed enum values, stored as the list instance that is assigned.
		/// </summary>
		private List<string> _availableEnumValues;
		public List<string> AvailableEnumValues
		{
			get
			{
				return _availableEnumValues;
			}
			set
			{
				// Lists compare by reference here. Assigning a new list with the same items counts
				// as a change, while adding to the current list in place never reaches this setter
				// and raises no notification.
				if (_availableEnumValues != value)
				{
					List<string> oldValue = _availableEnumValues;

					_availableEnumValues = value;
					// Validation runs before the notification, so PropertyChanged handlers already
					// see validation results for the new value.
					Validate();
					FirePropertyChanged("AvailableEnumValues");
				}
			}
		}
		
		/// <summary>
		/// Guid ids given as context; like AvailableEnumValues, they compare by reference in the
		/// setter.
		/// </summary>
		private List<Guid> _contextOrganizationsOrProjects;
		public List<Guid> ContextOrganizationsOrProjects
		{
			get
			{
				return _contextOrganizationsOrProjects;
			}
			set
			{
				if (_contextOrganizationsOrProjects != value)
				{
					List<Guid> oldValue = _contextOrganizationsOrProjects;

					_contextOrganizationsOrProjects = value;
					Validate();
					FirePropertyChanged("ContextOrganizationsOrProjects");
				}
			}
		}
		
		private LargeTextFormat _largeTextFormat;
		
		public LargeTextFormat LargeTextFormat
		{
			get
			{
				return _largeTextFormat;
			}
			set
			{
				// Enum values compare by value, so reassigning the current member is ignored.
				if (_largeTextFormat != value)
				{
					LargeTextFormat oldValue = _largeTextFormat;

					_largeTextFormat = value;
					Validate();
					FirePropertyChanged("LargeTextFormat");
				}
			}
		}
		
		private string _name;
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// String != compares contents, so assigning an equal string raises no
				// notification; null and the empty string count as different values.
				if (_name != value)
				{
					string oldValue = _name;

					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		
		private long _position;
		/// <summary>
		/// No range is enforced on Position, since ValidatePosition passes a null message.
		/// </summary>
		public long Position
		{
			get
			{
				return _position;
			}
			set
			{
				if (_position != value)
				{
					long oldValue = _position;

					_position = value;
					Validate();
					FirePropertyChanged("Position");
				}
			}
		}
		
		private PropertyTypeType _propertyType;
		public PropertyTypeType PropertyType
		{
			get
			{
				return _propertyType;
			}
			set
			{
				if (_propertyType != value)
				{
					PropertyTypeType oldValue = _propertyType;

					_propertyType = value;
					Validate();
					FirePropertyChanged("PropertyType");
				}
			}
		}
		
		private string _question;
		public string Question
		{
			get
			{
				return _question;
			}
			set
			{
				if (_question != value)
				{
					string oldValue = _question;

					_question = value;
					Validate();
					FirePropertyChanged("Question");
				}
			}
		}
		
		private bool _requestReplacement;
		public bool RequestReplacement
		{
			get
			{
				return _requestReplacement;
			}
			set
			{
				if (_requestReplacement != value)
				{
					bool oldValue = _requestReplacement;

					_requestReplacement = value;
					Validate();
					FirePropertyChanged("RequestReplacement");
				}
			}
		}
		
		private string _toolTip;
		public string ToolTip
		{
			get
			{
				return _toolTip;
			}
			set
			{
				if (_toolTip != value)
				{
					string oldValue = _toolTip;

					_toolTip = value;
					Validate();
					FirePropertyChanged("ToolTip");
				}
			}
		}
		
		/// <summary>
		/// The five ValueAs properties are independent nullable slots, and nothing in this class
		/// ties which of them is filled to PropertyType.
		/// </summary>
		private bool? _valueAsBool;
		public bool? ValueAsBool
		{
			get
			{
				return _valueAsBool;
			}
			set
			{
				if (_valueAsBool != value)
				{
					bool? oldValue = _valueAsBool;

					_valueAsBool = value;
					Validate();
					FirePropertyChanged("ValueAsBool");
				}
			}
		}
		
		private DateTime? _valueAsDateTime;
		public DateTime? ValueAsDateTime
		{
			get
			{
				return _valueAsDateTime;
			}
			set
			{
				if (_valueAsDateTime != value)
				{
					DateTime? oldValue = _valueAsDateTime;

					_valueAsDateTime = value;
					Validate();
					FirePropertyChanged("ValueAsDateTime");
				}
			}
		}
		
		private double? _valueAsDouble;
		public double? ValueAsDouble
		{
			get
			{
				return _valueAsDouble;
			}
			set
			{
				// The lifted != treats null versus a number as a change. Assigning NaN over NaN
				// also counts as a change every time, because NaN != NaN is true.
				if (_valueAsDouble != value)
				{
					double? oldValue = _valueAsDouble;

					_valueAsDouble = value;
					Validate();
					FirePropertyChanged("ValueAsDouble");
				}
			}
		}
		
		private long? _valueAsLong;
		public long? ValueAsLong
		{
			get
			{
				return _valueAsLong;
			}
			set
			{
				if (_valueAsLong != value)
				{
					long? oldValue = _valueAsLong;

					_valueAsLong = value;
					Validate();
					FirePropertyChanged("ValueAsLong");
				}
			}
		}
		
		private string _valueAsText;
		public string ValueAsText
		{
			get
			{
				return _valueAsText;
			}
			set
			{
				if (_valueAsText != value)
				{
					string oldValue = _valueAsText;

					_valueAsText = value;
					Validate();
					FirePropertyChanged("ValueAsText");
				}
			}
		}
		/// <summary>
		/// Fills every property through its public setter, so each value that differs from the
		/// current one triggers Validate and a PropertyChanged event. Values equal to the current
		/// ones are skipped. If all fourteen differ, Validate runs fourteen times, making 14 × 14 =
		/// 196 SetValidationError calls.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ConfigurationPropertyViewData theConfigurationPropertyViewData = (ConfigurationPropertyViewData)viewData;
			
			Name = theConfigurationPropertyViewData.Name;
			RequestReplacement = theConfigurationPropertyViewData.RequestReplacement;
			Question = theConfigurationPropertyViewData.Question;
			ToolTip = theConfigurationPropertyViewData.ToolTip;
			ContextOrganizationsOrProjects = theConfigurationPropertyViewData.ContextOrganizationsOrProjects;
			PropertyType = theConfigurationPropertyViewData.PropertyType;
			ValueAsText = theConfigurationPropertyViewData.ValueAsText;
			ValueAsLong = theConfigurationPropertyViewData.ValueAsLong;
			ValueAsDouble = theConfigurationPropertyViewData.ValueAsDouble;
			ValueAsBool = theConfigurationPropertyViewData.ValueAsBool;
			ValueAsDateTime = theConfigurationPropertyViewData.ValueAsDateTime;
			Position = theConfigurationPropertyViewData.Position;
			AvailableEnumValues = theConfigurationPropertyViewData.AvailableEnumValues;
			LargeTextFormat = theConfigurationPropertyViewData.LargeTextFormat;
		}
		
		/// <summary>
		/// Writes the current values onto the given view data in the same order that
		/// CopyFromViewData reads them, with no validation step.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			ConfigurationPropertyViewData theConfigurationPropertyViewData = (ConfigurationPropertyViewData)viewData;
			
			theConfigurationPropertyViewData.Name = Name;
			theConfigurationPropertyViewData.RequestReplacement = RequestReplacement;
			theConfigurationPropertyViewData.Question = Question;
			theConfigurationPropertyViewData.ToolTip = ToolTip;
			theConfigurationPropertyViewData.ContextOrganizationsOrProjects = ContextOrganizationsOrProjects;
			theConfigurationPropertyViewData.PropertyType = PropertyType;
			theConfigurationPropertyViewData.ValueAsText = ValueAsText;
			theConfigurationPropertyViewData.ValueAsLong = ValueAsLong;
			theConfigurationPropertyViewData.ValueAsDouble = ValueAsDouble;
			theConfigurationPropertyViewData.ValueAsBool = ValueAsBool;
			theConfigurationPropertyViewData.ValueAsDateTime = ValueAsDateTime;
			theConfigurationPropertyViewData.Position = Position;
			theConfigurationPropertyViewData.AvailableEnumValues = AvailableEnumValues;
			theConfigurationPropertyViewData.LargeTextFormat = LargeTextFormat;
		}
		
		/// <summary>
		/// Iterator method that yields this model's EntityId once when it is set and yields an
		/// empty sequence when it is null. The check runs only when the caller enumerates the
		/// result.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}
		/// <summary>
		/// Runs all fourteen property checks in a fixed order. Every setter calls this, so a change
		/// to one property rechecks all of them.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateRequestReplacement();
			ValidateQuestion();
			ValidateToolTip();
			ValidateContextOrganizationsOrProjects();
			ValidatePropertyType();
			ValidateValueAsText();
			ValidateValueAsLong();
			ValidateValueAsDouble();
			ValidateValueAsBool();
			ValidateValueAsDateTime();
			ValidatePosition();
			ValidateAvailableEnumValues();
			ValidateLargeTextFormat();
		}
		/// <summary>
		/// Each check below passes a null message for its property name to SetValidationError. A
		/// rule for a property goes into the matching method, ahead of that call.
		/// </summary>
		private void ValidateAvailableEnumValues()
		{
			
			string errorMessage = null;
			SetValidationError("AvailableEnumValues", errorMessage);
		}
		private void ValidateContextOrganizationsOrProjects()
		{
			
			string errorMessage = null;
			SetValidationError("ContextOrganizationsOrProjects", errorMessage);
		}
		private void ValidateLargeTextFormat()
		{
			
			string errorMessage = null;
			SetValidationError("LargeTextFormat", errorMessage);
		}
		private void ValidateName()
		{
			
			string errorMessage = null;
			SetValidationError("Name", errorMessage);
		}
		private void ValidatePosition()
		{
			
			string errorMessage = null;
			SetValidationError("Position", errorMessage);
		}
		private void ValidatePropertyType()
		{
			
			string errorMessage = null;
			SetValidationError("PropertyType", errorMessage);
		}
		private void ValidateQuestion()
		{
			
			string errorMessage = null;
			SetValidationError("Question", errorMessage);
		}
		private void ValidateRequestReplacement()
		{
			
			string errorMessage = null;
			SetValidationError("RequestReplacement", errorMessage);
		}
		private void ValidateToolTip()
		{
			
			string errorMessage = null;
			SetValidationError("ToolTip", errorMessage);
		}
		private void ValidateValueAsBool()
		{
			
			string errorMessage = null;
			SetValidationError("ValueAsBool", errorMessage);
		}
		private void ValidateValueAsDateTime()
		{
			
			string errorMessage = null;
			SetValidationError("ValueAsDateTime", errorMessage);
		}
		private void ValidateValueAsDouble()
		{
			
			string errorMessage = null;
			SetValidationError("ValueAsDouble", errorMessage);
		}
		private void ValidateValueAsLong()
		{
			
			string errorMessage = null;
			SetValidationError("ValueAsLong", errorMessage);
		}
		private void ValidateValueAsText()
		{
			
			string errorMessage = null;
			SetValidationError("ValueAsText", errorMessage);
		}
		/// <summary>
		/// Explicit interface implementation: InstanceId is reachable only through
		/// IConfigurationPlaceholderItemViewModel and returns the base class value unchanged.
		/// </summary>
		long IConfigurationPlaceholderItemViewModel.InstanceId
		{
			get { return base.InstanceId; }
		}
	}
}


#pragma warning restore 1591
