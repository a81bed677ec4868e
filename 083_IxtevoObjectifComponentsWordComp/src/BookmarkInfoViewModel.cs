/*
 * Holds a bookmark's ID, name and kind for data binding, and raises PropertyChanged with the
 * property's name on every set, even when the value is unchanged. Two instances are equal when
 * they are the same object or when all three strings match ordinally. The hash is built from the
 * same three strings, so equal instances hash alike.
 */
using System;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.WordComponent.WordAddinViewModels
{
	public class BookmarkInfoViewModel : INotifyPropertyChanged, IEquatable<BookmarkInfoViewModel>
	{
		protected string _bookmarkID;
		protected string _bookmarkName;
		protected string _bookmarkKind;
		public string BookmarkID
		{
			get
			{
				return this._bookmarkID;
			}
			set
			{
				this._bookmarkID = value;
				this.NotifyPropertyChanged("BookmarkID");
			}
		}

		public string BookmarkName
		{
			get
			{
				return this._bookmarkName;
			}
			set
			{
				this._bookmarkName = value;
				this.NotifyPropertyChanged("BookmarkName");
			}
		}

		public string BookmarkKind
		{
			get
			{
				return this._bookmarkKind;
			}
			set
			{
				this._bookmarkKind = value;
				this.NotifyPropertyChanged("BookmarkKind");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Does nothing when no handler is attached.
		/// </summary>
		private void NotifyPropertyChanged(string property)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(property));
			}
		}

		public bool Equals(BookmarkInfoViewModel other)
		{
			if (other == null)
			{
				return false;
			}
			return (this == other) || (string.Equals(this.BookmarkID, other.BookmarkID) && string.Equals(this.BookmarkName, other.BookmarkName) && string.Equals(this.BookmarkKind, other.BookmarkKind));
		}

		/// <summary>
		/// XORs the three string hashes, with null counted as 0. Because XOR ignores order, ID "a"
		/// with name "b" and ID "b" with name "a" get the same hash when the kinds match.
		/// </summary>
		public override int GetHashCode()
		{
			int hashBookmarkID = (this.BookmarkID == null) ? 0 : this.BookmarkID.GetHashCode();
			int hashbookmarkName = (this.BookmarkName == null) ? 0 : this.BookmarkName.GetHashCode();
			int hashbookmarkKind = (this.BookmarkKind == null) ? 0 : this.BookmarkKind.GetHashCode();
			return hashBookmarkID ^ hashbookmarkName ^ hashbookmarkKind;
		}
	}
}
