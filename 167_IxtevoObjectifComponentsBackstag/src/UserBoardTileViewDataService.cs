/*
 * Maps a UserBoardTile entity to its view data and back. Reading fills the tile's layout fields,
 * name, colour, linked element, current state and owning group id. It also builds TileContents by
 * deserializing the tile's cached content bytes into ViewData objects, whose concrete type is
 * found through a ViewType lookup. It also sorts the linked element into a
 * UserBoardTileContentKind from its organization kind, its project stereotype and its project
 * kind. Writing copies the layout fields back and either relinks, clears or renames the tile's
 * element. Creating a tile links it to a group, an element or an unwrapped domain object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class UserBoardTileViewDataService : EntityViewDataServiceBase<UserBoardTileViewData, UserBoardTile>
    {
        /// <summary>
        /// Turns a uuid string into the matching ViewType. A string that is not a valid Guid
        /// returns null without querying. Otherwise NHibernate's UniqueResult gives null when no
        /// ViewType has that ViewUuid and throws when more than one does.
        /// </summary>
        private ViewType GetViewType(RiaSession session, string viewTypeUuid)
        {
            Guid id = Guid.Empty;
            if( Guid.TryParse( viewTypeUuid, out id ) )
            {
                return session.GetNHibernateSession().CreateCriteria( typeof( ViewType ) )
                    .Add( Restrictions.Eq( "ViewUuid", id ) )
                    .UniqueResult<ViewType>();
            }

            return null;
        }

        protected override void CopyFromEntity(RiaSession session, UserBoardTileViewData resultViewData, object parentEntity,
        UserBoardTile sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            IEnumerable<KeyValuePair<object, Type>> viewEntities = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> viewChildrenCount = null;
            // At a depth above zero, the extending entities under "TileContents" are loaded with
            // only the filter. At depth zero, the caller's childCounts are used instead, so
            // childCounts must be non-null in that case.
            if( sourceEntity != null && depth > 0 )
            {
                viewEntities = ViewDataServiceFactory.LoadExtendingEntities<UserBoardTileViewData>( session, "TileContents", sourceEntity, filter );
            }
            else if( sourceEntity != null )
            {
                viewChildrenCount = childCounts.GetExtensionChildrenCounts( "TileContents" );
                viewEntities = ViewDataServiceFactory.LoadExtendingEntities<UserBoardTileViewData>( session, "TileContents", sourceEntity, filter, childCounts );
            }

            if( sourceEntity != null )
            {
                // The owner path is built from the element's owners and excludes the element
                // itself.
                resultViewData.ElementOwnerPath = this.CalculateOwnerPath( sourceEntity.Element );
                List<ViewData> viewDatas = new List<ViewData>();
                // The ViewData known types are listed once here and reused to resolve every cached
                // content below.
                var knownTypes = ViewData.GetKnownTypes().ToList();

                // Each cache entry contributes at most one ViewData. An entry is left out of
                // TileContents when it has no bytes, when its ViewTypeUuid resolves to no
                // ViewType, or when no known type has a FullName equal to the view type's
                // FullyQualifiedName. It is also left out when DataContractSerializer fails to
                // read the bytes.
                foreach( var serializedContent in sourceEntity.UserBoardTileContentCaches )
                {
                    if( serializedContent.ValueAsByteArray != null )
                    {
                        var viewType = this.GetViewType( session, serializedContent.ViewTypeUuid );
                        if( viewType == null )
                            continue;
                        var type = knownTypes.FirstOrDefault( cur => cur.FullName == viewType.FullyQualifiedName );
                        if( type != null )
                        {
                            try
                            {
                                using( MemoryStream ms = new MemoryStream( serializedContent.ValueAsByteArray ) )
                                {
                                    var viewData = (ViewData)new DataContractSerializer( type ).ReadObject( ms );
                                    viewDatas.Add( viewData );
                                }
                            }
                            catch { }
                        }
                    }
                }

                // Only the contents that deserialized successfully reach the lazy collection, in
                // the same order as the cache entries.
                resultViewData.TileContents = new LazyViewDataCollection<ViewData>( viewDatas );

                if( sourceEntity.Element is Organization )
                {
                    Organization organization = (Organization)sourceEntity.Element;

                    // The entity's colour is set to 0 here, before the later CustomColor copy
                    // runs, so an organization tile always reports CustomColor 0.
                    sourceEntity.CustomColor = 0;

                    resultViewData.Note = organization.Note;
                    // An organization whose OrganizationKind is Organization is shown as a Client
                    // tile. Every other organization kind is shown as an Organization tile.
                    resultViewData.ContentKind = organization.OrganizationKind == OrganizationKind.Organization
                        ? UserBoardTileContentKind.Client
                        : UserBoardTileContentKind.Organization;
                }
                else if( sourceEntity.Element is Project )
                {
                    Project project = (Project)sourceEntity.Element;
                    resultViewData.Note = project.Note;
                    resultViewData.ProjectCustomColor = project.CustomColor;

                    IStereoType stereotypePortfolio = null, stereotypeProgram = null;
                    IStereoType current = sourceEntity.Element.StereoType;
                    // A project counts as a portfolio when a stereotype named "Portfolio" is found
                    // and the element's stereotype id starts with that stereotype's
                    // HierarchicalSuperStereotypeId. Because this is a prefix test, the Portfolio
                    // stereotype itself and any stereotype whose id extends it both match.
                    // Portfolio is tested before Program, so a project matching both gets a
                    // portfolio kind.
                    if( ProjectExtension.TryGetStereoTypeByName( session, project, "Portfolio", out stereotypePortfolio ) && current.HierarchicalSuperStereotypeId.StartsWith( stereotypePortfolio.HierarchicalSuperStereotypeId ) )
                    {
                        // Within each stereotype branch, Permanent and Planner projects get their
                        // own kinds and every other ProjectKind falls to the plain kind. For
                        // example, a Planner project under Program becomes ProgramPlanner.
                        switch( project.ProjectKind )
                        {
                            case ProjectKind.Permanent:
                                resultViewData.ContentKind = UserBoardTileContentKind.PortfolioPermanent;
                                break;
                            case ProjectKind.Planner:
                                resultViewData.ContentKind = UserBoardTileContentKind.PortfolioPlanner;
                                break;
                            default:
                                resultViewData.ContentKind = UserBoardTileContentKind.Portfolio;
                                break;
                        }
                    }
                    else if( ProjectExtension.TryGetStereoTypeByName( session, project, "Program", out stereotypeProgram ) && current.HierarchicalSuperStereotypeId.StartsWith( stereotypeProgram.HierarchicalSuperStereotypeId ) )
                    {
                        switch( project.ProjectKind )
                        {
                            case ProjectKind.Permanent:
                                resultViewData.ContentKind = UserBoardTileContentKind.ProgramPermanent;
                                break;
                            case ProjectKind.Planner:
                                resultViewData.ContentKind = UserBoardTileContentKind.ProgramPlanner;
                                break;
                            default:
                                resultViewData.ContentKind = UserBoardTileContentKind.Programme;
                                break;
                        }
                    }
                    else
                    {
                        switch( project.ProjectKind )
                        {
                            case ProjectKind.Permanent:
                                resultViewData.ContentKind = UserBoardTileContentKind.ProjectPermanent;
                                break;
                            case ProjectKind.Planner:
                                resultViewData.ContentKind = UserBoardTileContentKind.ProjectPlanner;
                                break;
                            default:
                                resultViewData.ContentKind = UserBoardTileContentKind.Project;
                                break;
                        }
                    }
                }
                else
                {
                    // Any element that is neither an Organization nor a Project, including a
                    // missing element, is shown with the generic Element kind.
                    resultViewData.ContentKind = UserBoardTileContentKind.Element;
                }
            }

            if( sourceEntity != null )
            {
                if( depth == 1 )
                {
                    EntityId id = EntityService.GetEntityId( session, sourceEntity );
                    GetGrandChildCounts( session, id );
                }

                // These layout and display fields are copied one to one and are written back in
                // the same way by CopyToEntity.
                resultViewData.TileIndex = sourceEntity.TileIndex;
                resultViewData.IsFlowBreak = sourceEntity.IsFlowBreak;
                resultViewData.Size = sourceEntity.Size;
                resultViewData.IsMaximized = sourceEntity.IsMaximized;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.CustomColor = sourceEntity.CustomColor;

                if( sourceEntity.Element != null )
                {
                    resultViewData.ElementId = EntityService.GetEntityId( session, sourceEntity.Element );
                    resultViewData.ElementName = sourceEntity.Element.Name;

                    // State icon, id and name are filled only when the element has a current
                    // state; otherwise they keep their defaults.
                    if( sourceEntity.Element.CurrentState != null )
                    {
                        resultViewData.CurrentStateIcon = sourceEntity.Element.CurrentState.Icon;
                        resultViewData.CurrentStateId = EntityService.GetEntityId( session, sourceEntity.Element.CurrentState );
                        resultViewData.CurrentStateName = sourceEntity.Element.CurrentState.Name;
                    }
                }

                if( sourceEntity.UserBoardTileGroup != null )
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId( session, sourceEntity.UserBoardTileGroup );
                }
            }
            else if( parentEntity != null )
            {
                // With no source entity, the owner id is taken from the parent object.
                resultViewData.OwnerEntityId = EntityService.GetEntityId( session, parentEntity );
            }
        }

        /// <summary>
        /// Walks the Owner chain upward from the element's own owner and records each name, using "
        /// - " for a missing or empty name. The list is then reversed so the topmost owner comes
        /// first, and joined with backslashes. For example, an element owned by P, where P is owned
        /// by root R, gives "R\P". A null element or an element without an owner gives an empty
        /// string.
        /// </summary>
        private string CalculateOwnerPath(IElement element)
        {
            if( element == null )
            {
                return string.Empty;
            }

            List<string> OwnerNames = new List<string>();
            for( IElement owner = element.Owner; owner != null; owner = owner.Owner )
                OwnerNames.Add( string.IsNullOrEmpty( owner.Name ) ? " - " : owner.Name );

            if( OwnerNames.Count == 0 )
            {
                return string.Empty;
            }

            OwnerNames.Reverse();
            return string.Join( "\\", OwnerNames );
        }

        protected override void CopyToEntity(RiaSession session, UserBoardTile targetEntity, UserBoardTileViewData sourceViewData)
        {
            targetEntity.TileIndex = sourceViewData.TileIndex;
            targetEntity.IsFlowBreak = sourceViewData.IsFlowBreak;
            targetEntity.Size = sourceViewData.Size;
            targetEntity.IsMaximized = sourceViewData.IsMaximized;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.CustomColor = sourceViewData.CustomColor;

            // sourceId is the id of the element the tile currently points to, or null when it has
            // none.
            EntityId sourceId = targetEntity.Element == null ? null : EntityService.GetEntityId( session, targetEntity.Element );
            // If the view data has no element id, the tile is unlinked. If the id differs from the
            // current one even with versions ignored, the tile is relinked to the element queried
            // by that id. If the id also passes the == comparison, only the element's name is
            // taken from the view data and the element is saved. An id that matches with versions
            // ignored but fails == ends in a MultiUserException of kind EntityDeleted.
            if( sourceViewData.ElementId == null )
            {
                targetEntity.Element = null;
            }
            else if( !sourceViewData.ElementId.EqualsIgnoreVersion( sourceId ) )
            {
                targetEntity.Element = EntityService.QueryEntity<IElement>( session, sourceViewData.ElementId );
            }
            else if( sourceId == sourceViewData.ElementId )
            {
                targetEntity.Element.Name = sourceViewData.ElementName;
                session.SaveOrUpdate( targetEntity.Element );
            }
            else
            {
                throw new MultiUserException( MultiUserExceptionKind.EntityDeleted );
            }

            // The tile is saved after its element link has been settled.
            session.SaveOrUpdate( targetEntity );
        }

        protected override UserBoardTile CreateEntity(RiaSession session, object parentEntity)
        {
            UserBoardTile result = null;

            // The parent's type decides the attachment. A UserBoardTileGroup owns the new tile and
            // an IElement becomes the parent of its Instance. A domain wrapper is unwrapped with
            // GetInstance and checked again, and any other parent yields null.
            if( parentEntity is UserBoardTileGroup )
            {
                UserBoardTileGroup UserBoardTileGroup = (UserBoardTileGroup)parentEntity;
                result = new UserBoardTile( session );
                result.UserBoardTileGroup = UserBoardTileGroup;
            }
            else if( parentEntity is IElement )
            {
                IElement parentElement = (IElement)parentEntity;
                result = new UserBoardTile( session );
                result.Instance.Parent = parentElement;
            }
            else if( typeof( IDomainEntityWrapper ).IsAssignableFrom( parentEntity.GetType() ) )
            {
                result = CreateEntity( session, ((IDomainEntityWrapper)parentEntity).GetInstance() );
            }

            return result;
        }
    }
}
