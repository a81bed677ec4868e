/*
 * Outcomes of a two-factor authentication attempt, numbered 0 to 3 in declaration order.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants
{
    public enum TwoFactorAuthenticationAuthenticationStatus
    {
        Activated,
        AuthenticatedWithSecret,
        AuthenticatedWithTemporarySecret,
        AuthenticationFailed
    }
}
