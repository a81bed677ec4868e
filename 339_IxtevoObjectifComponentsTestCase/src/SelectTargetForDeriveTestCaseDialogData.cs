using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class SelectTargetForDeriveTestCaseDialogData : ViewData
{
    /// <summary>
    /// The property name is singular while its type is a collection; the serialized member name
    /// keeps that spelling.
    /// </summary>
    [DataMember]
    public ViewDataCollection<SelectTargetDialogSettingElementViewData> SelectTargetDialogSettingElementView
    {
        get;
        set;
    }

    [DataMember]
    public EntityId SelectedTargetId { get; set; }

    [DataMember]
    public string SettingName { get; set; }

    [DataMember]
    public bool OnlyForRequirementsWithoutTestCase { get; set; }

    [DataMember]
    public bool DeriveTestCaseFromRefinedRequirements { get; set; }
}
