#region

using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas
{
    /// <summary>
    /// Carries no members of its own, so everything that crosses the wire comes from the ViewData
    /// base class.
    /// </summary>
    [DataContract(
        Namespace = "http://Ixtevo.de/Objectif/Components/ProfileConfigurationComponent/ProfileConfigurationViewDatas")
    ]
    public class SystemProfileViewData : ViewData
    {
    }
}
