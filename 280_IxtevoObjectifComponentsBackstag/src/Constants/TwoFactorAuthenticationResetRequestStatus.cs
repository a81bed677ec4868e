/*
 * Result of a two-factor reset request. None is 0, and the three Error_ members give failure
 * reasons.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants
{
    public enum TwoFactorAuthenticationResetRequestStatus
    {
        None,
        EmailSent,
        Error_NoEmailAddress,
        Error_MailServerNotConfigured,
        Error_RequestMinimalTimeNotReached
    }
}
