/*
 * Password rule settings: a minimum length held as a long plus three bool flags for required
 * character kinds.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Interfaces
{
    public interface IPasswordSettingsViewData
    {

        long PasswordMinimalLength { get; set; }

        bool PasswordHasToContainANumber { get; set; }

        bool PasswordHasToContainASpecialCharacter { get; set; }

        bool PasswordHasToContainASmallAndACapitalLetter { get; set; }

    }
}
