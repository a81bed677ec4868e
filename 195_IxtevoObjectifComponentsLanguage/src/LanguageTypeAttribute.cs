/*
 * Class-level attribute tagging a class with a LanguageType value, fixed by the constructor and
 * exposed read-only through Value.
 */
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using System;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    [AttributeUsage(AttributeTargets.Class)]
    public class LanguageTypeAttribute : Attribute
    {
        public LanguageType Value { get; private set; }

        public LanguageTypeAttribute(LanguageType value) {
            this.Value = value;
        }
    }

}
