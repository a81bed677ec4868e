using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseDialogSuccessorTestCasesViewData : ViewData
{
    [DataMember]
    public string ClientElementName { get; set; }

    [DataMember]
    public string ServerElementName { get; set; }

    [DataMember]
    public EntityId ParentSuccessorTestCaseId { get; set; }

    [DataMember]
    public EntityId SuccessorTestCaseId { get; set; }

    [DataMember]
    public EntityId ClientElementId { get; set; }

    [DataMember]
    public EntityId ServerElementId { get; set; }

    [DataMember]
    public string SuccessorTestCaseName { get; set; }
}
