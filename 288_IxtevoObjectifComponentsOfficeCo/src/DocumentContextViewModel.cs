/*
 * Mirrors a DocumentContextViewData on the client. CopyFromViewData takes its dictionaries,
 * property lists and diagram flag through internal setters, then refills three child collections
 * of predicate, query and dashboard view models. Each collection is held privately and published
 * only through a read-only wrapper. Items enter through the CreateItemIn methods, through AddChild
 * or through the view-data copy, and leave through the RemoveItemFrom methods. GetChildren and
 * AddChild link the three collections into the base class's child handling, and
 * GetObservedEntityIds reports only this view model's own EntityId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;


namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels
{
	[ViewModel(typeof(DocumentContextViewData))]
	public class DocumentContextViewModel : ViewModel
	{
        #region Collection Properties

		/// <summary>
		/// Read-only view over _commonPredicates, built once in the constructor. Items added to or
		/// removed from the backing collection show up here, but binders cannot change the
		/// collection through it.
		/// </summary>
		public ReadOnlyObservableCollection<PredicateViewModel> CommonPredicates { get; private set; }

		public ReadOnlyObservableCollection<QueryViewModel> Queries { get; private set; }

		public ReadOnlyObservableCollection<DashBoardViewModel> DashBoards { get; private set; }

		#endregion

        #region Fields
        /// <summary>
        /// Like the other dictionary and list fields, this is replaced as a whole from view data.
        /// The setters compare references, so editing entries inside the same instance raises no
        /// PropertyChanged.
        /// </summary>
        private Dictionary<string, string> _childCompositions;
        private List<WordPropertyInfo> _publicCollections;
        private List<WordPropertyInfo> _publicGetters;
        private Dictionary<string, string> _bookmarkToTemplateGuidMapping;
        private bool _entityOrStereotypeIsDiagram;
        private Dictionary<string, string> _bookmarkToQueryInstanceIdMapping;
        private Dictionary<string, string> _bookmarkToDashBoardItemIdMapping;
        /// <summary>
        /// Backing store for CommonPredicates. It is readonly, so the wrapper built in the
        /// constructor stays tied to this same instance.
        /// </summary>
        private readonly ViewModelCollection<PredicateViewModel> _commonPredicates = new ViewModelCollection<PredicateViewModel>();
        private readonly ViewModelCollection<QueryViewModel> _queries = new ViewModelCollection<QueryViewModel>();
        private readonly ViewModelCollection<DashBoardViewModel> _dashBoards = new ViewModelCollection<DashBoardViewModel>();
        #endregion

        #region Constructors

		/// <summary>
		/// Each backing collection is wrapped exactly once. Because the fields are readonly, the
		/// public wrappers can never end up showing a replaced collection.
		/// </summary>
		public DocumentContextViewModel()
        {
            CommonPredicates = new ReadOnlyObservableCollection<PredicateViewModel>(_commonPredicates);
            Queries = new ReadOnlyObservableCollection<QueryViewModel>(_queries);
            DashBoards = new ReadOnlyObservableCollection<DashBoardViewModel>(_dashBoards);
        }

		#endregion


		#region Properties

		#region ChildCompositions

		public Dictionary<string, string> ChildCompositions
		{
			get
			{
				return _childCompositions;
			}
			internal set
			{
				// This is a reference comparison. Assigning the same dictionary again does
				// nothing, while a different instance with equal contents still fires the event.
				if (_childCompositions != value)
				{
					Dictionary<string, string> oldValue = _childCompositions;
					_childCompositions = value;
					FirePropertyChanged("ChildCompositions");
				}
			}
		}

		#endregion


		#region PublicCollections

		public List<WordPropertyInfo> PublicCollections
		{
			get
			{
				return _publicCollections;
			}
			internal set
			{
				if (_publicCollections != value)
				{
					List<WordPropertyInfo> oldValue = _publicCollections;
					_publicCollections = value;
					FirePropertyChanged("PublicCollections");
				}
			}
		}

		#endregion


		#region PublicGetters

		public List<WordPropertyInfo> PublicGetters
		{
			get
			{
				return _publicGetters;
			}
			internal set
			{
				if (_publicGetters != value)
				{
					List<WordPropertyInfo> oldValue = _publicGetters;
					_publicGetters = value;
					FirePropertyChanged("PublicGetters");
				}
			}
		}

		#endregion

        #region CommonPredicates

        /// <summary>
        /// With localInitialization true, the predicate is built here and InitNew receives this
        /// view model's EntityId and this as parent. With false, ViewModelService initialises it
        /// for this parent with 0 as the second argument. Either way the result is added to
        /// _commonPredicates with this view model passed alongside, then returned.
        /// </summary>
        public PredicateViewModel CreateItemInCommonPredicates(bool localInitialization)
        {
            PredicateViewModel result;
            if (localInitialization)
            {
                result = new PredicateViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<PredicateViewModel>(this, 0);
            }
            _commonPredicates.Add(this, result);
            return result;
        }

        /// <summary>
        /// Removal goes through the backing collection, and the CommonPredicates wrapper reflects
        /// it. Nothing else is touched in this method.
        /// </summary>
        public void RemoveItemFromCommonPredicates(PredicateViewModel item)
        {
            _commonPredicates.Remove(item);
        }

		#endregion

        #endregion

        #region Methods

	    /// <summary>
	    /// Appends the items of all three collections after the base children, in the order
	    /// predicates, queries, dashboards.
	    /// </summary>
	    protected override List<ViewModel> GetChildren()
	    {
	        var children = base.GetChildren();
	        children.AddRange(_commonPredicates.Cast<ViewModel>());
	        children.AddRange(_queries.Cast<ViewModel>());
	        children.AddRange(_dashBoards.Cast<ViewModel>());
	        return children;
	    }

        /// <summary>
        /// Routes a child by the name of the property it belongs to. The strings must match the
        /// public property names exactly, and a child of the wrong type for its name throws
        /// InvalidCastException. Unmatched names fall through to the base class, and
        /// SetParentViewModel runs for every child, including those the base handled.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            if (propertyName == "CommonPredicates")
            {
                _commonPredicates.Add((PredicateViewModel)childViewModel);
            }
            else if (propertyName == "Queries")
            {
                _queries.Add((QueryViewModel)childViewModel);
            }
            else if (propertyName == "DashBoards")
            {
                _dashBoards.Add((DashBoardViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

		/// <summary>
		/// Scalars and dictionaries are assigned through their setters, so each differing value
		/// raises PropertyChanged. The three collections are then refilled from the matching
		/// view-data collections, with this view model passed in.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			DocumentContextViewData data = (DocumentContextViewData)viewData;
			ChildCompositions = data.ChildCompositions;
			PublicCollections = data.PublicCollections;
			PublicGetters = data.PublicGetters;
			BookmarkToTemplateGuidMapping = data.BookmarkToTemplateGuidMapping;
			EntityOrStereotypeIsDiagram = data.EntityOrStereotypeIsDiagram;
			BookmarkToQueryInstanceIdMapping = data.BookmarkToQueryInstanceIdMapping;
			BookmarkToDashBoardItemIdMapping = data.BookmarkToDashBoardItemIdMapping;
            _commonPredicates.CopyFromViewDataCollection(this, data.CommonPredicates);
            _queries.CopyFromViewDataCollection(this, data.Queries);
            _dashBoards.CopyFromViewDataCollection(this, data.DashBoards);
		}

		/// <summary>
		/// This is an iterator, so nothing is read until it is enumerated. With a null EntityId the
		/// sequence is empty.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
            if (EntityId != null)
            {
                yield return EntityId;
            }
		}

		#endregion


		#region BookmarkToTemplateGuidMapping

		public Dictionary<string, string> BookmarkToTemplateGuidMapping
		{
			get
			{
				return _bookmarkToTemplateGuidMapping;
			}
			internal set
			{
				if (_bookmarkToTemplateGuidMapping != value)
				{
					Dictionary<string, string> oldValue = _bookmarkToTemplateGuidMapping;
					_bookmarkToTemplateGuidMapping = value;
					FirePropertyChanged("BookmarkToTemplateGuidMapping");
				}
			}
		}

		#endregion


        #region Queries

        /// <summary>
        /// Uses the same two creation paths as CreateItemInCommonPredicates, but targets _queries.
        /// </summary>
        public QueryViewModel CreateItemInQueries(bool localInitialization)
        {
            QueryViewModel result;
            if (localInitialization)
            {
                result = new QueryViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<QueryViewModel>(this, 0);
            }
            _queries.Add(this, result);
            return result;
        }

        public void RemoveItemFromQueries(QueryViewModel item)
        {
            _queries.Remove(item);
        }

		#endregion

		#region EntityOrStereotypeIsDiagram

		/// <summary>
		/// Compared by value, so only a real switch between false and true fires the event.
		/// </summary>
		public bool EntityOrStereotypeIsDiagram
		{
			get
			{
				return _entityOrStereotypeIsDiagram;
			}
			internal set
			{
				if (_entityOrStereotypeIsDiagram != value)
				{
					bool oldValue = _entityOrStereotypeIsDiagram;
					_entityOrStereotypeIsDiagram = value;
					FirePropertyChanged("EntityOrStereotypeIsDiagram");
				}
			}
		}

		#endregion


		#region BookmarkToQueryInstanceIdMapping

		public Dictionary<string, string> BookmarkToQueryInstanceIdMapping
		{
			get
			{
				return _bookmarkToQueryInstanceIdMapping;
			}
			internal set
			{
				if (_bookmarkToQueryInstanceIdMapping != value)
				{
					Dictionary<string, string> oldValue = _bookmarkToQueryInstanceIdMapping;
					_bookmarkToQueryInstanceIdMapping = value;
					FirePropertyChanged("BookmarkToQueryInstanceIdMapping");
				}
			}
		}

		#endregion


		#region BookmarkToDashBoardItemIdMapping

		public Dictionary<string, string> BookmarkToDashBoardItemIdMapping
		{
			get
			{
				return _bookmarkToDashBoardItemIdMapping;
			}
			internal set
			{
				if (_bookmarkToDashBoardItemIdMapping != value)
				{
					Dictionary<string, string> oldValue = _bookmarkToDashBoardItemIdMapping;
					_bookmarkToDashBoardItemIdMapping = value;
					FirePropertyChanged("BookmarkToDashBoardItemIdMapping");
				}
			}
		}
		#endregion


        #region DashBoards

        /// <summary>
        /// Uses the same two creation paths as CreateItemInCommonPredicates, but targets
        /// _dashBoards.
        /// </summary>
        public DashBoardViewModel CreateItemInDashBoards(bool localInitialization)
        {
            DashBoardViewModel result;
            if (localInitialization)
            {
                result = new DashBoardViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<DashBoardViewModel>(this, 0);
            }
            _dashBoards.Add(this, result);
            return result;
        }

        public void RemoveItemFromDashBoards(DashBoardViewModel item)
        {
            _dashBoards.Remove(item);
        }

		#endregion

	}
}
