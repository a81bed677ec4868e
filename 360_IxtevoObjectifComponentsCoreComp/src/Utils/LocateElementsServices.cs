/*
 * Finds model elements stored through NHibernate by a backslash-separated name path, an identifier
 * or a UUID, and builds such paths back from an element. QueryEntity reads the context id from the
 * session's ObjectifSessionInfo. It then tries an identifier lookup among the context's
 * descendants first, and a path walk that starts at the context second. Each lookup runs an HQL
 * query for ids, sorts them ascending and keeps the lowest, so 0 means no match. Wrapper types
 * that implement IDomainEntityWrapper are matched through IDomainElement.SubtypeName rather than
 * the entity type name. GetContextElementOrDependencyTarget maps a context entity to the element
 * whose state is to be read.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
    public class LocateElementsServices
    {
        /// <summary>
        /// Result of splitting a path: OwnerNames holds every segment but the last, and ElementName
        /// holds the last one. Both stay null when the path is null or empty.
        /// </summary>
        private class ElementPathInfo
        {
            internal IEnumerable<string> OwnerNames {get; set;}
            internal string ElementName { get; set;}
        }

        /// <summary>
        /// Used both to split paths for lookups and to join names in CreatePath, so a path
        /// round-trips only while no element name contains this character.
        /// </summary>
        public const char DefaultPathSplitter = '\\';

        /// <summary>
        /// The `as T` cast yields null when nothing is found or the entity found is not a T.
        /// </summary>
        public static T QueryEntity<T>(RiaSession session, ElementLocatorViewData inputViewData) where T : class
        {
            return QueryEntity(session, inputViewData, typeof(T)) as T;
        }

        /// <summary>
        /// Returns null when the input is null, when the session info is not ObjectifSessionInfo,
        /// or when it has no context entity. It also returns null when neither identifier nor path
        /// is set. The identifier wins when both are set: identifier "X" with path "A\B" runs only
        /// the identifier lookup.
        /// </summary>
        public static object QueryEntity(RiaSession session, ElementLocatorViewData inputViewData, System.Type entityType)
        {
            if (inputViewData == null)
            {
                return null;
            }

            // Runs before the checks. For an empty path the info holds nulls, which is harmless
            // because the path branch runs only for a non-empty path.
            var elementPathInfo = GetInfoFromElementPath(inputViewData.ElementPath);

            var sessionInfo = session.SessionInfo as ObjectifSessionInfo;
            if (sessionInfo == null || sessionInfo.ContextEntityId == null)
            {
                return null;
            }

            // The context id arrives as a string; long.Parse throws FormatException if it is not
            // numeric.
            long contextId = long.Parse(sessionInfo.ContextEntityId.Id);

            if (!string.IsNullOrEmpty(inputViewData.ElementIdentifier))
            {
                return QueryElementByIdentifier(session, contextId, inputViewData.ElementIdentifier, entityType);
            }

            if (!string.IsNullOrEmpty(inputViewData.ElementPath))
            {
                return QueryElementInHierarchy(session, contextId, elementPathInfo.OwnerNames, elementPathInfo.ElementName, entityType);
            }
            return null;
        }

        /// <summary>
        /// Walks down one level per owner name, each time finding a child of any type under the
        /// current owner. Only the last name is matched by entityType. Example: context 5 and path
        /// "A\B\C" find A under 5, then B under A, then C under B. A missing level yields 0, and
        /// the walk continues under owner id 0.
        /// </summary>
        private static object QueryElementInHierarchy(RiaSession session, long contextId, IEnumerable<String> ownerNames, string name, System.Type entityType)
        {
            var nhSession = session.GetNHibernateSession();

            foreach (var item in ownerNames)
            {
                contextId = GetElementIdByName(nhSession, contextId, item);
            }

            long id;
            // Wrapper types are stored as generic IDomainElement rows told apart by SubtypeName,
            // so they need the dedicated query.
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityType))
            {
                id = GetDomainElementIdByName(nhSession, contextId, name, entityType);
            }
            else
            {
                id = GetElementIdByName(nhSession, contextId, name, entityType); 
            }
            return EntityService.QueryEntity(session, new EntityId(entityType, id.ToString()));
        }

        /// <summary>
        /// Unlike the path lookup, this search is not limited to direct children: any element below
        /// the context in the hierarchy can match.
        /// </summary>
        private static object QueryElementByIdentifier(RiaSession session, long contextId, string identifier, System.Type entityType)
        {
            var nhSession = session.GetNHibernateSession();
            long id;
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityType))
            {
                id = GetDomainElementIdByIdentifier(nhSession, contextId, identifier, entityType);
            }
            else
            {
                id = GetElementIdByIdentifier(nhSession, contextId, identifier, entityType);
            }
            return EntityService.QueryEntity(session, new EntityId(entityType, id.ToString()));
        }

        /// <summary>
        /// The id is used as found, so an unknown UUID gives an EntityId with id 0. The lookup is
        /// not scoped to any context.
        /// </summary>
        public static T GetEntityByUuid<T>(RiaSession session, string uuid) where T : class
        {
            var nhSession = session.GetNHibernateSession();
            long id = GetElementIdByUuid(nhSession, uuid, typeof(T)); 
            var entityId = new EntityId(typeof(T), id.ToString());

            return EntityService.QueryEntity<T>(session, entityId);
        }

        /// <summary>
        /// Path segments before the last are resolved as Organizations and the last as a Project,
        /// starting from a root element. Example: "OrgA\OrgB\Proj".
        /// </summary>
        public static EntityId GetProjectIdFromPath(RiaSession session, string path)
        {
            return GetElementIdFromPath(session, path, typeof(Project), typeof(Organization));
        }

        public static EntityId GetProjectIdFromUuid(RiaSession session, string uuid)
        {
            return GetElementIdFromUuid(session, uuid, typeof(Project));
        }

        public static EntityId GetOrganizationIdFromPath(RiaSession session, string path)
        {
            return GetElementIdFromPath(session, path, typeof(Organization));
        }

        public static EntityId GetOrganizationIdFromUuid(RiaSession session, string uuid)
        {
            return GetElementIdFromUuid(session, uuid, typeof(Organization));
        }

        /// <summary>
        /// A result of 0 (no match) is turned into null.
        /// </summary>
        private static EntityId GetElementIdFromUuid(RiaSession session, string uuid, System.Type elementType)
        {
            var nhSession = session.GetNHibernateSession();
            long elementId = GetElementIdByUuid(nhSession, uuid, elementType);
            if (elementId == 0)
            {
                return null;
            }

            return new EntityId(elementType, elementId.ToString());
        }

        /// <summary>
        /// The id starts as null, so the first segment must name a root element (owner IS NULL).
        /// Each later segment is searched under the id found before it. Without ownerType every
        /// segment must be of elementType. A path with no separator still gives one segment, so an
        /// empty path searches for the name "".
        /// </summary>
        public static EntityId GetElementIdFromPath(RiaSession session, string path, System.Type elementType, System.Type ownerType = null)
        {
            var nhSession = session.GetNHibernateSession();

            var pathItems = path.Split(new[] { DefaultPathSplitter }).ToList();

            long? id = null;
            for (int index = 0; index < pathItems.Count; index++)
            {
                var name = pathItems[index];
                System.Type type = elementType;

                if (ownerType != null)
                {
                    // Compares by position, so only the final segment is matched with elementType.
                    if (index != pathItems.Count - 1)
                    {
                        type = ownerType;
                    }
                }
                long theId = GetElementIdByName(nhSession, id, name, type);
                id = theId;
            }

            // Any unmatched segment propagates 0 to the end, because later segments are searched
            // under owner 0.
            var value = id != null ? id.Value : 0;

            if (value == 0)
            {
                return null;
            }

            return new EntityId(elementType, value.ToString());
        }

        /// <summary>
        /// Gives the lowest matching id, or 0 when there is none (the default of long).
        /// </summary>
        public static long GetElementIdByName(ISession session, long? ownerId, string name, System.Type elementType = null)
        {
            return GetElementIdsByName(session, ownerId, name, elementType).FirstOrDefault();
        }

        /// <summary>
        /// Compares the entity type by its short Name with EntityTypeName, and a null owner matches
        /// only root elements. The name is bound as a parameter, with null sent as "". Sorting
        /// ascending makes callers that take the first id get the smallest one on every call.
        /// </summary>
        public static IOrderedEnumerable<long> GetElementIdsByName(ISession session, long? ownerId, string name, System.Type elementType = null)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("SELECT el.Id AS Id");
            builder.AppendLine("FROM IElement el");
            builder.AppendLine("WHERE el.Name = :name");
            if (elementType != null)
            {
                builder.AppendLine(string.Format("AND el.EntityTypeName = '{0}'", elementType.Name));
            }
            if (ownerId != null)
            {
                builder.AppendLine(string.Format("AND el.Owner.Id = {0}", ownerId.Value));
            }
            else
            {
                builder.AppendLine("AND el.Owner.Id IS NULL");
            }

            var result = session.CreateQuery(builder.ToString())
                .SetParameter("name", name ?? string.Empty)
                .List<long>();
            return result.OrderBy(id => id);
        }

        public static long GetDomainElementIdByName(ISession session, long? ownerId, string name, System.Type elementType)
        {
            return GetDomainElementIdsByName(session, ownerId, name, elementType).FirstOrDefault();
        }

        /// <summary>
        /// Joins IElement to IDomainElement on the shared Id. The subtype is compared with the
        /// type's FullName, unlike the Name used in GetElementIdsByName.
        /// </summary>
        public static IOrderedEnumerable<long> GetDomainElementIdsByName(ISession session, long? ownerId, string name, System.Type elementType)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("SELECT el.Id AS Id");
            builder.AppendLine("FROM IElement el, IDomainElement dom");
            builder.AppendLine("WHERE dom.Id = el.Id");
            builder.AppendLine("AND el.EntityTypeName = 'IDomainElement'");
            builder.AppendLine(string.Format("AND dom.SubtypeName = '{0}'", elementType.FullName));
            builder.AppendLine("AND el.Name = :name");
            if (ownerId != null)
            {
                builder.AppendLine(string.Format("AND el.Owner.Id = {0}", ownerId.Value));
            }
            else
            {
                builder.AppendLine("AND el.Owner.Id IS NULL");
            }

            var result = session.CreateQuery(builder.ToString())
                .SetParameter("name", name ?? string.Empty)
                .List<long>();
            return result.OrderBy(id => id);
        }

        private static long GetElementIdByIdentifier(ISession session, long contextId, string identifier, System.Type elementType)
        {
            // The last dotted part of the full name is used as the HQL entity name. For example,
            // "A.B.Requirement" becomes "Requirement", whose Identifier property is read through
            // the join on Id.
            string elementTypeName = elementType.FullName.Split('.').Last();

            StringBuilder builder = new StringBuilder();
            builder.AppendLine(string.Format("SELECT elType.Id AS Id"));

            builder.AppendLine(string.Format("FROM IElement el, {0} elType", elementTypeName));
            builder.AppendLine(string.Format("WHERE elType.Id = el.Id"));
            builder.AppendLine("AND elType.Identifier = :identifier");
            // HierarchicalOwnerId is matched as text containing the context id followed by a
            // comma, so any descendant of the context matches. The id must start the text or
            // follow a comma, so an id such as 12 does not match an owner 112.
            builder.AppendLine(string.Format("AND (el.HierarchicalOwnerId LIKE '{0},%' OR el.HierarchicalOwnerId LIKE '%,{0},%')", contextId));

            var result = session.CreateQuery(builder.ToString())
                .SetParameter("identifier", identifier ?? string.Empty)
                .List<long>();
            return result.OrderBy(id => id).FirstOrDefault();
        }

        public static long GetElementIdByUuid(ISession session, string uuid, System.Type elementType)
        {
            // elementType only picks the joined entity; the UUID itself is read from IElement and
            // is not limited to any owner or context.
            string elementTypeName = elementType.FullName.Split('.').Last();

            StringBuilder builder = new StringBuilder();
            builder.AppendLine(string.Format("SELECT elType.Id AS Id"));

            builder.AppendLine(string.Format("FROM IElement el, {0} elType", elementTypeName));
            builder.AppendLine(string.Format("WHERE elType.Id = el.Id"));
            builder.AppendLine("AND el.Uuid = :uuid");

            var result = session.CreateQuery(builder.ToString())
                .SetParameter("uuid", uuid ?? string.Empty)
                .List<long>();
            return result.OrderBy(id => id).FirstOrDefault();
        }

        /// <summary>
        /// For wrapper types the identifier is stored as an IDomainElementProperty row named
        /// 'Identifier' and is compared through ValueAsString. It uses the same descendant test on
        /// HierarchicalOwnerId as the typed lookup.
        /// </summary>
        private static long GetDomainElementIdByIdentifier(ISession session, long contextId, string identifier, System.Type elementType)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(string.Format("SELECT el.Id AS Id"));

            builder.AppendLine(string.Format("FROM IElement el, IDomainElement dom, IDomainElementProperty prop"));
            builder.AppendLine(string.Format("WHERE dom.Id = el.Id"));
            builder.AppendLine(string.Format("AND prop.DomainElement.Id = dom.Id"));
            builder.AppendLine(string.Format("AND prop.PropertyName = 'Identifier'"));
            builder.AppendLine(string.Format("AND dom.SubtypeName = '{0}'", elementType.FullName));
            builder.AppendLine(string.Format("AND (el.HierarchicalOwnerId LIKE '{0},%' OR el.HierarchicalOwnerId LIKE '%,{0},%')", contextId));
            builder.AppendLine("AND prop.ValueAsString = :identifier");
            
            var result = session.CreateQuery(builder.ToString())
                .SetParameter("identifier", identifier ?? string.Empty)
                .List<long>();
            return result.OrderBy(id => id).FirstOrDefault();
        }

        /// <summary>
        /// Example: "A\B\C" gives owners A, B and element C; "C" gives no owners and element C.
        /// Take is lazy over the split array.
        /// </summary>
        private static ElementPathInfo GetInfoFromElementPath(string path )
        {
            ElementPathInfo info = new ElementPathInfo();
            if(string.IsNullOrEmpty(path))
            {
                return info;
            }
            var names = path.Split(DefaultPathSplitter);
            info.OwnerNames = names.Take(names.Length - 1);
            info.ElementName = names.Last();
            return info;
        }

        /// <summary>
        /// Prepends each ancestor returned by parentSelector until it returns null. Example: C with
        /// parent B and grandparent A gives "A\B\C". Only the starting element's name is checked
        /// for emptiness.
        /// </summary>
        public static string CreatePath(IElement element, Func<IElement, IElement> parentSelector)
        {
            if (element == null || string.IsNullOrEmpty(element.Name))
            {
                return string.Empty;
            }

            string path = element.Name;

            IElement parent = parentSelector(element);

            while (parent != null)
            {
                path = parent.Name + DefaultPathSplitter + path;
                parent = parentSelector(parent);
            }

            return path;
        }

        /// <summary>
        /// Needs the first input view data to be a QueryCurrentElementStateViewData, or returns
        /// null. The special-case mapping runs first. Then a wrapper is unwrapped to its instance,
        /// a depends relationship is resolved to itself or one of its ends, a plain IElement is
        /// used as is, and anything else gives null.
        /// </summary>
        public static IElement GetContextElementOrDependencyTarget(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas)
        {
            var queryStateViewData = inputViewDatas.FirstOrDefault() as QueryCurrentElementStateViewData;

            if (contextEntity == null || queryStateViewData == null)
            {
                return null;
            }

            IElement contextElement = HandleSpecialCases(contextEntity);
            if (contextElement == null)
            {
                if (contextEntity is IDomainEntityWrapper)
                {
                    contextElement = ((IDomainEntityWrapper)contextEntity).GetInstance() as IElement;
                    if (contextElement is IDependsRelationship)
                    {
                        contextElement = GetDependsRelationshipStateElement(session, contextElement as IDependsRelationship, queryStateViewData);
                    }
                }
                else if (contextEntity is IDependsRelationship)
                {
                    contextElement = GetDependsRelationshipStateElement(session, contextEntity as IDependsRelationship, queryStateViewData);
                }
                else if (contextEntity is IElement)
                {
                    contextElement = contextEntity as IElement;
                }
            }
            return contextElement;
        }


        /// <summary>
        /// Maps a link-like entity to one of its ends; the first matching type test wins. A null
        /// result, either for an unlisted type or a null end, lets the caller fall through to the
        /// general cases.
        /// </summary>
        private static IElement HandleSpecialCases(object contextEntity)
        {
            if (contextEntity is ActivityResource)
            {
                return ((ActivityResource)contextEntity).Activity;
            }

            if (contextEntity is IUsesRelationship)
            {
                return ((IUsesRelationship)contextEntity).IncludingUseCase;
            }

            if (contextEntity is IExtendsRelationship)
            {
                return ((IExtendsRelationship)contextEntity).ExtendedUseCase;
            }

            if (contextEntity is IGeneralisation)
            {
                return ((IGeneralisation)contextEntity).SuperClass;
            }

            if (contextEntity is IAssociation)
            {
                return ((IAssociation)contextEntity).FirstClass;
            }

            if (contextEntity is IAggregation)
            {
                return ((IAggregation)contextEntity).Container;
            }

            if (contextEntity is ElementAccess)
            {
                return ((ElementAccess)contextEntity).Element;
            }
            return null;
        }

        /// <summary>
        /// The relationship itself is returned when it has a current state or when its stereotype
        /// yields a state machine for its context. A null StereoType gives no state machine through
        /// `?.`. Otherwise one of its ends is chosen.
        /// </summary>
        private static IElement GetDependsRelationshipStateElement(RiaSession session, IDependsRelationship dependsRelationship, QueryCurrentElementStateViewData queryStateViewData)
        {
            if (dependsRelationship == null)
            {
                return null;
            }

            if (dependsRelationship.CurrentState != null)
            {
                return dependsRelationship;
            }

            var stateMachine = dependsRelationship.StereoType?.GetContextStateMachine(session, session.GetContext(dependsRelationship));

            if (stateMachine != null)
            {
                return dependsRelationship;
            }

            return GetTargetElement(session, dependsRelationship, queryStateViewData);
        }

        /// <summary>
        /// Picks the end opposite the parent view, comparing entity ids while ignoring versions. If
        /// the parent view is the server element, the client element is returned; in every other
        /// case the server element is. No parent view id gives null.
        /// </summary>
        private static IElement GetTargetElement(RiaSession session, IDependsRelationship contextElement, QueryCurrentElementStateViewData queryStateView)
        {
            if(queryStateView.ParentViewEntityId == null)
            {
                return null;
            }
            if(queryStateView.ParentViewEntityId.EqualsIgnoreVersion(EntityService.GetEntityId(session, contextElement.ServerElement)))
            {
                return contextElement.ClientElement;
            }
            return contextElement.ServerElement;
        }
    }
}
