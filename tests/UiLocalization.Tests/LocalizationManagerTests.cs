/*
 * Tests how LocalizationManager turns keys into display text. It uses an in-memory provider that
 * answers from a dictionary and returns null for unknown keys. Message keys of the form
 * _MESSAGE_|key|parameters are formatted and their spacing tidied, and metamodel parameters
 * combine a name with its stereotype. Unknown keys give a placeholder, the key itself or null, and
 * misses are logged only on request, as seen through a log4net memory appender.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using log4net;
using log4net.Appender;
using log4net.Config;
using Xunit;

namespace UiLocalization.Tests
{
    public class LocalizationManagerTests
    {
        private const string Nbsp = "\u00A0";

        /// <summary>
        /// Only TryFindResource carries behaviour: a key missing from the dictionary yields null,
        /// which the manager treats as not found.
        /// </summary>
        private sealed class Resources : ILocalizationProvider
        {
            private readonly Dictionary<string, string> _texts;
            public Resources(Dictionary<string, string> texts) { _texts = texts; }
            public IEnumerable<CultureInfo> AvailableCultures => new[] { CultureInfo.CurrentUICulture };
            public object LocalizationResources { get; set; }
            public object TryFindResource(string localizationKey) => _texts.TryGetValue(localizationKey, out var text) ? text : null;
        }

        private static LocalizationManager Manager() => new LocalizationManager
        {
            LocalizationProvider = new Resources(new Dictionary<string, string>
            {
                { "Deleted", "Element '{0}' was  deleted by {1}" },
                { "Required", "Field '{0}' is required" },
                { "Missing", "{0} is missing" },
                { "Order|Amount", "Amount" },
            })
        };

        [Fact]
        public void MessageKeyIsFormattedWithItsParametersAndTidied()
        {
            // "Element '{0}' was  deleted by {1}" with A and Bob: the double space collapses to
            // one, and the space before the last word becomes a non-breaking space.
            Assert.Equal("Element 'A' was deleted by" + Nbsp + "Bob", Manager().Localize("_MESSAGE_|Deleted|A|Bob"));
            // The trailing "|" gives an empty parameter. The empty quotes and their space
            // disappear, so "Field '' is required" becomes "Field is required".
            Assert.Equal("Field is" + Nbsp + "required", Manager().Localize("_MESSAGE_|Required|"));
        }

        [Fact]
        public void MetamodelParameterIsLocalizedWithItsStereotype()
        {
            // The parameter names key "Order|Amount", which resolves to "Amount", and is rendered
            // as "Goal (Amount)" before being put into "{0} is missing".
            Assert.Equal("Goal (Amount) is" + Nbsp + "missing", Manager().Localize("_MESSAGE_|Missing|_METALOCALIZATIONKEY_Order%Amount%%Goal"));
        }

        [Fact]
        public void UnknownKeyGivesPlaceholderOrKeyOrNothing()
        {
            // Unknown keys come back wrapped in "@" by default. The two flags change that to the
            // bare key without its _LOCALIZE_| prefix, or to null.
            Assert.Equal("@Nope@", Manager().Localize("Nope"));
            Assert.Equal("Nope", Manager().Localize("_LOCALIZE_|Nope", false, true));
            Assert.Null(Manager().Localize("Nope", false, false));
        }

        [Fact]
        public void MissingKeyIsLoggedOnlyWhenAsked()
        {
            var appender = new MemoryAppender();
            // The appender is attached to the repository of LocalizationManager's assembly, so it
            // captures that assembly's log events.
            BasicConfigurator.Configure(LogManager.GetRepository(typeof(LocalizationManager).Assembly), appender);

            Manager().Localize("Nope");
            Manager().Localize("Required", logNotFound: true);
            // Neither a miss without the flag nor a found key with the flag may log anything.
            Assert.Empty(appender.GetEvents());

            Assert.Equal("@Nope@", Manager().Localize("Nope", logNotFound: true));
            // Only the flagged miss logs, exactly one event, and it names the missing key.
            Assert.Contains("Nope", appender.GetEvents().Single().RenderedMessage);
        }
    }
}
