/*
 * Class-level attribute carrying a language's identifier Value and a separate DisplayValue, both
 * set once by the constructor and read-only afterwards.
 */
using System;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    [AttributeUsage(AttributeTargets.Class)]
    public class LanguageNameAttribute : Attribute
    {
        public string Value { get; private set; }
        public string DisplayValue { get; private set; }

        public LanguageNameAttribute(string value, string displayValue) {
            this.Value = value;
            this.DisplayValue = displayValue;
        }
    }
}
