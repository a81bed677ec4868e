/*
 * Describes which view model to load and turns that description into a data service request. The
 * constructors fill the fields from one of three sources: an entity id alone, a context view
 * model, or a query id with an optional entity, instance or revision point. QueryRequest then
 * reads those fields together with ResultDataServiceKind and builds a tree query, query data or
 * view data request. Nothing changes after construction, so each read of QueryRequest builds a new
 * request from the same state.
 */
namespace Ixtevo.RiaFramework.RiaViewModel
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Windows.Markup;

	using RiaFramework.RiaViewData;
	using RiaFramework.RiaServiceInterface;
	using RiaFramework.RiaFilter;

	public class ViewModelRequest
	{
		private readonly Type _viewModelType;
		private EntityId _entityId;
		private long _instanceId;
		private int _depth;
		private readonly ViewModel _contextViewModel;
		private IEnumerable<Filter> _filter;
		/// <summary>
		/// Null unless a constructor taking a DataServiceKind set it.
		/// </summary>
		private DataServiceKind? _resultDataServiceKind;

		/// <summary>
		/// An explicit kind wins; otherwise the context view model's kind is used. With neither,
		/// the result is null, which sends QueryRequest to its non-tree branch.
		/// </summary>
		public DataServiceKind? ResultDataServiceKind
		{
			get
			{
				if ( _resultDataServiceKind == null )
				{
					if ( _contextViewModel == null )
					{
						return null;
					}
					else
					{
						return _contextViewModel.DataServiceKind;

					}
				}
				else
				{
					return _resultDataServiceKind;
				}
			}
		}

		public Type ViewModelType
		{
			get
			{
				return _viewModelType;
			}
		}

		public Type ViewDataType
		{
			get
			{
				// Throws or fails if the view model type carries no ViewModelAttribute, since the
				// attribute supplies the view data type.
				return ViewModelAttribute.GetFromType( _viewModelType ).ViewDataType;
			}
		}
		
		public string ViewDataTypeId
		{
			get
			{
				return ViewDataType.FullName;
			}
		}
		
		public string ViewModelId
		{
			get
			{
				if ( _entityId != null )
				{
					return _entityId.Id;
				}
				return null;
			}
		}

		/// <summary>
		/// Falls back to Entity when no entity id was given, as in the query-only constructor.
		/// </summary>
		public EntityIdKind EntityIdKind
		{
			get
			{
				if ( _entityId != null )
				{
					return _entityId.EntityIdKind;
				}
				return EntityIdKind.Entity;
			}
		}

		public int Depth
		{
			get
			{
				return _depth;
			}
		}

		public EntityId QueryId { get; private set; }
		public EntityId DynamicQueryContextEntityId { get; private set; }	
		public long RevisionPointId { get; private set; }

		public QueryRequest QueryRequest
		{
			get
			{
				// The tree branch chooses between a query root, a single node and a context-driven
				// request.
				if ( ResultDataServiceKind == DataServiceKind.TreeQueryService )
				{
					TreeQueryDataServiceRequest treeQueryRequest;

					// Without a context view model the query id is the only way to locate the
					// tree, so a missing QueryId throws here rather than at construction.
					if ( _contextViewModel == null )
					{
						if ( QueryId == null )
						{
							throw new Exception( "Either QueryId or contextViewModel must be set." );
						}

						// No entity id means the query root is loaded at RevisionPointId. For
						// example, (type, q, ctx, TreeQueryService) gives the root with
						// RevisionPointId 0. An entity id instead loads that node with Depth and
						// the instance id, and the revision point is not carried.
						if ( _entityId == null )
						{
							treeQueryRequest = new TreeQueryDataServiceRequest( ViewDataTypeId, QueryId );
							treeQueryRequest.RevisionPointId = RevisionPointId;
						}
						else
						{
							treeQueryRequest = new TreeQueryDataServiceRequest( new ViewDataId( ViewDataTypeId, _entityId ), Depth, _instanceId, QueryId );
						}
					}
					else
					{
						treeQueryRequest = new TreeQueryDataServiceRequest( ViewDataTypeId, _contextViewModel.EntityId );

						// The context's current view data is sent only when the context view
						// model's class is marked with IsRefreshContextDataAttribute.
						var isRefreshContextDataAttribute = Attribute.IsDefined( _contextViewModel.GetType(), typeof(IsRefreshContextDataAttribute) );
						if ( isRefreshContextDataAttribute )
						{
							treeQueryRequest.ContextViewData = _contextViewModel.GetViewData<ViewData>();
						}
					}

					return treeQueryRequest;
				}
				else
				{
					var viewDataId = new ViewDataId( ViewDataType, _entityId );
					// A standalone query load needs an entity id and a query id; the instance id
					// comes from the constructor because no context view model supplies one.
					if ( ResultDataServiceKind == DataServiceKind.QueryDataService && _contextViewModel == null && _entityId != null && QueryId != null)
					{
						return new QueryDataServiceRequest( viewDataId, _instanceId, QueryId, DynamicQueryContextEntityId, _entityId, _filter.Select( f => f.ToXml() ).ToList() );
					}

					// Without a context, or when the context came from the view data service, a
					// view data request carries depth and the filters serialized to XML. Otherwise
					// the query identifiers are taken from the context view model.
					if ( _contextViewModel == null || _contextViewModel.DataServiceKind == DataServiceKind.ViewDataService )
					{
						return new ViewDataServiceRequest( viewDataId, _depth, _filter.Select( f => f.ToXml() ).ToList() );
					}
					else
					{
						return new QueryDataServiceRequest( viewDataId, _contextViewModel.InstanceId, _contextViewModel.QueryId, _contextViewModel.DynamicQueryContextEntityId, _contextViewModel.EntityId, _filter.Select( f => f.ToXml() ).ToList() );
					}
				}
			}
		}

		public ViewModelRequest( Type viewModelType, EntityId entityId ) : this( viewModelType, entityId, 0 )
		{
		}

		public ViewModelRequest( Type viewModelType, EntityId entityId, int depth ) : this( viewModelType, entityId, depth, new List<Filter>() )
		{
		}

		/// <summary>
		/// Throws on a null type, a null entity id or a negative depth. The filter sequence is
		/// stored as given and enumerated only when QueryRequest is read.
		/// </summary>
		public ViewModelRequest( Type viewModelType, EntityId entityId, int depth, IEnumerable<Filter> filter )
		{
			if ( viewModelType == null )
			{
				throw new ArgumentNullException( "viewModelType" );
			}

			if ( entityId == null )
			{
				throw new ArgumentNullException( "entityId" );
			}

			if ( depth < 0 )
			{
				throw new ArgumentException( "Depth must be >= 0.", "depth" );
			}

			_viewModelType = viewModelType;
			_entityId = entityId;
			_depth = depth;
			_contextViewModel = null;
			_filter = filter;
		}

		public ViewModelRequest( Type viewModelType, ViewModel contextViewModel, int depth ) : this( viewModelType, contextViewModel, depth, new List<Filter>() )
		{
		}


		/// <summary>
		/// The context must have a non-empty Id and an EntityId. Its entity, query and dynamic
		/// query context ids are copied, so later changes to the context are not seen, except for
		/// its kind and instance id, which are read live.
		/// </summary>
		public ViewModelRequest( Type viewModelType, ViewModel contextViewModel, int depth, IEnumerable<Filter> filter )
		{
			if ( viewModelType == null )
			{
				throw new ArgumentNullException( "viewModelType" );
			}
			if ( contextViewModel == null )
			{
				throw new ArgumentNullException( "contextViewModel" );
			}
			if ( string.IsNullOrEmpty( contextViewModel.Id ) )
			{
				throw new ArgumentException( "contextViewModel must have an Id for ViewModelRequest" );
			}
			if ( contextViewModel.EntityId == null )
			{
				throw new ArgumentException( "contextViewModel must have an EntityId for ViewModelRequest" );
			}
			if ( depth < 0 )
			{
				throw new ArgumentException( "childrenDepth must be >= 0.", "depth" );
			}

			_viewModelType = viewModelType;
			_entityId = contextViewModel.EntityId;
			QueryId = contextViewModel.QueryId;
			DynamicQueryContextEntityId = contextViewModel.DynamicQueryContextEntityId;
			_depth = depth;
			_contextViewModel = contextViewModel;
			_filter = filter;
		}

		/// <summary>
		/// Uses depth 0 and no filters, and pins the result kind so that it overrides the context's
		/// own kind.
		/// </summary>
		public ViewModelRequest( Type viewModelType, ViewModel contextViewModel, DataServiceKind resultResultDataServiceKind ) : this( viewModelType, contextViewModel, 0, new List<Filter>() )
		{
			_resultDataServiceKind = resultResultDataServiceKind;
		}

		/// <summary>
		/// No arguments are checked here. Because the entity id is null, ViewModelId is null and
		/// EntityIdKind reports Entity.
		/// </summary>
		public ViewModelRequest( Type viewModelType, EntityId queryId, EntityId dynamicQueryContextEntityId, DataServiceKind resultResultDataServiceKind )
		{
			_viewModelType = viewModelType;
			_entityId = null;
			_depth = 0;
			_contextViewModel = null;
			_filter = new List<Filter>();
			_resultDataServiceKind = resultResultDataServiceKind;
			QueryId = queryId;
			DynamicQueryContextEntityId = dynamicQueryContextEntityId;
		}

		/// <summary>
		/// The entity and instance ids enable the node branch of a tree request and the standalone
		/// QueryDataServiceRequest.
		/// </summary>
		public ViewModelRequest( Type viewModelType, EntityId entityId , long instanceId, EntityId queryId, EntityId dynamicQueryContextEntityId, DataServiceKind resultResultDataServiceKind ) : this( viewModelType, queryId, dynamicQueryContextEntityId, resultResultDataServiceKind )
		{
			_entityId = entityId;
			_instanceId = instanceId;
		}

		public ViewModelRequest( Type viewModelType, EntityId queryId, EntityId dynamicQueryContextEntityId, long revisionPointId, DataServiceKind resultResultDataServiceKind ) : this( viewModelType, queryId, dynamicQueryContextEntityId, resultResultDataServiceKind )
		{
			// Only the tree query root request reads this value.
			this.RevisionPointId = revisionPointId;
		}
	}
}
