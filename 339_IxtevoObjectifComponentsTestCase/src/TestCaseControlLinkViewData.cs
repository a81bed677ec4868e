using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///     ViewData class that forms the basis of the code generation for all semantic components which are derived from
///     <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseControlLinkViewData : ViewData
{
    /// <summary>
    /// Named TestCaseControlFlow while typed as the control link semantic view; renaming it changes
    /// the data contract.
    /// </summary>
    [DataMember]
    public TestCaseControlLinkSemanticViewData TestCaseControlFlow { get; set; }

    /// <summary>
    /// Edge label data reuses the diagram component view, as the verify links do.
    /// </summary>
    [DataMember]
    public LinkEdgeLabelViewData LinkEdgeLabelView { get; set; }
}
