using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseNodeTestCaseViewData : ViewData
{
    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public bool IsQueryOnly { get; set; }

    [DataMember]
    public string Identifier { get; set; }

    [DataMember]
    public byte[] CurrentStateIcon { get; set; }

    [DataMember]
    public string CurrentStateName { get; set; }

    [DataMember]
    public EntityId CurrentStateId { get; set; }
}
