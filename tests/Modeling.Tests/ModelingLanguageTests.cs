using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.ModelingLanguage.Modeling;
using Xunit;

namespace Modeling.Tests
{
    /// <summary>
    /// The modelling language tells the class editor which elements and declarations it handles.
    /// </summary>
    public class ModelingLanguageTests
    {
        [Fact]
        public void TheLanguageKnowsClassMembersButNoDelegates()
        {
            var language = new ModelingLanguage();
            Assert.True(language.KnowsElementsOfType(LanguageElementType.METHOD_DECLARATION));
            Assert.False(language.KnowsElementsOfType(LanguageElementType.DELEGATE));
        }
    }
}
