/*
 * Checks which modifiers and visibilities ModelingLanguage offers for each element kind.
 * GetSpecifiers answers whether a modifier may be added. GetVisibilities returns a set whose
 * ToBitmask turns modifier names into bits and whose SelectedBitmask keeps only combinations that
 * form a visibility.
 */
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.ModelingLanguage.Modeling;
using Xunit;

namespace Modeling.Tests
{
    /// <summary>
    /// The modelling language tells the class editor which modifiers an element may carry.
    /// </summary>
    public class ModelingLanguageTests
    {
        [Fact]
        public void StaticIsOfferedForClassScopeMembersButNotForInterfaceMembers()
        {
            var language = new ModelingLanguage();
            Assert.True(language.GetSpecifiers(LanguageElementType.CLASS_METHOD_DECLARATION).ContainsModifier("static"));
            Assert.True(language.GetSpecifiers(LanguageElementType.CLASS_ATTRIBUTE).ContainsModifier("static"));
            Assert.False(language.GetSpecifiers(LanguageElementType.INTERFACE_MEMBER_DECLARATION).ContainsModifier("static"));
        }

        [Fact]
        public void ProtectedInternalIsAVisibilityButPublicPrivateIsNot()
        {
            var visibilities = new ModelingLanguage().GetVisibilities(LanguageElementType.METHOD_DECLARATION);
            // Protected and internal together form one combined visibility, so the bits assigned
            // below read back unchanged.
            long protectedInternal = visibilities.ToBitmask(new[] { "protected", "internal" });
            visibilities.SelectedBitmask = protectedInternal;
            Assert.Equal(protectedInternal, visibilities.SelectedBitmask);

            // Public with private is no visibility of the set, so the selection after this
            // assignment is expected to be zero rather than the assigned bits.
            visibilities.SelectedBitmask = visibilities.ToBitmask(new[] { "public", "private" });
            Assert.Equal(0L, visibilities.SelectedBitmask);
        }

        /// <summary>
        /// INTERN_METHOD_DECLARATION is a separate element kind from CLASS_METHOD_DECLARATION, so
        /// static has to appear in its own specifier list.
        /// </summary>
        [Fact]
        public void TheMethodDeclarationOfTheClassEditorOffersStatic()
        {
            // The declaration editor asks for the modifiers of the language's internal method rule.
            Assert.True(new ModelingLanguage().GetSpecifiers(LanguageElementType.INTERN_METHOD_DECLARATION).ContainsModifier("static"));
        }
    }
}
