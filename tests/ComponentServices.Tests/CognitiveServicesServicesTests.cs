/*
 * Exercises three pieces of the cognitive-services layer that need no database. These are the
 * check that builds the quality-assessment address from the settings, the text form of an
 * assistant request, and the replacement of prompt variables.
 */
namespace ComponentServices.Tests
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants;

    using Xunit;

    /// <summary>
    /// 363 CognitiveServicesServices. The similarity, quality assessment, intent recognition and
    /// assistant operations read their settings and elements from the database and wait for it.
    /// </summary>
    public class CognitiveServicesServicesTests
    {
        [Fact]
        public void TheQualityAssessmentServerIsAddressedOnlyWhenEnabledWithAddressAndPort()
        {
            var settings = new GeneralSettingsDialogData { IsQualityAssessmentFeatureEnabled = true, QualityAssessmentServerUrl = "http://localhost/", QualityAssessmentServerPort = "5000" };

            Assert.True(SimilarityService.CheckServiceSettings(settings, out var url));
            Assert.Equal("http://localhost:5000", url);

            settings.QualityAssessmentServerPort = string.Empty;
            // An empty port fails the check, and the out value is then the empty string rather
            // than null.
            Assert.False(SimilarityService.CheckServiceSettings(settings, out url));
            Assert.Equal(string.Empty, url);
        }

        [Fact]
        public void TheAssistantRequestWrittenToTheLogDoesNotShowTheApiKey()
        {
            var content = new AiAssistantRequestContent { ApiKey = "k3y-0f-the-service", ChainOfThoughts = new string[0] };

            // The key set on the content must not appear anywhere in its ToString text.
            Assert.DoesNotContain("k3y-0f-the-service", content.ToString());
        }

        [Fact]
        public void APromptTakesAProjectWithoutDescriptionAndADollarSignAsPlainText()
        {
            var variables = new Dictionary<string, string> { { "{$project.Name}", "Costs $0" }, { "{$project.Description}", null } };

            // A null value replaces its placeholder with nothing. The dollar sign in "Costs $0"
            // stays literal rather than being read as a substitution token.
            var prompt = new DeriveElementsFromElementAssistant().ReplaceVariables("Project '{$project.Name}': '{$project.Description}'", variables);

            Assert.Equal("Project 'Costs $0': ''", prompt);
        }
    }
}
