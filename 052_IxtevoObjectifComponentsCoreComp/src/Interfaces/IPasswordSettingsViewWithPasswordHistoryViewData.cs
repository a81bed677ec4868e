/*
 * Adds password history to the rules: a retention period in days and a flag requiring new
 * passwords to differ from it.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces
{
    public interface IPasswordSettingsViewWithPasswordHistoryViewData : IPasswordSettingsViewData
    {
        long ValidationPeriodOfStoredPasswordHistoryInDays { get; set; }

        bool PasswordHasToBeDifferentToPasswordHistory { get; set; }

    }
}
