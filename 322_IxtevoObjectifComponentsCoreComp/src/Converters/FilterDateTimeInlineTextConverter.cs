/*
 * Reads a filter date from a collection of XML nodes and passes it to the base class's inline-text
 * conversion. The converter is exposed through one static instance for use from XAML.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
	public class FilterDateTimeInlineTextConverter : FilterDateTimeInlineTextConverterBase<ReadOnlyObservableCollection<XmlNode>>
	{
		private static FilterDateTimeInlineTextConverter instance = new FilterDateTimeInlineTextConverter();

		/// <summary>
		/// Static implementation of <see cref="FilterDateTimeInlineTextConverter"/> as WPF object cannot be instantiated in XAML.
		/// </summary>
		public static FilterDateTimeInlineTextConverter Instance
		{
			get
			{
				return instance;
			}
		}

		protected override bool TryGetDate(ReadOnlyObservableCollection<XmlNode> contextToLoad, out string dateAsString)
		{
			dateAsString = null;

			// A null or empty collection, or a first node that is not an element, reports no date,
			// so the base returns its current-date fallback.
			if (!(contextToLoad?.FirstOrDefault() is XmlElement asElement))
				return false;

			dateAsString = asElement.InnerText;

			return true;
		}
	}
}
