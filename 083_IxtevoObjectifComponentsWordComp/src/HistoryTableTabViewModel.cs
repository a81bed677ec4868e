/*
 * Edits a bookmark that inserts a history table chosen from a fixed list and styled with one of
 * the shared table style templates. The table is stored as its ID string and the style as an
 * object, and BookmarkName is resolved from the ID on each read. Changing either one runs
 * Validate, which fills an empty bookmark ID with a GUID. Validate then requires a table ID, a
 * style and an ID within MaxBookmarkNameLength. In XML the style is stored as its index in the
 * template list, and FromXml indexes the same list to restore it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreStyles;
using OfficeCoreConstants = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
	public class HistoryTableTabViewModel : BookmarkEditorViewModel
	{
		private string _historyTableId;

		private TableStyle _selectedTableStyle;

		private readonly ObservableCollection<HistoryTableViewModel> _availableHistoryTables = new ObservableCollection<HistoryTableViewModel>();

		public HistoryTableTabViewModel()
		{
			// Each table gets its own copy of these headings, so changing one table's Columns
			// leaves the others untouched.
			List<string> list = new List<string>
			{
				"Datum",
				"Beschreibung",
				"Benutzer"
			};
			// Eight entries with IDs "0" to "7". The ID is what the bookmark XML stores, and the
			// Name string is what BookmarkName returns.
			this._availableHistoryTables.Add(new HistoryTableViewModel
			{
				Id = "0",
				Name = "Bookmark_History_Table_Lenght_All",
				Type = "Bookmark",
				Columns = new List<string>(list)
			});
			this._availableHistoryTables.Add(new HistoryTableViewModel
			{
				Id = "1",
				Name = "Bookmark_History_Table_Lenght_50",
				Type = "Bookmark",
				Columns = new List<string>(list)
			});
			this._availableHistoryTables.Add(new HistoryTableViewModel
			{
				Id = "2",
				Name = "Bookmark_History_Table_Lenght_40",
				Type = "Bookmark",
				Columns = new List<string>(list)
			});
			this._availableHistoryTables.Add(new HistoryTableViewModel
			{
				Id = "3",
				Name = "Bookmark_History_Table_Lenght_30",
				Type = "Bookmark",
				Columns = new List<string>(list)
			});
			this._availableHistoryTables.Add(new HistoryTableViewModel
			{
				Id = "4",
				Name = "Bookmark_History_Table_Lenght_20",
				Type = "Bookmark",
				Columns = new List<string>(list)
			});
			this._availableHistoryTables.Add(new HistoryTableViewModel
			{
				Id = "5",
				Name = "Bookmark_History_Table_Lenght_10",
				Type = "Bookmark",
				Columns = new List<string>(list)
			});
			this._availableHistoryTables.Add(new HistoryTableViewModel
			{
				Id = "6",
				Name = "Bookmark_History_Table_Lenght_5",
				Type = "Bookmark",
				Columns = new List<string>(list)
			});
			this._availableHistoryTables.Add(new HistoryTableViewModel
			{
				Id = "7",
				Name = "Bookmark_History_Table_Lenght_1",
				Type = "Bookmark",
				Columns = new List<string>(list)
			});
		}

		public string HistoryTableId
		{
			get
			{
				return this._historyTableId;
			}
			set
			{
				this._historyTableId = value;
				this.NotifyPropertyChanged("HistoryTableId");
				this.NotifyPropertyChanged("BookmarkName");
				this.Validate();
			}
		}

		public ObservableCollection<HistoryTableViewModel> AvailableHistoryTables
		{
			get
			{
				return this._availableHistoryTables;
			}
		}

		public override void Clear()
		{
			base.Clear();
			// Goes through the setter, so the model is revalidated and becomes invalid. The
			// selected style is kept.
			this.HistoryTableId = string.Empty;
		}

		protected override bool Validate()
		{
			if (string.IsNullOrEmpty(this.BookmarkID))
			{
				// An empty ID gets a 32-digit hex GUID, which must then fit within
				// MaxBookmarkNameLength.
				this.BookmarkID += Guid.NewGuid().ToString("N");
			}
			return base.IsValid = (!string.IsNullOrEmpty(this.BookmarkID) && this.BookmarkID.Length <= this.MaxBookmarkNameLength && !string.IsNullOrEmpty(this.HistoryTableId) && this.SelectedTableStyle != null);
		}

		public ObservableCollection<TableStyle> AvailableTableStyles
		{
			get
			{
				// Builds a new collection on every read. Its order matches
				// TableStyleTemplates.AvailableTableStyles, which keeps the index written by ToXml
				// valid for FromXml.
				return new ObservableCollection<TableStyle>(TableStyleTemplates.AvailableTableStyles);
			}
		}

		/// <summary>
		/// Raises no change notification; validity is recomputed on every change.
		/// </summary>
		public TableStyle SelectedTableStyle
		{
			get
			{
				return this._selectedTableStyle;
			}
			set
			{
				this._selectedTableStyle = value;
				this.Validate();
			}
		}

		public override string BookmarkName
		{
			get
			{
				// Empty when the ID is empty or matches none of the eight entries.
				HistoryTableViewModel historyTableViewModel = this.AvailableHistoryTables.FirstOrDefault((HistoryTableViewModel aht) => aht.Id == this.HistoryTableId);
				if (historyTableViewModel == null)
				{
					return string.Empty;
				}
				return historyTableViewModel.Name;
			}
		}

		public override XElement ToXml()
		{
			// The template index comes from IndexOf, which gives -1 when no style is selected or
			// the style is not in the list.
			return new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT, new object[]
			{
				new XAttribute(OfficeCoreConstants.OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND, OfficeCoreConstants.OFFICEDOCUMENT.BOOKMARK_KIND_HISTORY_TABLE),
				new XAttribute(OfficeCoreConstants.OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME, this.BookmarkName),
				new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_HISTORY_TABLE_LENGHT_BY_ID, this.HistoryTableId),
				new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_HISTORY_TABLE_TEMPLATE_INDEX, this.AvailableTableStyles.IndexOf(this.SelectedTableStyle))
			});
		}

		public static HistoryTableTabViewModel FromXml(string bookmarkName, XElement bookmarkElement, int maxBookmarkNameLength)
		{
			if (bookmarkElement == null || !(bookmarkElement.Name == OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT))
			{
				return null;
			}
			// Both the table ID element and the template index element are required; if either is
			// missing, the method returns null.
			XElement xelement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_HISTORY_TABLE_LENGHT_BY_ID);
			if (xelement == null)
			{
				return null;
			}
			// The index text goes through Convert.ToInt32 below, which throws FormatException for
			// non-numeric text. An index outside the template list also throws.
			XElement xelement2 = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_HISTORY_TABLE_TEMPLATE_INDEX);
			if (xelement2 == null)
			{
				return null;
			}
			// Initializer order matters: BookmarkID and MaxBookmarkNameLength are set before
			// HistoryTableId, because its setter runs Validate. The style is set last, and its
			// setter runs Validate again.
			return new HistoryTableTabViewModel
			{
				BookmarkID = (bookmarkName ?? string.Empty),
				MaxBookmarkNameLength = maxBookmarkNameLength,
				HistoryTableId = xelement.Value,
				SelectedTableStyle = TableStyleTemplates.AvailableTableStyles[Convert.ToInt32(xelement2.Value)]
			};
		}
	}
}
