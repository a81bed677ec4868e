/*
 * Holds a setting for target and stereotype selection: a name, the context stereotype name, flags
 * for selectable options, whether the target is used for selection, the stereotype hierarchies a
 * target accepts, and a negated open-dialog flag.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectTargetAndStereoTypeSettingViewData : RiaFramework.RiaViewData.ViewData
    {
        [DataMember] public string Name { get; set; }

        [DataMember] public string ContextStereoTypeName { get; set; }

        [DataMember] public bool IsStereoTypeSelectable { get; set; }

        [DataMember] public bool IsReferenceTargetSelectable { get; set; }

        [DataMember] public bool IsMultiProjectTargetSelectable { get; set; }
        [DataMember] public bool IsIgnoreRequirementDoublesSelectable { get; set; }
        [DataMember] public bool UseTargetForSelection { get; set; }

        /// <summary>
        /// Null until assigned.
        /// </summary>
        [DataMember] public List<string> TargetAcceptedStereoTypeHierarchies { get; set; }

        /// <summary>
        /// Negative in sense, so by its name the default false reads as the dialog being opened.
        /// </summary>
        [DataMember] public bool IsNotOpenDialog { get; set; }
    }
}
