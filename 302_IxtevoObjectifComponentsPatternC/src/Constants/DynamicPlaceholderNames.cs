/*
 * Constant names of dynamic placeholders; each key starts with "$" and is paired with a fallback
 * value that is the same text without the dollar sign.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Constants {
    using System;

    public class DynamicPlaceholderNames {

        /// <summary>
        /// These are compile-time constants, so any assembly that uses them must be recompiled
        /// after a change.
        /// </summary>
        public const String ContextEntityNamePlaceholderKey = "$contextName";

        public const String ContextEntityNamePlaceholderFallbackValue = "contextName";

		public const String ContextParentEntityNamePlaceholderKey = "$contextParentName";

        public const String ContextParentEntityNamePlaceholderFallbackValue = "contextParentName";

        public const String TargetEntityNamePlaceholderKey = "$targetName";

        public const string TargetEntityNamePlaceholderFallbackValue = "targetName";
    }
}
