/*
 * Fills a PersonaNode simple view data from a live node or a revision, and supplies persona nodes
 * as extra children of a requirements diagram. Both copy methods set the stereotype custom colour
 * from the node's persona, then copy layout and stereotype fields. Only the live copy resolves an
 * owner id: the use case diagram first, then the requirements diagram, then the parent when the
 * node itself is null. LoadExtendingEntities returns children only when the parent view data type,
 * the extension point name and the parent's runtime type all match the requirements diagram
 * strings. Each child is paired with the view data type used to show it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class PersonaNodeSimpleViewDataService :
        EntityAndRevisionViewDataServiceBase<PersonaNodeSimpleViewData, PersonaNode, PersonaNodeRevision>
    {
protected override void CopyFromEntity(
			RiaSession session,
			PersonaNodeSimpleViewData resultViewData,
			object parentEntity,
			PersonaNode sourceEntity,
			Type entityType,
			int depth,
			IEnumerable<Filter> filter)
		{
// The custom colour is taken from the persona only when the node has one; a persona must then
// have an instance.
if (sourceEntity != null && sourceEntity.Persona != null)
{
		resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Persona.Instance, session);
}
							// This second null check exists because the colour step above also
							// needs a persona. A node whose Persona is null still gets its
							// geometry and stereotype copied, with StereoTypeCustomColor left
							// unset.
							if(sourceEntity != null)
{
						resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Stereotype id and name are written together or not at all.
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// When both diagrams are set, the use case diagram wins. When neither is set,
				// OwnerEntityId stays unset, since the parent fallback applies only to a null
				// node.
				if (sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
				else if (sourceEntity.RequirementsDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
				}
			}
				else if(parentEntity != null)
				{
					// Reached only when sourceEntity is null, so a missing node still records
					// which container asked for it.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
		}

		protected override void CopyFromEntityRevision(
			RiaSession session,
			PersonaNodeSimpleViewData resultViewData,
			object parentEntity,
			PersonaNodeRevision sourceEntity,
			int depth,
			IEnumerable<Filter> filter)
		{
// The revision path applies the same persona colour rule, reading the persona from the revision
// wrapper.
if (sourceEntity != null && sourceEntity.Persona != null)
{
		resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Persona.Instance, session);
}
							// Unlike the live path, no owner id is derived here, so a null
							// revision leaves the view data unchanged.
							if(sourceEntity != null)
{
						resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				if(sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
			}
		}

		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
			RiaSession session,
			Type parentViewDataType,
			string extensionPointName,
			object parentEntity,
			IEnumerable<Filter> filter)
		{
// Any other parent type or extension point falls through both blocks and yields an empty sequence.
// parentEntity must be non-null because its runtime type is read.
if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
{
	var parentItem = (AbstractDomainEntityWrapper) parentEntity;
	// Items are produced lazily through GetItems with the given filter. Nothing is queried until
	// the caller enumerates.
	foreach (var item in GetItems<PersonaNode>(session, parentItem.GetDiagramChildWrappers<PersonaNode>(session), "DiagramChildWrappers", filter))
	{
			yield return new KeyValuePair<object, Type>(item, typeof (PersonaNodeSimpleViewData));
	}
}
// The revision parent type name differs from the live one, so at most one of the two blocks yields
// for a given parent.
if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramSimpleViewData" && extensionPointName == "AdditionalChildren" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
{
	var parentItem = (AbstractDomainEntityWrapperRevision) parentEntity;
	foreach (var item in GetItems<PersonaNodeRevision>(session, parentItem.GetDiagramChildWrappers<PersonaNodeRevision>(session), "DiagramChildWrappers", filter))
	{
			yield return new KeyValuePair<object, Type>(item, typeof (PersonaNodeSimpleViewData));
	}
}
		}
	}
}
