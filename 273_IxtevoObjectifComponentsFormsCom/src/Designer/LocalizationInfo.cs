/*
 * Pairs a culture with a localized value. An enum value is stored as its name string and flagged
 * with IsEnumValue.
 */
using System;
using System.Globalization;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.Designer
{
	[Serializable]
	public class LocalizationInfo
	{
		private readonly CultureInfo _culture;
		private object _value;
		private readonly bool _isEnumValue;

		public LocalizationInfo(CultureInfo culture, object value)
		{
			_culture = culture;
			_value = value;
			_isEnumValue = false;
		}

		/// <summary>
		/// Overload resolution prefers this constructor for enum arguments. The value must not be
		/// null, because ToString is called on it.
		/// </summary>
		public LocalizationInfo(CultureInfo culture, Enum value)
		{
			_culture = culture;
			_value = value.ToString();
			_isEnumValue = true;
		}

		public CultureInfo Culture => _culture;

		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		public bool IsEnumValue => _isEnumValue;
	}
}
