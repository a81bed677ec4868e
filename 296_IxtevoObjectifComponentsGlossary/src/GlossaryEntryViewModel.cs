/*
 * List item for one glossary entry, loaded from GlossaryEntryViewData with the entry's name and a
 * plain-text form of its description. Setters are internal and raise PropertyChanged only when the
 * value actually differs. The model observes its own entity id when it has one.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels
{
	[ViewModel(typeof(GlossaryEntryViewData))]
	public class GlossaryEntryViewModel : ViewModel
	{
		public string Name
		{
			get => _name;
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		/// <summary>
		/// Assignments use the internal setters, so a reload notifies bindings only for values that
		/// changed.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var castedViewData = (GlossaryEntryViewData)viewData;
			Name = castedViewData.Name;
			GlossaryEntryDescriptionAsPlainText = castedViewData.GlossaryEntryDescriptionAsPlainText;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}

		private string _name;
		private string _glossaryEntryDescriptionAsPlainText;

		public string GlossaryEntryDescriptionAsPlainText
		{
			get => _glossaryEntryDescriptionAsPlainText;
			internal set
			{
				if (_glossaryEntryDescriptionAsPlainText != value)
				{
					_glossaryEntryDescriptionAsPlainText = value;
					FirePropertyChanged(nameof(GlossaryEntryDescriptionAsPlainText));
				}
			}
		}
	}
}
