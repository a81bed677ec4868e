using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class AiAssistantItemTestCaseViewData : ViewData
{
    /// <summary>
    /// AI assistant steps use their own step type, separate from the dialog and scenario steps.
    /// </summary>
    [DataMember]
    public ViewDataCollection<AiAssistantItemTestCaseStepViewData> TestCaseSteps { get; set; }

    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public string Identifier { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string GeneratedAiAssistantId { get; set; }

    [DataMember]
    public string PreConditions { get; set; }

    [DataMember]
    public string PostConditions { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public string SuperStereoTypeName { get; set; }

    [DataMember]
    public bool IsSelected { get; set; }
}
