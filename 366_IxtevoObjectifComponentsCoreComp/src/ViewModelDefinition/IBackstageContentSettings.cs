using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// View model for backstage content settings, like login background and after login.
  /// </summary>
  public interface IBackstageContentSettings
  {
    /// <summary>
    /// BackstageContentKind  
    /// </summary>
    BackstageContentKind BackstageContentKind { get; set; }

    /// <summary>
    /// ContentDashBoardId  
    /// </summary>
    EntityId ContentDashBoardId { get; set; }

    /// <summary>
    /// ContentDashBoardName  
    /// </summary>
    string ContentDashBoardName { get; set; }

    /// <summary>
    /// OpenContextIdAfterLogin  
    /// </summary>
    EntityId OpenContextIdAfterLogin { get; set; }

    /// <summary>
    /// OpenContextKind  
    /// </summary>
    OpenContextKind OpenContextKind { get; set; }

    /// <summary>
    /// OpenContextIdAfterLoginName  
    /// </summary>
    string OpenContextIdAfterLoginName { get; set; }
  }
}
