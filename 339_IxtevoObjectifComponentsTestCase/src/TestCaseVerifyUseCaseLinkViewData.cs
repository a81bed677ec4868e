using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseVerifyUseCaseLinkViewData : ViewData
{
    /// <summary>
    /// The member is named after the relationship while its type is the link semantic view, and the
    /// serialized name follows the member.
    /// </summary>
    [DataMember]
    public TestCaseVerifyUseCaseLinkSemanticViewData TestCaseVerifyUseCaseRshp { get; set; }

    /// <summary>
    /// Shares the diagram edge label contract with the other link view types.
    /// </summary>
    [DataMember]
    public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
}
