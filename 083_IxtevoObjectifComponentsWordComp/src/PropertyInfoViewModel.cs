/*
 * Carries a key, a value and a display name. The constructor also pairs the same key and value as
 * ContextExpression.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
	public class PropertyInfoViewModel
	{
		public KeyValuePair<string, string> ContextExpression { get; set; }

		public PropertyInfoViewModel(string key, string value, string displayName)
		{
			this.ContextExpression = new KeyValuePair<string, string>(key, value);
			this.Key = key;
			this.Value = value;
			this.DisplayName = displayName;
		}

		public string DisplayName { get; private set; }

		public string Key { get; private set; }

		public string Value { get; private set; }
	}
}
