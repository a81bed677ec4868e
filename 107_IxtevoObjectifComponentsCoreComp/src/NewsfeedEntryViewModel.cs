/*
 * Mirrors one newsfeed entry's seven fields (id, title, date, link, seen flag, categories,
 * excerpt) between NewsfeedEntryViewData and bindable properties. Each setter skips equal values
 * and otherwise stores the value, runs the full Validate pass and raises its change event, and
 * CopyFromViewData uses those setters. CategorieIcon has no stored state: it maps the Categories
 * string to one of four fixed icon keys each time it is read. No validator reports an error, so
 * the validation calls only register empty errors per key.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	/// <summary>
	/// @summary Provides the view model for entries of the Newsfeed after they have been fetched in the NewsfeedHandler on server side.
	/// </summary>
	[ViewModel(typeof(NewsfeedEntryViewData))]
	public class NewsfeedEntryViewModel : ValidatingViewModel
	{
		/// <summary>
		/// Categories is kept as one string, not a list; CategorieIcon searches it by substring.
		/// </summary>
		private string _newsfeedPostId;
		private string _title;
		private DateTime _publicationDate;
		private string _uRL;
		private bool _seen;
		private string _categories;
		private string _excerpt;

		#region CTOR / DTOR

		/// <summary>
		/// Creates a new instance of the <see cref="NewsfeedEntryViewModel" /> class.
		/// </summary>
		public NewsfeedEntryViewModel()
		{
			// nop intentional
		}

		#endregion CTOR / DTOR

		#region implementing ViewModel

		/// <summary>
		/// Runs all seven validators after any single property change, not only the one that
		/// changed.
		/// </summary>
		protected override void Validate()
		{
			ValidateNewsfeedPostId();
			ValidateTitle();
			ValidatePublicationDate();
			ValidateURL();
			ValidateSeen();
			ValidateCategories();
			ValidateExcerpt();
		}

		#endregion implementing ViewModel

		#region implementing ValidatingViewModel

		#region CopyViewData

		/// <summary>
		/// Goes through the setters, so each differing field re-runs Validate and fires its own
		/// event; an entry whose seven fields all differ raises seven events. A view data of
		/// another type fails the cast.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (NewsfeedEntryViewData)viewData;
			this.NewsfeedPostId = data.NewsfeedPostId;
			this.Title = data.Title;
			this.PublicationDate = data.PublicationDate;
			this.URL = data.URL;
			this.Seen = data.Seen;
			this.Categories = data.Categories;
			this.Excerpt = data.Excerpt;
		}

		/// <summary>
		/// Writes back exactly the seven fields that CopyFromViewData reads.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (NewsfeedEntryViewData)viewData;
			data.NewsfeedPostId = this.NewsfeedPostId;
			data.Title = this.Title;
			data.PublicationDate = this.PublicationDate;
			data.URL = this.URL;
			data.Seen = this.Seen;
			data.Categories = this.Categories;
			data.Excerpt = this.Excerpt;
		}

		#endregion CopyViewData

		#region ValidationError

		private void ValidateNewsfeedPostId()
		{
			string error = null;

			SetValidationError("NewsfeedPostId", error);
		}


		/// <summary>
		/// Yields zero or one id: the entry's own EntityId when set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		private void ValidateTitle()
		{
			string error = null;

			SetValidationError("Title", error);
		}

		private void ValidatePublicationDate()
		{
			string error = null;

			SetValidationError("PublicationDate", error);
		}

		private void ValidateURL()
		{
			string error = null;

			SetValidationError("URL", error);
		}

		private void ValidateSeen()
		{
			string error = null;

			SetValidationError("Seen", error);
		}

		private void ValidateCategories()
		{
			string error = null;

			SetValidationError("Categories", error);
		}

		private void ValidateExcerpt()
		{
			string error = null;

			SetValidationError("Excerpt", error);
		}

		/// <summary>
		/// No change event is ever raised under this name; the value is recomputed from _categories
		/// on every read.
		/// </summary>
		public string CategorieIcon
		{
			get
            {
                // A null Categories gives "General"; the matching is substring-based and
                // case-sensitive.
                if (_categories == null)
                {
                    return "General";
                }
                // The checks run in a fixed order, so earlier matches win. For example,
                // "Produktinfo, Webinar" gives "Event", "Wissen, Produktinfo" gives "ProductInfo",
                // and "wissen" in lower case falls through to "General".
                if (_categories.Contains("Veranstaltung") || _categories.Contains("Webinar"))
                {
                    return "Event";
                }
                else if (_categories.Contains("Produktinfo"))
                {
                    return "ProductInfo";
                }
                else if (_categories.Contains("Wissen"))
                {
                    return "Knowhow";
                }
                else
                {
                    return "General";
                }
            }
		}

        #endregion ValidationError

        #endregion

        #region property NewsfeedPostId
        /// <summary>
        /// The id of the newsfeed post.
        /// </summary>
        public string NewsfeedPostId
        {
            get { return this._newsfeedPostId; }
            set
            {
                // String != compares content, so setting an equal id, even a different string
                // instance, raises nothing.
                if (this._newsfeedPostId != value)
                {
                    this._newsfeedPostId = value;
                    Validate();
                    FirePropertyChanged("NewsfeedPostId");
                }
            }
        }
        #endregion

        #region property Title
        /// <summary>
        /// The title of the newsfeed post.
        /// </summary>
        public string Title
        {
            get { return this._title; }
            set
            {
                if (this._title != value)
                {
                    this._title = value;
                    Validate();
                    FirePropertyChanged("Title");
                }
            }
        }
        #endregion

        #region property PublicationDate
        /// <summary>
        /// The publication date of the newsfeed post.
        /// </summary>
        public DateTime PublicationDate
        {
            get { return this._publicationDate; }
            set
            {
                // DateTime != compares ticks only and ignores Kind, so a value with the same ticks
                // but a different Kind counts as unchanged and raises no event.
                if (this._publicationDate != value)
                {
                    this._publicationDate = value;
                    Validate();
                    FirePropertyChanged("PublicationDate");
                }
            }
        }
        #endregion

        #region property URL
        /// <summary>
        /// The URL of the newsfeed post.
        /// </summary>
        public string URL
        {
            get { return this._uRL; }
            set
            {
                if (this._uRL != value)
                {
                    this._uRL = value;
                    Validate();
                    FirePropertyChanged("URL");
                }
            }
        }
        #endregion

        #region property Seen
        /// <summary>
        /// Whether the newsfeed post has been seen.
        /// </summary>
        public bool Seen
        {
            get { return this._seen; }
            set
            {
                // Marking an entry seen runs the same full Validate pass as any other field
                // change.
                if (this._seen != value)
                {
                    this._seen = value;
                    Validate();
                    FirePropertyChanged("Seen");
                }
            }
        }
        #endregion

        #region property Categories
        /// <summary>
        /// The categories of the newsfeed post.
        /// </summary>
        public string Categories
        {
            get { return this._categories; }
            set
            {
                if (this._categories != value)
                {
                    this._categories = value;
                    Validate();
                    FirePropertyChanged("Categories");
                }
            }
        }
        #endregion

        #region property Excerpt
        /// <summary>
        /// The excerpt of the newsfeed post.
        /// </summary>
        public string Excerpt
        {
            get { return this._excerpt; }
            set
            {
                if (this._excerpt != value)
                {
                    this._excerpt = value;
                    Validate();
                    FirePropertyChanged("Excerpt");
                }
            }
        }
        #endregion
    }
}
