/*
 * Collects named strings, nested enums and one computed color for the VMXT-named features: display
 * suffixes, German and English yes/no texts, activity type identifiers, a setting group with its
 * key names, phase-name placeholder tokens, a review marker, a project type label and a tailoring
 * setting key. All members are reached through the type name, and none of them keep state.
 */
using System;

namespace Ixtevo.Objectif.Components.UtilsComponent.ISIConstants
{
    public sealed class VMXTConstants
    {
        public const string VMXT_ENGLISH_VERSION_EXT = " (English)";
        public const string VMXT_BAYERN_EXT = " (BY)";
        public const string BOOLEAN_TEXT_TRUE_GE = "Ja";
        public const string BOOLEAN_TEXT_FALSE_GE = "Nein";
        public const string BOOLEAN_TEXT_TRUE_EN = "Yes";
        public const string BOOLEAN_TEXT_FALSE_EN = "No";
        public const string WORDCONNECTION_XMLATTRIBUTE = "WordConnection";

        /// <summary>
        /// vt_SPICEAutomotive takes 1 implicitly, while vt_All and vt_None jump to 10 and 11, so
        /// the integers 2 to 9 match no member when cast to this enum.
        /// </summary>
        public enum isVMXTType { vt_VMXT = 0, vt_SPICEAutomotive, vt_All = 10, vt_None = 11 };
        public enum isVMXTMetaModelType { mm_Version_12 = 0, mm_Version_13 };
        public enum isProductDependencyTypeType { isCreate = 0, isContent, isTailoring };
        public enum isSequenceItemType { sit_DecisionGate = 0, sit_ProcedureModuleSpec, sit_Split, sit_Join };
        public enum isProcessComponentRShipType { isBasedOn = 0, isCanBeBasedOn = 1 };
        public enum isActivityGroupType { agt_None = 0, agt_ProjectStep, agt_Iteration, agt_ParallelSequenceComponent };
        // ## Do not change. Defined in Process Data.
        public const string ACTIVITYTYPE_ID_Design1 = "D1";
        public const string ACTIVITYTYPE_ID_Programming1 = "P1";
        public const string ACTIVITYTYPE_ID_Test_Task = "T3";
        public const string ACTIVITYTYPE_ID_Test_Requirement = "T4";
        public const string ACTIVITYTYPE_ID_Iteration = "IT";
        public const string ACTIVITYTYPE_ID_CreateBuild = "I1";

        // SETTINGS
        public const string VMXT_SETTINGGROUP = "VModellXT";
        /// <summary>
        /// These are const, so their text is copied into every compiled caller, and changing one
        /// needs those callers rebuilt to agree.
        /// </summary>
        public const string VMXT_SETTING_PROJECTSTEPNAME = "ProjectStepName";
        public const string VMXT_SETTING_PROJECTSTEPNAME_USERDEF = "UserDefProjectStepName";
        public const string VMXT_SETTING_HIDEPROCESSCOMPONENTS = "HideProcessComponents";
        public const string VMXT_SETTING_HIDEOPTIONQMACTIVITYFOLDER = "HideOptionCreateQMActivityFolder";
        public const string VMXT_PROJECTPHASENAME_PLACEHOLDER_NUMBER = "<No>";
        public const string VMXT_PROJECTPHASENAME_PLACEHOLDER_ID = "<ID>";
        public const string VMXT_PROJECTPHASENAME_PLACEHOLDER_NAME = "<Name>";

        public const string VMXT_PRODUCTINTEREST_REVIEWER = "Review";

        public const string BDR_ProjectType_RtS = "Request-to-Solution (RtS)";

        // Tailoring
        public const string VMXT_TAILORING_COPYCOREPROCESSPROJECTSETTINGS = "CopyCoreProcessProjectSettings";

        /// <summary>
        /// Being a property, it is recomputed on each read; Convert.ToInt32 returns the int literal
        /// unchanged, 14867663, with a zero top byte.
        /// </summary>
        public static int WIZARD_BACKCOLOR { get { return System.Convert.ToInt32(0xE2DCCF); } }//# E2DCCF
    }
}
