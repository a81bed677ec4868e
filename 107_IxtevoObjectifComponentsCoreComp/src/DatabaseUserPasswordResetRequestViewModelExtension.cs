#region


#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

public partial class DatabaseUserPasswordResetRequestViewModel
{
}
