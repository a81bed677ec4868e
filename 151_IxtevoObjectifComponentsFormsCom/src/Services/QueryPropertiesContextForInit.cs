using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services
{
    /// <summary>
    /// Keeps its working state in fields inherited from the base context, and the methods here
    /// overwrite them for every requested property. So the order in which the helpers run matters
    /// more than their parameters suggest.
    /// </summary>
    internal class QueryPropertiesContextForInit : QueryPropertiesContextBase
    {
        /// <summary>
        /// Stereotype reached through a navigation's first segment, keyed by that segment, e.g.
        /// "Customer" for "Customer.Name". Only non-null stereotypes are stored.
        /// </summary>
        private Dictionary<string, StereoTypeObject>    _navigationStereotypeCache;
        /// <summary>
        /// Dummy element built for a navigation's first segment, keyed the same way. A hit here is
        /// what lets TraverseNavigationPathForQueryInit skip its lookup.
        /// </summary>
        private Dictionary<string, ElementObjectBase>   _navigationElementDummyCache;

        /// <summary>
        /// Hands the service and the request to the base class; nothing is resolved until QueryInit
        /// runs.
        /// </summary>
        public QueryPropertiesContextForInit( QueryPropertiesService queryPropertiesService
                                            , RequestedPropertiesViewData requestedProperties ) 
            : base( queryPropertiesService
                  , requestedProperties )
        {
        }

        /// <summary>
        /// Both entities are optional. The context entity is used for the write check, the owner
        /// lookup and the data extensions. The template, when given, replaces the new dummy, and
        /// its stereotype takes precedence over the requested one.
        /// </summary>
        public QueryPropertiesViewData QueryInit( Object contextEntity = null
                                                , Object templateEntity       = null
                                                , Boolean checkAccessRights   = true
                                                , Boolean checkContextStereoType = false )
        {
            // Rebuilt on every call, so dummies from an earlier query are not carried over.
            // ExecuteQueryInit's navigation relies on them being allocated here first.
            _navigationStereotypeCache    = new Dictionary<String, StereoTypeObject>();
            _navigationElementDummyCache  = new Dictionary<String, ElementObjectBase>();

            ElementObjectBase contextEntityAsIElement = ElementObjectProvider.GetElement( _service
                                                                                        , contextEntity );
            // Rejects a context whose access kind lacks Write: Read alone throws, Read|Write
            // passes. A kind of None is let through, as is a context without an entity id or no
            // context at all.
            if ( checkAccessRights
              && contextEntityAsIElement != null
              && contextEntityAsIElement.EntityId    != null
              && !contextEntityAsIElement.EntityId.ElementAccessKind.HasFlag( AccessKind.Write )
              && contextEntityAsIElement.EntityId.ElementAccessKind != AccessKind.None )
            {
                throw new InsufficientAccessRightsException( AccessKind.Write
                                                           , contextEntityAsIElement.EntityId.ElementAccessKind);
            }

            _checkAccessRights           = checkAccessRights;
            // The requested context stereotype id decides both the base stereotype and the CLR
            // type the dummy is built from. Without an id, the type falls back to IElement and
            // there is no base stereotype.
            StereoTypeObject contextStereoType       = _requestedProperties.ContextStereoTypeId != null
                                                     ? StereoTypeObject.GetStereoTypeObject( _service
                                                                                           , _requestedProperties.ContextStereoTypeId )
                                                     : null;
            Type contextType                        = contextStereoType != null ? TypeHelper.GetElementType( contextStereoType.GetObjectifType() ) : typeof( IElement );
            ElementObjectBase templateEntityAsIElement   = ElementObjectProvider.GetElement( _service
                                                                                           , templateEntity );

            // Availability of the context stereotype is checked here only when the request does
            // not ask for "StereoType" itself. If it does, GetStereoTypeForQueryInit filters the
            // selectable stereotypes instead and falls back to the base one.
            if ( checkContextStereoType )
            {
                // CheckStereoTypeAccessRestrictions
                if ( _requestedProperties.RequestedProperties.Items.FirstOrDefault( rp => rp.PropertyName == "StereoType" ) == null )
                {
                    // Without a context stereotype nothing is checked; otherwise an unavailable
                    // one aborts the whole query.
                    if( contextStereoType != null && !GetStereoTypeIsAvailableInContext( contextStereoType, true ) )
                        throw new Exception("_MESSAGE_|InsufficientAccessRightsException_StereoTypeNotAvailableForCreatingElements"); 
                }
            }

            return ExecuteQueryInit( contextEntityAsIElement
                                   , contextType
                                   , contextStereoType
                                   , templateEntityAsIElement );
        }

        /// <summary>
        /// Runs the per-property resolution. A caller other than QueryInit must first allocate the
        /// navigation caches and set _checkAccessRights, since both are assigned only in QueryInit.
        /// </summary>
        protected QueryPropertiesViewData ExecuteQueryInit( ElementObjectBase contextEntity
                                                          , Type contextType
                                                          , StereoTypeObject baseStereoType
                                                          , ElementObjectBase templateEntityAsIElement = null )
        {
            // Result container; the context stereotype id is passed back unchanged, and the four
            // collections are filled below.
            QueryPropertiesViewData queryProperties = new QueryPropertiesViewData
                                                      {
                                                          ContextStereoTypeId     = _requestedProperties.ContextStereoTypeId,
                                                          Properties              = new ViewDataCollection<QueryPropertyViewData>(),
                                                          EnumProperties          = new ViewDataCollection<QueryEnumPropertyViewData>(),
                                                          Relationships           = new ViewDataCollection<QueryRelationshipPropertyViewData>(),
                                                          DataExtensions          = new ViewDataCollection<QueryDataExtensionData>() 
                                                      };
            // Owners are keyed by navigation name, for example "ArtifactParent". These keys decide
            // which requests are routed to the two owner handlers.
            IDictionary<String, ElementObjectBase> owners = GetOwnersForContext( contextEntity
                                                                               , contextType );
            // One dummy serves the whole query: the template when one is passed, otherwise a new
            // instance of the context type carrying the base stereotype.
            ElementObjectBase elementDummy        = templateEntityAsIElement
                                                  ?? CreateElementDummy( _service
                                                                       , contextType
                                                                       , stereoType: baseStereoType != null
                                                                                   ? baseStereoType.Instance as IStereoType
                                                                                   : null );

            // Each request starts from clean per-request lists and the full path. It takes the
            // branch that matches the path's shape, then falls through the resolvers below until
            // one reports a hit.
            foreach ( RequestedPropertyViewData requestedProperty in _requestedProperties.RequestedProperties.Items )
            {
                // Reset for every request, because the resolvers append into these lists and the
                // owner and navigation branches overwrite the path and the context.
                _checkFormAccessRestriction              = false;
                _queryProperties                        = new List<QueryPropertyViewData>();
                _queryEnumProperties                    = new List<QueryEnumPropertyViewData>();
                _queryRelationshipProperties            = new List<QueryRelationshipPropertyViewData>();
                // The template's own stereotype takes precedence over the base one. Navigation may
                // replace this local for the current request only.
                StereoTypeObject contextEntityStereoType = templateEntityAsIElement?.GetStereoType( _service )
                                                         ?? baseStereoType;
                _contextEntityStereoType                = contextEntityStereoType;
                _requestedPropsContextStereoType        = _rootRequestedPropsContextStereoType;
                templateEntityAsIElement?.GetCurrentState( _service );

                // Local copy, so that navigation can swap in another dummy without affecting the
                // next request.
                ElementObjectBase currentElementDummy   = elementDummy;

                // Navigation trims the working path to its second segment. The original is kept so
                // the results can be re-keyed at the end of the iteration.
                _propertyNavigationPath                 = requestedProperty.PropertyName;
                _originalPropertyNavigationPath         = _propertyNavigationPath;
                Boolean foundProperty                   = false;

                // Branch order matters: the fixed names StereoType and CurrentState come first,
                // then dotted owner paths, bare owner names, and finally generic dotted
                // navigation. The stereotype and state branches need a stereotype; without one the
                // path drops to the later branches.
                if( _propertyNavigationPath == "StereoType"
                 && contextEntityStereoType != null )
                {
                    foundProperty = GetStereoTypeForQueryInit( contextEntityStereoType, baseStereoType );
                }

                else if( _propertyNavigationPath.StartsWith( "StereoType." )
                      && contextEntityStereoType != null )
                {
                    foundProperty = GetStereoTypePropertyForQueryInit( contextEntityStereoType, baseStereoType );
                }
                else if( _propertyNavigationPath == "CurrentState"
                      && contextEntityStereoType != null )
                {
                    foundProperty = GetCurrentStateForQueryInit( contextEntityStereoType );
                }
                else if( _propertyNavigationPath.StartsWith( "CurrentState." )
                      && contextEntityStereoType != null )
                {
                    // "CurrentState" alone yields the state enum property, whereas
                    // "CurrentState.X" reads X from the initial state.
                    foundProperty = GetCurrentStateWithPropertyForQueryInit( contextEntityStereoType, baseStereoType );
                }
                else if(    owners.Any( owner => _propertyNavigationPath.StartsWith( owner.Key + "." ) )
                         || (_propertyNavigationPath.StartsWith( "ArtifactParent" )
                             && _propertyNavigationPath.Contains( '.' )
                             && owners.ContainsKey( "ArtifactParent" ) ) )
                { // _ContextOwner.Xxx
                    // Dotted owner paths such as "ArtifactParent.Name". A true return means the
                    // ArtifactParent filter rejected the owner or the needed owner information was
                    // missing. The request is then skipped and adds nothing to the result.
                    if( HandleOwnerWithPropertyForQueryInit( owners
                                                           , requestedProperty
                                                           , ref foundProperty ) )
                        continue;
                }
                else if(    owners.Any( owner => _propertyNavigationPath == owner.Key )
                         || (_propertyNavigationPath.StartsWith( "ArtifactParent" )
                             && owners.ContainsKey( "ArtifactParent" ) ) )
                { // _ContextOwner
                    // Bare owner names. A true return skips the request the same way; otherwise
                    // the handler either marks it found or leaves it for the later resolvers.
                    if( HandleOwnerForQueryInit( contextEntity
                                               , owners
                                               , requestedProperty
                                               , ref foundProperty ) )
                        continue;
                }
                else if( _propertyNavigationPath.Contains( "." )
                      && contextEntityStereoType != null )
                { // XXX.YYY
                    // Any other dotted path, e.g. "Customer.Name". Stereotype and dummy move to
                    // what "Customer" refers to and the path is trimmed to "Name". foundProperty
                    // stays false, so the resolvers below then look up "Name".
                    TraverseNavigationPathForQueryInit( ref contextEntityStereoType
                                                      , requestedProperty
                                                      , ref currentElementDummy );
                }
                else
                {
                    // Only plain, undotted names that reach this branch set the form access
                    // restriction flag; it is cleared again at the start of each request.
                    _checkFormAccessRestriction = true;
                }

                if( !foundProperty )
                {
                    // First fallback: a built-in property of the current dummy, which after
                    // navigation is the navigated dummy.
                    foundProperty = TryFindBuiltInPropertyForQueryInit( currentElementDummy
                                                                      , requestedProperty );
                }

                if( !foundProperty )
                {
                    // The reference lookup runs only when the request states a direction through
                    // ContextIsSource.
                    if( requestedProperty.ContextIsSource != null )
                    {
                        foundProperty = TryFindReferencesForQueryInit( contextEntity
                                                                     , contextType
                                                                     , requestedProperty
                                                                     , contextEntityStereoType );
                    }
                }

                //  Nur wenn das QRP nicht durch Properties aufgelöst werden kann im instanz-DomainViewData werden userdefined properties und QRP resolved
                if( !foundProperty
                 && contextEntityStereoType != null )
                {
                    // User-defined properties are looked up through the stereotype, so they need
                    // one.
                    foundProperty = TryFindUserDefinedPropertyForQueryInit( contextEntityStereoType
                                                                          , requestedProperty );
                }

                if( !foundProperty )
                {
                    // Last resort; it returns false at once unless ContextIsSource is set.
                    foundProperty = TryFindArtifactRelationshipForQueryInit( requestedProperty
                                                                           , currentElementDummy );
                }

                // For a hit, only entries whose key has no dot lose their ContextEntityId. For
                // relationships, the same condition also sets InitiallyCreated; dotted keys keep
                // both values as produced.
                if( foundProperty )
                {
                    foreach (QueryPropertyViewData pvd in _queryProperties)
                    {
                        if ( pvd.Key != null && !pvd.Key.Contains('.') ) 
                            pvd.ContextEntityId = null;
                    }  
                    
                    foreach (QueryEnumPropertyViewData epvd in _queryEnumProperties)
                    {
                        if ( epvd.Key != null && !epvd.Key.Contains('.') ) 
                            epvd.ContextEntityId = null;
                    } 
                    
                    foreach (QueryRelationshipPropertyViewData rpvd in _queryRelationshipProperties)
                    {
                        if ( rpvd.Key != null && !rpvd.Key.Contains('.') )
                        {
                            rpvd.InitiallyCreated = true; //if not full path: root level owner -> do not delete on Save
                            rpvd.ContextEntityId  = null; //if not full path: root level owner -> do not delete on Save
                        }

                        // Unlike the key-based flags above, every target and source of every
                        // collected relationship is marked created. This includes the single owner
                        // source added by HandleOwnerForQueryInit.
                        if ( rpvd.Targets != null )
                        {
                            foreach( QueryRelationshipTargetViewData targetViewData in rpvd.Targets.Items )
                            {
                                targetViewData.IsCreated = true; // if the relationship property is initially created (InsertNew), no relationship target contained in the Targets can exist in reality!
                            }
                        }

                        if ( rpvd.Sources != null )
                        {
                            foreach( QueryRelationshipTargetViewData sourcesTargetViewData in rpvd.Sources.Items )
                            {
                                sourcesTargetViewData.IsCreated = true; // if the relationship property is initially created (InsertNew), no backward relationship targets contained in the Targets can exist in reality!
                            }
                        }
                    }   
                    
                }

                // Re-keying uses the untrimmed path. For dotted owner paths this is the second
                // time, since HandleOwnerWithPropertyForQueryInit already re-keys right after its
                // built-in lookup.
                UpdateQueryPropertyKeys( _queryProperties
                                       , _originalPropertyNavigationPath );
                UpdateQueryEnumPropertyKeys( _queryEnumProperties
                                      , _originalPropertyNavigationPath );
                UpdateQueryRelationshipPropertyKeys( _queryRelationshipProperties
                                                   , _originalPropertyNavigationPath );
                
                // The lists are appended whatever foundProperty says. A request skipped with
                // continue never reaches this point.
                queryProperties.Properties.Items.AddRange( _queryProperties );
                queryProperties.EnumProperties.Items.AddRange( _queryEnumProperties );
                queryProperties.Relationships.Items.AddRange( _queryRelationshipProperties );
            }

            // Owner flags are set once over the complete result, after all requests are in.
            SetIsOwnerPropertyFlags( queryProperties, owners, true );

            // Each requested extension is initialised from the context entity's instance, with 0
            // and an empty filter list passed to ViewDataServiceFactory.InitViewData.
            foreach( RequestedDataExtensionData requestedDataExtension in _requestedProperties.RequestedDataExtensions.Items )
            {
                // An exception while building one extension is logged and that extension is left
                // out; the remaining ones are still processed. This includes an exception raised
                // because there is no context entity.
                try
                {
                    queryProperties.DataExtensions.Add(new QueryDataExtensionData
                                                       {
                                                                  Key                 = requestedDataExtension.Key,
                                                                  ViewDataTypeFullName = requestedDataExtension.ViewDataTypeFullName,
                                                                  Data                = ViewDataServiceFactory.InitViewData( _service.Session
                                                                                                   , requestedDataExtension.ViewDataTypeFullName
                                                                                                   , contextEntity.Instance
                                                                                                   , 0
                                                                                                   , new List<Ixtevo.RiaFramework.RiaFilter.Filter>())
                                                       });
                }
                catch( Exception e )
                {
                    _logger.Warn( "Could not query the form data extension " + requestedDataExtension.ViewDataTypeFullName, e );
                }
            }

            return queryProperties;
        }

        /// <summary>
        /// Resolves "CurrentState.X" for a new element and accepts exactly two segments, otherwise
        /// it throws. X is read as a built-in value of the stereotype's initial state, e.g.
        /// "CurrentState.Name" reads Name of that state.
        /// </summary>
        private Boolean GetCurrentStateWithPropertyForQueryInit( StereoTypeObject currentStereoType
                                                               , StereoTypeObject baseStereoType )
        {
            String[] pathParts = _propertyNavigationPath.Split( '.' );
            if( pathParts.Length != 2 )
                throw new Exception( "Property name is not valid." );
            // TryGetBuiltInProperty reads from the inherited _contextElement, so it is pointed at
            // the initial state before the call.
            _contextElement = currentStereoType.GetInitialState( _service );
            object value;
            return TryGetBuiltInProperty( pathParts[1]
                                        , out value
                                        , RelationshipPropertyKind.Value
                                        , null
                                        , null
                                        , null
                                        , baseStereoType );
        }
        
        /// <summary>
        /// Artifact relationships are looked up on the current dummy, and only for requests that
        /// state a direction.
        /// </summary>
        private Boolean TryFindArtifactRelationshipForQueryInit( RequestedPropertyViewData requestedProperty
                                                               , ElementObjectBase currentElementDummy )
        {
            if( requestedProperty.ContextIsSource == null )
                return false;

            _contextElement = currentElementDummy;
            
            return TryFindArtifactRelationshipProperty( requestedProperty );
            
        }
        
        /// <summary>
        /// Same scheme as the CurrentState variant, but the built-in property is read from the
        /// stereotype object itself, e.g. "StereoType.Name". Paths with any count other than two
        /// segments throw.
        /// </summary>
        private Boolean GetStereoTypePropertyForQueryInit( StereoTypeObject currentStereoType
                                                         , StereoTypeObject baseStereoType )
        {
            object value;
            String[] pathParts = _propertyNavigationPath.Split( '.' );
            if( pathParts.Count() != 2 )
                throw new Exception( "Property name is not valid." );
            _contextElement = currentStereoType;

            return TryGetBuiltInProperty( pathParts[1]
                                        , out value
                                        , RelationshipPropertyKind.Value
                                        , null
                                        , null
                                        , null
                                        , baseStereoType );
        }
        
        /// <summary>
        /// Looks the whole working path up as a property type of the stereotype; after navigation
        /// that path is already the second segment.
        /// </summary>
        private Boolean TryFindUserDefinedPropertyForQueryInit( StereoTypeObject currentStereoType
                                                              , RequestedPropertyViewData requestedProperty )
        {
            PropertyTypeObject propertyType = currentStereoType.GetPropertyType( _service
                                                                               , _propertyNavigationPath );
            
            return GetUserDefinedPropertyValue( _propertyNavigationPath
                                              , null
                                              , null
                                              , propertyType
                                              , true
                                              , requestedProperty.QueryInstanceId
                                              , requestedProperty.RequestedAdditionalProperties );
        }

        /// <summary>
        /// Builds an empty reference relationship for a property declared on the context type. It
        /// needs a public property of exactly that name carrying a Subsets attribute, plus at least
        /// one possible target stereotype; otherwise it reports no hit.
        /// </summary>
        private Boolean TryFindReferencesForQueryInit( ElementObjectBase contextParentEntity
                                                     , Type contextType
                                                     , RequestedPropertyViewData requestedProperty
                                                     , StereoTypeObject currentStereoType )
        {
            Type propertyTargetType                     = null;
            SubsetsAttribute subsetsAttributeForProperty    = null;
            // Reflection over the context CLR type, so only properties declared in code are found
            // here; user-defined ones are left to a later resolver.
            foreach( System.Reflection.PropertyInfo propertyInfo in contextType.GetProperties() )
            {
                if( propertyInfo.Name == _propertyNavigationPath )
                {
                    subsetsAttributeForProperty = propertyInfo.GetSubsetsAttribute();
                    if( subsetsAttributeForProperty == null )
                        break;
                    // The element type comes from the attribute's SubTypeName when set, otherwise
                    // from the property's first generic argument, e.g. ICollection<IFoo> gives
                    // IFoo. A non-generic property type yields null and so no hit.
                    propertyTargetType = ! String.IsNullOrEmpty( subsetsAttributeForProperty.SubTypeName )
                                       // Use the elementtype of the subset name
                                       ? TypeHelper.GetElementType( subsetsAttributeForProperty.SubTypeName )
                                       // Use the first generic argument type as propertytype
                                       : propertyInfo.PropertyType.GetGenericArguments().FirstOrDefault();
                    break;
                }
            }

            if( propertyTargetType == null )
            {
                return false;
            }

            // Candidate target stereotypes for this property in the requested direction; an empty
            // or null list means no hit.
            IList<StereoTypeObject> relationshipTargetTypes = TypeHelper.GetRelationshipTargetStereoTypes( propertyTargetType
                                                                                                         , contextType
                                                                                                         , _service
                                                                                                         , _propertyNavigationPath
                                                                                                         , requestedProperty.ContextIsSource
                                                                                                         , true);

            if (relationshipTargetTypes == null || relationshipTargetTypes.Count == 0)
            {
                return false;
            }
            // Determine the relationship parent 
            String relationshipParentFullTypeName = ! String.IsNullOrEmpty( subsetsAttributeForProperty.SubTypeName )
                                                  ? subsetsAttributeForProperty.SubTypeName
                                                  : (propertyTargetType.IsGenericParameter
                                                    ? propertyTargetType.GetGenericArguments().First().FullName
                                                    : propertyTargetType.FullName);
            
            // Create query property, create target stereotype property infos for each directed parent for each diagram
            QueryRelationshipPropertyViewData queryRelationshipProperty = InitReferencesRelationshipPropertyViewData( contextParentEntity
                                                                                                                     , _propertyNavigationPath
                                                                                                                     , relationshipTargetTypes
                                                                                                                     , requestedProperty.ContextIsSource
                                                                                                                           .GetValueOrDefault() );
            
            // The parent type name passed here is the SubTypeName when set, otherwise one taken
            // from the target type.
            SetQueryRelationshipPropertyViewDataSpecificProperties( queryRelationshipProperty
                                                                  , null
                                                                  , currentStereoType
                                                                  , relationshipParentFullTypeName );
            // Marked as starting empty, whereas the owner handler leaves this flag null.
            queryRelationshipProperty.InitiallyEmptyOrDefault       = true;
            _queryRelationshipProperties.Add( queryRelationshipProperty );
            
            return true;
        }

        /// <summary>
        /// Looks up the working path as a built-in property of the given dummy. It honours the
        /// request's relationship kind, direction, instance id and additional properties.
        /// </summary>
        private Boolean TryFindBuiltInPropertyForQueryInit( Object currentElementDummy
                                                          , RequestedPropertyViewData requestedProperty )
        {
            _contextElement = currentElementDummy;
            Object value;
            return TryGetBuiltInProperty( _propertyNavigationPath
                                        , out value
                                        , requestedProperty.RelationshipPropertyType
                                        , requestedProperty.ContextIsSource
                                        , requestedProperty.QueryInstanceId
                                        , requestedProperty.RequestedAdditionalProperties );
        }

        /// <summary>
        /// Handles one navigation step for "X.Y". It finds what X refers to as a stereotype plus a
        /// dummy of that stereotype's type, writes both back through the ref parameters and leaves
        /// Y as the working path. Results for X are cached per query under the segment name.
        /// </summary>
        private void TraverseNavigationPathForQueryInit( ref StereoTypeObject currentStereoType
                                                       , RequestedPropertyViewData requestedProperty
                                                       , ref ElementObjectBase currentElementDummy )
        {
            String[] navigationPath = _propertyNavigationPath.Split( '.' );
            // Throws for paths with fewer or more than two segments, so "A.B.C" is rejected.
            AssertNavigationPath( navigationPath
                                , _propertyNavigationPath);
            _navigationStereotypeCache.TryGetValue(navigationPath[0], out StereoTypeObject cachedStereotype);
            _navigationElementDummyCache.TryGetValue(navigationPath[0], out ElementObjectBase cachedElement);
            // A cache hit is decided by the dummy alone. The stereotype entry is absent when the
            // first run found no stereotype, which gives null here just as it did then.
            if( cachedElement != null )
            {
                currentStereoType     = cachedStereotype;
                currentElementDummy   = cachedElement;
            }
            else
            {
                //  Get type of the referenced entity (effective or defined)
                QueryPropertiesContextForInit tmpContext = new QueryPropertiesContextForInit( _service, new RequestedPropertiesViewData() );
                // A separate context with an empty request collects the relationship for X in its
                // own lists, so nothing reaches this request's results. Its fields are set
                // directly because it never goes through QueryInit.
                tmpContext._contextElement = currentElementDummy;
                tmpContext._queryProperties = new List<QueryPropertyViewData>();
                tmpContext._queryEnumProperties        = new List<QueryEnumPropertyViewData>();
                tmpContext._queryRelationshipProperties= new List<QueryRelationshipPropertyViewData>();
                // X is first tried as a built-in relationship (RelationshipTargets kind). On a
                // hit, the first collected relationship entry supplies the target stereotype id.
                if( tmpContext.TryGetBuiltInProperty( navigationPath[0]
                                                    , out Object _
                                                    , RelationshipPropertyKind.RelationshipTargets
                                                    , requestedProperty.ContextIsSource
                                                    , requestedProperty.QueryInstanceId
                                                    , requestedProperty.RequestedAdditionalProperties ) )
                {
                    //  The referenced element is meta (not user-defined).
                    //  
                    //  Determine the stereotype that defines the referenced type...
                    QueryRelationshipPropertyViewData queryRelationshipPropertyViewData = tmpContext._queryRelationshipProperties.First();
                    currentStereoType     = StereoTypeObject.GetStereoTypeObject( _service, queryRelationshipPropertyViewData.StereoTypeEntityId );
                    if( !_navigationStereotypeCache.ContainsKey( navigationPath[0] ) && currentStereoType != null )
                    { // Build a StereoType Object for faster access in subsequent loop runs
                        _navigationStereotypeCache.Add( navigationPath[0], currentStereoType );
                    }
                    // ... and instantiate it
                    currentElementDummy   = CreateElementDummy( _service
                                                              , currentStereoType != null
                                                              ? currentStereoType.GetObjectifTypeType()
                                                              : typeof( IElement )
                                                              , stereoType: currentStereoType != null
                                                                          ? currentStereoType.Instance as IStereoType
                                                                          : null);
                    // The dummy is cached whether or not a stereotype was found.
                    if( !_navigationElementDummyCache.ContainsKey( navigationPath[0] ) )
                    { // Build an Element Object for faster access in subsequent loop runs
                        _navigationElementDummyCache.Add( navigationPath[0], currentElementDummy );
                    }
                }
                else
                {
                    //  The referenced type is user-defined, query effective type
                    StereoTypeObject navigationStereotypeObject = currentStereoType;
                    // User-defined case. currentStereoType is non-null here, since navigation is
                    // only entered with a context stereotype and the cache missed. The property is
                    // searched on the stereotype first, then on its sub-stereotypes, and the first
                    // match wins.
                    PropertyObject navigationProperty = navigationStereotypeObject.GetProperty( navigationPath[0]
                                                                                              , _service );
                    if( navigationProperty == null )
                    {
                        //  Maybe, referenced type is user-defined and has subtypes: search for propertytype in subtypes
                        foreach ( StereoTypeObject subsetStereotypeType in navigationStereotypeObject.GetAllSubStereoTypes( _service ) )
                        {
                            navigationProperty = subsetStereotypeType.GetProperty( navigationPath[0]
                                                                                 , _service );
                            if( navigationProperty != null )
                                break;
                        }
                    }

                    // Local lists for the overload that takes ref collections, so the lookup of X
                    // stays out of the request's results, as in the built-in case above.
                    ICollection<QueryPropertyViewData> queryProperties = new List<QueryPropertyViewData>();
                    ICollection<QueryEnumPropertyViewData> queryEnumProperties = new List<QueryEnumPropertyViewData>();
                    ICollection<QueryRelationshipPropertyViewData> queryRelationshipProperties = new List<QueryRelationshipPropertyViewData>();
                    if( GetUserDefinedPropertyValue( navigationPath[0]
                                                   , null
                                                   , navigationProperty
                                                   , null
                                                   , true
                                                   , ref queryProperties
                                                   , ref queryEnumProperties
                                                   , ref queryRelationshipProperties
                                                   , requestedProperty.QueryInstanceId
                                                   , requestedProperty.RequestedAdditionalProperties ) )
                    {
                        // As in the built-in case, the first relationship entry names the target
                        // stereotype, and both stereotype and dummy are cached under X.
                        QueryRelationshipPropertyViewData queryRelationshipPropertyViewData = queryRelationshipProperties.First();
                        currentStereoType     = StereoTypeObject.GetStereoTypeObject( _service, queryRelationshipPropertyViewData.StereoTypeEntityId );
                        if( !_navigationStereotypeCache.ContainsKey( navigationPath[0] ) && currentStereoType != null )
                        { // Build a StereoType Object for faster access in subsequent loop runs
                            _navigationStereotypeCache.Add( navigationPath[0], currentStereoType );
                        }
                        currentElementDummy   = CreateElementDummy( _service
                                                                  , currentStereoType != null
                                                                  ? currentStereoType.GetObjectifTypeType()
                                                                  : typeof( IElement )
                                                                  , stereoType: currentStereoType != null
                                                                              ? currentStereoType.Instance as IStereoType
                                                                              : null);
                        if( !_navigationElementDummyCache.ContainsKey( navigationPath[0] ) )
                        { // Build an Element Object for faster access in subsequent loop runs
                            _navigationElementDummyCache.Add( navigationPath[0], currentElementDummy );
                        }
                    }
                    else
                    {
                        // No user-defined relationship for X: the dummy becomes null, the
                        // stereotype is left as it was and nothing is cached. A later request with
                        // the same X repeats the lookup.
                        currentElementDummy = null;
                    }
                }
            }

            // Trimmed in every case, including a cache hit or a failed lookup, e.g.
            // "Customer.Name" becomes "Name".
            _propertyNavigationPath = navigationPath[1];
        }
        
        /// <summary>
        /// Resolves a bare owner name into a relationship whose single source is the owner. True
        /// means the caller skips the request. False means the caller continues: foundProperty is
        /// set when the relationship was built and left unchanged when the owner or its stereotype
        /// is missing, so later resolvers still run.
        /// </summary>
        private Boolean HandleOwnerForQueryInit( ElementObjectBase contextParentEntity
                                               , IDictionary<String, ElementObjectBase> owners
                                               , RequestedPropertyViewData requestedProperty
                                               , ref Boolean foundProperty )
        {
            ElementObjectBase owner;
            //  *** Owner as static target for navigation ***
            StereoTypeObject ownerParentStereoType = null;
            // A path starting "ArtifactParent (" carries a converted type filter. A missing
            // ArtifactParent owner or a missing ContextStereoType entry skips the request. So does
            // an owner stereotype whose HierarchicalSuperStereotypeId does not contain the
            // filter's id as a substring.
            if( _propertyNavigationPath.StartsWith( "ArtifactParent (" ) )
            {
                // Converted ArtifactParent TypeFilter is contained in Property
                QueryPropertyExtensions.GetNavigationAnnotationWithConvertedArtifactParent( _service, _propertyNavigationPath, out IDictionary<String, String> artifactParentInfos );

                if (owners.TryGetValue("ArtifactParent", out owner)
                    && artifactParentInfos.TryGetValue("ContextStereoType", out string parentElementStereoTypeId))
                {
                    // Also used as the relationship's parent stereotype below; it stays null for
                    // plain owner names.
                    ownerParentStereoType = owner?.GetStereoType(_service);
                    // When The Propertyname contains a ArtifactParent TypeFilter this will be checked
                    if (ownerParentStereoType != null && !ownerParentStereoType.HierarchicalSuperStereotypeId.Contains(parentElementStereoTypeId))
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                };
            }
            else
            {
                // Plain owner names are read from the owners by the full working path.
                owner = owners[_propertyNavigationPath];
            }
          
            
            if( owner == null )
                return false;
            
            // Without an owner stereotype there is no target type, so the request is left to the
            // later resolvers.
            StereoTypeObject ownerStereoType    = owner.GetStereoType( _service );
            if( ownerStereoType == null )
            {
                return false;
            }
            // The owner's stereotype is the only target stereotype, and the relationship is
            // flagged as an owner relationship.
            QueryRelationshipPropertyViewData queryRelationshipPropertyViewData
                    = InitReferencesRelationshipPropertyViewData( contextParentEntity
                                                                , _propertyNavigationPath
                                                                , new[] { ownerStereoType }
                                                                , requestedProperty.ContextIsSource.GetValueOrDefault()
                                                                , isOwner: true );
            SetQueryRelationshipPropertyViewDataSpecificProperties( queryRelationshipPropertyViewData
                                                                  , null
                                                                  , ownerParentStereoType // Set ParentStereoType from converted ArtifactParent TypeFilter
                                                                  , owner.InstanceType.FullName );
            // Unlike references, this relationship is not marked as starting empty: its sources
            // hold the owner itself, with the owner's CLR type as parent type name.
            queryRelationshipPropertyViewData.Sources = new ViewDataCollection<QueryRelationshipTargetViewData>();
            queryRelationshipPropertyViewData.InitiallyEmptyOrDefault = null;
            _queryRelationshipProperties.Add( queryRelationshipPropertyViewData );
            queryRelationshipPropertyViewData.Sources.Add( InitQueryRelationshipTargetViewData( queryRelationshipPropertyViewData.RelationshipType, owner, null ) );
            
            foundProperty = true;
            // Returns false so the caller still runs the post-processing and appends the collected
            // lists.
            return false;
        }

        /// <summary>
        /// Resolves "Owner.X". The owner becomes the context element and context stereotype, and X
        /// is tried as built-in, then user-defined, then artifact relationship. Skipping follows
        /// the same ArtifactParent filter rules as HandleOwnerForQueryInit, though the prefix test
        /// here ignores case.
        /// </summary>
        private Boolean HandleOwnerWithPropertyForQueryInit( IDictionary<String, ElementObjectBase> owners
                                                           , RequestedPropertyViewData requestedProperty
                                                           , ref Boolean foundProperty )
        {
            String[] navigationPath = _propertyNavigationPath.Split( '.' );
            AssertNavigationPath( navigationPath
                                , _propertyNavigationPath );
            ElementObjectBase owner;
            if (_propertyNavigationPath.StartsWith("ArtifactParent (", StringComparison.InvariantCultureIgnoreCase))
            {
                // Converted ArtifactParent TypeFilter is contained in Property
                IDictionary<String, String> artifactParentInfos;
                // Only the first segment carries the annotation, i.e. the part before the dot.
                QueryPropertyExtensions.GetNavigationAnnotationWithConvertedArtifactParent(_service, navigationPath[0], out artifactParentInfos);

                if (owners.TryGetValue("ArtifactParent", out owner)
                    && artifactParentInfos.TryGetValue("ContextStereoType", out string parentElementStereoTypeId))
                {
                    StereoTypeObject ownerParentStereoType = owner?.GetStereoType(_service);
                    // When The Propertyname contains a ArtifactParent TypeFilter this will be checked
                    if (ownerParentStereoType != null && !ownerParentStereoType.HierarchicalSuperStereotypeId.Contains(parentElementStereoTypeId))
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                };
            }
            else
            {
                // Plain owner names are looked up by the first segment.
                owner = owners[navigationPath[0]];
            }
            
            if( owner == null )
                return false;
            
            // The owner element becomes the context for all three lookups below, and the working
            // path is trimmed to X.
            _contextElement = owner;
            _propertyNavigationPath     = navigationPath[1];
            _contextStereoType          = owner.GetStereoType( _service );
            foundProperty = TryGetBuiltInProperty( _propertyNavigationPath
                                                 , out Object _
                                                 , requestedProperty.RelationshipPropertyType
                                                 , requestedProperty.ContextIsSource
                                                 , requestedProperty.QueryInstanceId
                                                 , requestedProperty.RequestedAdditionalProperties );
            // Keys are updated straight after the built-in lookup; the caller re-keys again after
            // its post-processing.
            UpdateQueryPropertyKeys( _queryProperties
                                  , _originalPropertyNavigationPath );
            UpdateQueryEnumPropertyKeys( _queryEnumProperties
                              , _originalPropertyNavigationPath );
            UpdateQueryRelationshipPropertyKeys( _queryRelationshipProperties
                                               , _originalPropertyNavigationPath );

            // The fallbacks run only while nothing has been found, like the main chain but without
            // the reference lookup.
            if( !foundProperty )
            {
                foundProperty = TryFindUserDefinedProperty( _propertyNavigationPath
                                                          , requestedProperty.QueryInstanceId
                                                          , requestedProperty.RequestedAdditionalProperties );
            }

            if( !foundProperty )
            {
                foundProperty = TryFindArtifactRelationshipProperty( requestedProperty );
            }
            
            // Always false, so the caller's post-processing and appending run for every owner path
            // that was not skipped.
            return false;
        }
        
        /// <summary>
        /// Builds the CurrentState enum property for a new element: first the initial state of the
        /// stereotype's context state machine, then one property per further machine from
        /// GetContextStateMachines. A further machine is added only if no collected property
        /// already has its AvailableInStereoTypeId. Reports a hit even when no machine contributes.
        /// </summary>
        private Boolean GetCurrentStateForQueryInit( StereoTypeObject currentStereoType )
        {
            IStateMachine contextStateMachine = currentStereoType.GetContextStateMachine( _service );
            if( contextStateMachine != null )
            {
                IState initialState                      = contextStateMachine.GetInitialState();
                QueryEnumPropertyViewData     stateProperty     = GetStatePropertyForInit( _propertyNavigationPath
                                                                                          , currentStereoType
                                                                                          , initialState );
                _queryEnumProperties.Add( stateProperty );
                // Available values are computed from the initial state only, with no alternative
                // states.
                AddStateAvailableValues( contextStateMachine
                                       , initialState
                                       , stateProperty
                                       , isInitialState: true, hasAlternativeStates: false );
            }

            foreach( IStateMachine contextStateMachineForProperty in GetContextStateMachines( currentStereoType ) )
            {
                IState initialStateForProperty = contextStateMachineForProperty.GetInitialState();
                // These properties are scoped to the stereotypes that the machine's default
                // behaviour returns for the current stereotype's hierarchical id, not to the
                // current stereotype itself.
                QueryEnumPropertyViewData otherQueryEnumProperty = GetStatePropertyForInit( _propertyNavigationPath
                                                                                            , contextStateMachineForProperty.GetDefaultStereoTypeBehaviorStereoTypes( currentStereoType.HierarchicalSuperStereotypeId
                                                                                                                                                                    , _service )
                                                                                            , initialStateForProperty);
                if( _queryEnumProperties.Any(enumProp => enumProp.AvailableInStereoTypeId == otherQueryEnumProperty.AvailableInStereoTypeId) == false)
                {
                    _queryEnumProperties.Add(otherQueryEnumProperty);
                    AddStateAvailableValues(contextStateMachineForProperty
                                            , initialStateForProperty
                                            , otherQueryEnumProperty
                                            , isInitialState: true, hasAlternativeStates: false);
                }
            }

            return true;
        }
        
        /// <summary>
        /// Builds the StereoType enum property. The selected value is the current stereotype; the
        /// choices are the base stereotype and all its sub-stereotypes that pass the availability
        /// check against the current one.
        /// </summary>
        private Boolean GetStereoTypeForQueryInit( StereoTypeObject currentStereoType
                                                 , StereoTypeObject baseStereoType )
        {
            QueryEnumPropertyViewData queryEnumProperty = new ()
                                                          {
                                                                   Key                             = currentStereoType.HierarchicalSuperStereotypeId,
                                                                   TypeName                        = typeof(IStereoType).FullName,
                                                                   SelectedValue                   = new QueryEnumPropertyValueViewData
                                                                                                     {
                                                                                                             Key      = currentStereoType.HierarchicalSuperStereotypeId,
                                                                                                             EntityId = currentStereoType.GetEntityId(),
                                                                                                             Value    = currentStereoType.Name
                                                                                                     },
                                                                   AvailableValues                 = new ViewDataCollection<QueryEnumPropertyValueViewData>(),
                                                                   InitiallyEmptyOrDefault         = null,
                                                                   IsReadOnly                      = GetPropertyIsReadOnly(),
                                                                   PropertySource                  = QueryPropertySourceKind.StereoType
                                                          };
            _queryEnumProperties.Add( queryEnumProperty );
            
            // Ids of stereotypes with insufficient rights are computed once for the whole
            // hierarchy and then passed to each availability check.
            HashSet<Int64> allInsufficientRightsStereoTypeIds = GetInsufficientRightsStereoTypeIds( baseStereoType, true );

            foreach ( StereoTypeObject availableStereoType in baseStereoType.GetStereoTypeWithAllSubStereoTypes( _service ) )
            {
                if( !GetStereoTypeIsAvailableInContext( availableStereoType
                                                      , currentStereoType
                                                      , allInsufficientRightsStereoTypeIds ) )
                    continue;
                InitAvailableStereoType( queryEnumProperty.AvailableValues
                                       , availableStereoType );
            }

            // When every candidate is filtered out, the base stereotype is offered anyway rather
            // than leaving no choice.
            if (queryEnumProperty.AvailableValues.Items.Count == 0)
            {
                InitAvailableStereoType( queryEnumProperty.AvailableValues
                                       , baseStereoType );
            }

            // If the current stereotype is not among the choices, the first choice becomes the
            // selection. E.g. with current S2 filtered out and choices B then S1, B is selected.
            // The property's own Key stays the current stereotype's hierarchical id.
            if( queryEnumProperty.AvailableValues.Items.All( item => item.Key !=  queryEnumProperty.SelectedValue.Key ) )
            {
                queryEnumProperty.SelectedValue = queryEnumProperty.AvailableValues.Items.FirstOrDefault();
            }
            return true;
        }
        
        /// <summary>
        /// Single-stereotype overload. It wraps the stereotype in an array and, like the other
        /// overload, passes null as the second argument and requests no alternative states.
        /// </summary>
        private QueryEnumPropertyViewData  GetStatePropertyForInit( String propertyNavigationPath
                                                                  , StereoTypeObject contextStereoType
                                                                  , IState state ) 
        {
            return GetStateProperty( propertyNavigationPath
                                   , null
                                   , new[] { contextStereoType }
                                   , state
                                   , hasAlternativeStates: false );
        }

        /// <summary>
        /// Overload for a set of stereotypes, used for the further state machines.
        /// </summary>
        private QueryEnumPropertyViewData GetStatePropertyForInit( String                        propertyNavigationPath
                                                                 , IEnumerable<StereoTypeObject> contextStereoTypes
                                                                 , IState                        state )
        {
            return GetStateProperty( propertyNavigationPath
                                   , null
                                   , contextStereoTypes
                                   , state
                                   , hasAlternativeStates: false );
        }

        /// <summary>
        /// Instantiates a dummy of elementType: IElement types through their parameterless
        /// constructor, IDomainEntityWrapper types through a constructor taking the session. The
        /// given stereotype is assigned; otherwise the session's global stereotype for the type's
        /// full name is used.
        /// </summary>
        private static ElementObjectBase CreateElementDummy( QueryPropertiesService service
                                                           , Type elementType
                                                           , IStereoType stereoType = null )
        {
            if (typeof(IElement).IsAssignableFrom(elementType))
            {
                IElement element = (IElement) Activator.CreateInstance(elementType);
                element.StereoType = ( stereoType != null ) ? stereoType : service.Session.TryGetGlobalStereoTypeByFullTypeName( elementType.FullName );
                return ElementObjectProvider.GetElement( service, element );
            }

            if (typeof(IDomainEntityWrapper).IsAssignableFrom(elementType))
            {
                IDomainEntityWrapper domainWrapper = (IDomainEntityWrapper)Activator.CreateInstance(elementType, service.Session);
                // For wrappers, the stereotype goes onto the wrapped instance, and only when that
                // instance is an IDomainElement; otherwise the wrapper is returned without one.
                IDomainElement iDomainElement = domainWrapper.GetInstance() as IDomainElement;
                if ( iDomainElement != null )
                {
                    iDomainElement.StereoType = ( stereoType != null ) ? stereoType : service.Session.TryGetGlobalStereoTypeByFullTypeName( elementType.FullName );
                }
                return ElementObjectProvider.GetDomainWrapper( service, domainWrapper );
            }

            // Any type that is neither IElement nor IDomainEntityWrapper is refused.
            throw new Exception("Not supported type " + elementType.FullName );
        }

        /// <summary>
        /// Accepts exactly two segments. A single segment such as "Name" throws ArgumentException,
        /// and three or more such as "A.B.C" throw NotImplementedException.
        /// </summary>
        private void AssertNavigationPath(String[] navigationParts, String propertyNavigationPath)
        {
            if( navigationParts.Length < 2 )
            {
                throw new ArgumentException( "Property name is not valid." );
            }

            if( navigationParts.Length != 2 )
            {
                throw new NotImplementedException( $"Property navigation is allowed to a depth of 1 only (e.g. StereoType.Name). RecursiveSearch is not implemented for {nameof(QueryInit)}!" + Environment.NewLine + $"Invalid property path: {propertyNavigationPath}" );
            }
        }
    }
}
