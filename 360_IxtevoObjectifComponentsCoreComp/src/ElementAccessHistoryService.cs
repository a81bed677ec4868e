/*
 * Records, per project user, which model elements were accessed most recently. The service takes
 * the context entity and every valid input view data and turns each into an element. Diagram
 * elements are swapped for their semantic element, and query, pattern, glossary and reference-type
 * entities are rejected. For each distinct element it finds the current user's project user,
 * creates an access history if there is none, and stamps or adds an access entry with the current
 * UTC time. It then trims the oldest entry once the history holds more than 15. ExecuteCommand is
 * the only entry point that routes the single operation id here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
	using System.Data;

	/// <summary>
	/// Ties RepeatableRead isolation to the AddElementToElementAccessHistory operation by name.
	/// </summary>
	[IsolationLevel("AddElementToElementAccessHistory", IsolationLevel.RepeatableRead)]
    public class ElementAccessHistoryService : IModelService
    {
        public ViewData AddElementToElementAccessHistory(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            try {
                var elements = new List<IElement>();
                IElement contextElement;
                if (this.GetValidElementForAccessHistory(contextEntity, out contextElement)) {
                    elements.Add(contextElement);
                }
                foreach (ViewData viewData in inputViewDatas) {
                    // Input view data without a valid id are skipped before any entity query runs.
                    if (viewData.ViewDataId.IsValid) {
                        var inputElementEntity = session.QueryEntity(viewData.EntityId);
                        IElement inputElement;
                        if (this.GetValidElementForAccessHistory(inputElementEntity, out inputElement)) {
                            elements.Add(inputElement);
                        }
                    }
                }

                // Distinct keeps one history update per element when the context and an input
                // resolve to the same element. This can happen, for example, when two diagram
                // shapes share one semantic element.
                foreach (var element in elements.Distinct()) {
                    Project project;
                    // Elements without a resolvable project are skipped, since histories are kept
                    // per project user.
                    if (!element.TryGetProject(session, out project)) {
                        continue;
                    }
                    var databaseUser = session.GetDatabaseUserOrDefault();
                    var projectUser = databaseUser?.GetProjectUser(project);
                    if (projectUser == null) {
                        continue;
                    }
                    if (projectUser.ElementAccessHistory == null) {
                        projectUser.ElementAccessHistory = new ElementAccessHistory();
                        // A new history is saved before any access entry points at it.
                        session.SaveOrUpdate(projectUser.ElementAccessHistory);
                    }

                    // An existing entry for the element is reused, so each element gets one entry
                    // whose timestamp moves forward.
                    ElementAccess elementAccess = projectUser.ElementAccessHistory.ElementAccesses.FirstOrDefault(ea => ea.Element == element);

                    if (elementAccess == null) {
                        elementAccess = new ElementAccess();
                        elementAccess.ElementAccessHistory = projectUser.ElementAccessHistory;
                        elementAccess.Element = element;
                    }
                    elementAccess.AccessDateTime = DateTime.UtcNow;
                    session.SaveOrUpdate(elementAccess);

                    // At most one entry, the one with the earliest AccessDateTime, is deleted per
                    // element on each call. With 16 entries, the oldest one goes.
                    if (projectUser.ElementAccessHistory.ElementAccesses.Count > 15) {
                        session.Delete(projectUser.ElementAccessHistory.ElementAccesses.OrderBy(ea => ea.AccessDateTime).First());
                    }
                }

                // Nothing is returned on success; the operation exists only for its side effects.
                return null;
            } catch (Exception) {
                // Any failure discards the session's pending changes and returns null instead of
                // throwing, so the caller sees no error.
                session.Clear();
                return null;
            }
        }

        /// <summary>
        /// Returns true only when a non-null element that belongs in the history remains, and hands
        /// that element back through contextElement.
        /// </summary>
        private bool GetValidElementForAccessHistory(object contextEntity, out IElement contextElement) {
            if (contextEntity == null) {
                contextElement = null;
                return false;
            }
            var hasElement = contextEntity.TryCastToIElement(out contextElement);
            if (!hasElement) {
                return false;
            }

            if (contextElement is IDiagramElement diagramElement) {
                if (diagramElement.SemanticElement == null || diagramElement.SemanticElement is PseudoState) {
                    contextElement = null;
                    return false;
                }

                contextElement = diagramElement.SemanticElement;
            }

            if (contextElement is QueryInstance or HierarchicalQuery or QueryType or CustomizedViewType 
                or ModelActivityElement or Pattern or GlossaryEntry) {
                contextElement = null;
                return false;
            }

            // This check looks at the original entity's type, not the semantic element, so
            // reference entities are rejected even when they cast to an element.
            if (IsReferenceOfElementAttribute.GetFromType(contextEntity.GetType()) != null) {
                contextElement = null;
                return false;
            }
            return contextElement != null;
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter) {
            ViewData viewData = null;
            if (operationId == "AddElementToElementAccessHistory") {
                viewData = this.AddElementToElementAccessHistory(session, contextEntity, inputViewDatas, filter);
            } else {
                // Any operation id other than the single supported one throws.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return viewData;
        }
    }
}
