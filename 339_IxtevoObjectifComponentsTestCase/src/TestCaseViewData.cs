using System.Runtime.Serialization;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

/// <summary>
///   ViewData class that forms the basis of the code generation for all semantic components which are derived from
///   <see cref="ViewData" />. Thus, its values / members affect the target model names and the client-/server communication.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/TestCaseComponent/TestCaseViewDatas")]
public class TestCaseViewData : ViewData
{
    /// <summary>
    /// Serialized as a data member, so renaming this property changes the contract name and the
    /// generated target model that both client and server must agree on.
    /// </summary>
    [DataMember]
    public CurrentElementStateViewData CurrentElementStateView { get; set; }

    /// <summary>
    /// Lazy collection typed as the ViewData base, so any derived kind can travel here; every
    /// concrete type sent must still be known to the serializer.
    /// </summary>
    [DataMember]
    public LazyViewDataCollection<ViewData> AdditionalChildren { get; set; }

    [DataMember]
    public string Name { get; set; }

    [DataMember]
    public string StereoTypeName { get; set; }

    [DataMember]
    public EntityId StereoTypeId { get; set; }

    [DataMember]
    public string StereoTypeHierarchy { get; set; }

    [DataMember]
    public long Position { get; set; }
}
