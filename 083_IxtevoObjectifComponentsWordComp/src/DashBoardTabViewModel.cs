/*
 * Edits a bookmark that points at one dashboard item, and writes it to and reads it from bookmark
 * XML. The selection is kept as two ID strings that are resolved against AvailableDashBoards on
 * every read. The selected objects, BookmarkName, the image flag and the example text are all
 * derived from those IDs. Choosing an item also selects the dashboard that holds it, while
 * choosing a different dashboard empties the item. Each ID change raises notifications for every
 * derived property and then revalidates.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using OfficeCoreConstants = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
	public class DashBoardTabViewModel : BookmarkEditorViewModel
	{
		private string _dashBoardItemId;

		private string _dashBoardId;

		private bool _allowUpscaling;

		public string DashBoardItemId
		{
			get
			{
				return this._dashBoardItemId;
			}
			set
			{
				this._dashBoardItemId = value;
				// Derives the dashboard from the item so the two IDs agree. SetExampleText must
				// run after this, because it finds the item through the dashboard.
				this._dashBoardId = this.GetDashBoardIdForItem(this._dashBoardItemId);
				this.SetExampleText();
				this.NotifyItemChanged();
				this.Validate();
			}
		}

		public string DashBoardId
		{
			get
			{
				return this._dashBoardId;
			}
			set
			{
				// Setting the same dashboard again changes nothing and keeps the current item. A
				// different dashboard empties the item ID.
				if (this._dashBoardId == value)
				{
					return;
				}
				this._dashBoardId = value;
				this._dashBoardItemId = string.Empty;
				this.NotifyItemChanged();
				this.Validate();
			}
		}

		/// <summary>
		/// These properties have no fields of their own and are recomputed on read, so each change
		/// to the two IDs must announce all of them.
		/// </summary>
		private void NotifyItemChanged()
		{
			this.NotifyPropertyChanged("DashBoardId");
			this.NotifyPropertyChanged("DashBoardItemId");
			this.NotifyPropertyChanged("BookmarkName");
			this.NotifyPropertyChanged("SelectedDashBoard");
			this.NotifyPropertyChanged("SelectedDashBoardItem");
			this.NotifyPropertyChanged("DashBoardItemIsImage");
		}

		public DashBoardViewModel SelectedDashBoard
		{
			get
			{
				if (this._dashBoardId != null)
				{
					return this.AvailableDashBoards.FirstOrDefault((DashBoardViewModel db) => db.Id == this._dashBoardId);
				}
				return null;
			}
		}

		public DashBoardItemViewModel SelectedDashBoardItem
		{
			get
			{
				if (this._dashBoardItemId == null || this.SelectedDashBoard == null)
				{
					return null;
				}
				return this.SelectedDashBoard.DashBoardItems.FirstOrDefault((DashBoardItemViewModel dbi) => dbi.Id == this._dashBoardItemId);
			}
		}

		public bool DashBoardItemIsImage
		{
			get
			{
				// Chart items count as images. The result is also true when no item resolves, and
				// SetExampleText then clears the text.
				return this.SelectedDashBoardItem == null || this.SelectedDashBoardItem.Type == "ItemType_DashBoardChart";
			}
		}

		/// <summary>
		/// Returns the ID of the first dashboard whose items include itemId. A blank ID or no match
		/// gives an empty string. For example, item "7" held only by dashboard "B" yields "B".
		/// </summary>
		private string GetDashBoardIdForItem(string itemId)
		{
			if (!string.IsNullOrWhiteSpace(itemId))
			{
				DashBoardViewModel dashBoardViewModel = this.AvailableDashBoards.FirstOrDefault((DashBoardViewModel db) => db.DashBoardItems.Any((DashBoardItemViewModel dbi) => dbi.Id == itemId));
				if (dashBoardViewModel != null)
				{
					return dashBoardViewModel.Id;
				}
			}
			return string.Empty;
		}

		public ObservableCollection<DashBoardViewModel> AvailableDashBoards
		{
			get
			{
				return this._availableDashBoards;
			}
		}

		public bool AllowUpscaling
		{
			get
			{
				return this._allowUpscaling;
			}
			set
			{
				this._allowUpscaling = value;
				this.NotifyPropertyChanged("AllowUpscaling");
			}
		}

		public override XElement ToXml()
		{
			return new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT, new object[]
			{
				new XAttribute(OfficeCoreConstants.OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND, OfficeCoreConstants.OFFICEDOCUMENT.BOOKMARK_KIND_DASHBOARD_ITEM),
				new XAttribute(OfficeCoreConstants.OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_NAME, this.BookmarkName),
				new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT, this.ExampleText),
				new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_DASHBOARD_ITEM_ENTITYID, this.DashBoardItemId),
				new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_IMAGE_ALLOW_UPSCALING, this.AllowUpscaling)
			});
		}

		public static DashBoardTabViewModel FromXml(string bookmarkName, XElement bookmarkElement, int maxBookmarkNameLength)
		{
			if (bookmarkElement == null || !(bookmarkElement.Name == OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_BOOKMARK_ROOT))
			{
				return null;
			}
			XElement xelement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_DASHBOARD_ITEM_ENTITYID);
			if (xelement == null)
			{
				return null;
			}
			XElement xelement2 = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT);
			string value = (xelement2 == null) ? string.Empty : xelement2.Value;
			XElement xelement3 = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_IMAGE_ALLOW_UPSCALING);
			// A missing element means false. Present text goes through bool.Parse, which throws
			// FormatException for anything but true or false in any letter case.
			bool allowUpscaling = xelement3 != null && bool.Parse(xelement3.Value);
			DashBoardTabViewModel dashBoardTabViewModel = new DashBoardTabViewModel();
			// The ID and length limit are set before DashBoardItemId, because that setter runs
			// Validate.
			dashBoardTabViewModel.BookmarkID = (bookmarkName ?? string.Empty);
			dashBoardTabViewModel.MaxBookmarkNameLength = maxBookmarkNameLength;
			dashBoardTabViewModel.AllowUpscaling = allowUpscaling;
			dashBoardTabViewModel.ExampleText = value;
			string dashboardItemId;
			// An item ID mapped to this bookmark name in WordService.ContextInfo takes precedence
			// over the one stored in the XML. Either way, the DashBoardItemId setter then calls
			// SetExampleText, which assigns ExampleText again.
			if (WordService.ContextInfo != null && WordService.ContextInfo.BookmarkToDashBoardItemIdMapping.TryGetValue(bookmarkName, out dashboardItemId))
			{
				dashBoardTabViewModel.DashBoardItemId = dashboardItemId;
			}
			else
			{
				dashBoardTabViewModel.DashBoardItemId = xelement.Value;
			}
			return dashBoardTabViewModel;
		}

		public override void Clear()
		{
			base.Clear();
			// Clearing the dashboard also empties the item, but only when the dashboard ID
			// actually changes. The next line covers a dashboard that was already empty, and its
			// setter resolves an empty item ID to an empty dashboard ID.
			this.DashBoardId = string.Empty;
			this.DashBoardItemId = string.Empty;
		}

		protected override bool Validate()
		{
			if (string.IsNullOrEmpty(this.BookmarkID))
			{
				// An empty ID gets a 32-digit hex GUID, so with MaxBookmarkNameLength below 32 the
				// generated ID alone fails the length check.
				this.BookmarkID += Guid.NewGuid().ToString("N");
			}
			return base.IsValid = (!string.IsNullOrEmpty(this.BookmarkID) && this.BookmarkID.Length <= this.MaxBookmarkNameLength && !string.IsNullOrEmpty(this.DashBoardId) && !string.IsNullOrEmpty(this.DashBoardItemId));
		}

		public override string BookmarkName
		{
			get
			{
				DashBoardViewModel dashBoardViewModel = this.AvailableDashBoards.FirstOrDefault((DashBoardViewModel d) => d.Id == this.DashBoardId);
				if (dashBoardViewModel != null)
				{
					DashBoardItemViewModel dashBoardItemViewModel = dashBoardViewModel.DashBoardItems.FirstOrDefault((DashBoardItemViewModel i) => i.Id == this.DashBoardItemId);
					if (dashBoardItemViewModel == null)
					{
						return string.Empty;
					}
					return dashBoardItemViewModel.Name;
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public void SetExampleText()
		{
			if (this.SelectedDashBoardItem == null || this.DashBoardItemIsImage)
			{
				base.ExampleText = null;
				return;
			}
			base.ExampleText = this.SelectedDashBoardItem.Name;
		}

		private readonly ObservableCollection<DashBoardViewModel> _availableDashBoards = new ObservableCollection<DashBoardViewModel>();
	}
}
