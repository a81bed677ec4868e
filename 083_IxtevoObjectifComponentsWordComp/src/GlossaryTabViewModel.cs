/*
 * Edits a glossary bookmark, which has no selection: its name is the localized glossary word, and
 * it is valid from construction. ToXml writes the kind, that name and the example text. FromXml
 * restores only the ID, the length limit and the example text.
 */
using System.Xml.Linq;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using OfficeCoreConstants = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
	public class GlossaryTabViewModel : BookmarkEditorViewModel
	{
		public GlossaryTabViewModel()
		{
			// Replaces the field's initial value with the localized text. The same string serves
			// as the starting example text and as BookmarkName.
			this._defaultGlossaryExampleText = (LocalizationManager.Instance.Localize("Glossary", false, true, false) as string);
			base.ExampleText = this._defaultGlossaryExampleText;
			base.IsValid = true;
		}

		public override string BookmarkName
		{
			get
			{
				return this._defaultGlossaryExampleText;
			}
		}

		public override void Clear()
		{
			// Does not call base.Clear. It resets the ID and restores the default example text,
			// and leaves IsValid unchanged.
			this.BookmarkID = string.Empty;
			base.ExampleText = this._defaultGlossaryExampleText;
		}

		public override XElement ToXml()
		{
			return new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT, new object[]
			{
				new XAttribute(OfficeCoreConstants.OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND, OfficeCoreConstants.OFFICEDOCUMENT.BOOKMARK_KIND_GLOSSARY),
				new XAttribute(OfficeCoreConstants.OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME, this.BookmarkName),
				new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT, base.ExampleText)
			});
		}

		public static GlossaryTabViewModel FromXml(string bookmarkName, XElement bookmarkElement, int maxBookmarkNameLength)
		{
			if (bookmarkElement == null || !(bookmarkElement.Name == OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT))
			{
				return null;
			}
			// Accepts any bookmark root. A missing example element gives an empty text, not the
			// default one.
			XElement xelement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT);
			return new GlossaryTabViewModel
			{
				BookmarkID = (bookmarkName ?? string.Empty),
				MaxBookmarkNameLength = maxBookmarkNameLength,
				ExampleText = ((xelement == null) ? "" : xelement.Value)
			};
		}

		private readonly string _defaultGlossaryExampleText = "Glossary";
	}
}
