using System;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    /// <summary>
    /// Used to determine the language component that the language element belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class LanguageComponentNameAttribute : Attribute
    {
        /// <summary>
        /// The value of the attribute.
        /// </summary>
        public string Value { get; private set; }

        /// <summary>
        /// The value is stored as given; LC uses it as the key under which the component is
        /// registered and as the first part of each fully qualified language name.
        /// </summary>
        public LanguageComponentNameAttribute(string value)
        {
            this.Value = value;
        }
    }

    /// <summary>
    /// Used to determine the element type of a language element.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class LanguageElementTypeAttribute : Attribute
    {
        /// <summary>
        /// The value of the attribute.
        /// </summary>
        public Const.LanguageElementType Value { get; private set; }

        /// <summary>
        /// Only one element type can be assigned per class, because multiple use of this attribute
        /// is not allowed.
        /// </summary>
        public LanguageElementTypeAttribute(Const.LanguageElementType entityType)
        {
            this.Value = entityType;
        }
    }
}
