/*
 * Read-only flags telling which kinds of members a language allows, bound to the Language they
 * belong to.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    public interface ILanguageOptions
    {
        ILanguage Language { get; }

        bool CanHaveAttribute { get; }

        bool CanHaveDelegate { get; }

        bool CanHaveEnumeration { get; }

        bool CanHaveEvent { get; }

        bool CanHaveMethod { get; }

        bool CanHaveProperty { get; }
    }
}
