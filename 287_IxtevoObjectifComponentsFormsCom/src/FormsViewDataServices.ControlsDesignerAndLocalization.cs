/*
 * Turns form-designer entities and their revisions into client view data for controls, panels,
 * layouts, designer property groups, query relationships and localizations. Each class overrides
 * the entity hook and the revision hook of EntityAndRevisionViewDataServiceBase, and within one
 * class the two hooks follow the same steps in the same order. Where a view data type extends
 * another, its hooks first pass the same result object to ViewDataServiceFactory.QueryBaseViewData
 * with that base type, then set their own collections through
 * ViewDataServiceFactory.QueryViewDataCollection. The classes share no state; the session, depth
 * and filter arguments go unchanged into the base and collection calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
		/// <summary>
		/// Fills a control panel in two steps: the FormControlViewData base call runs first, then
		/// Controls is assigned, so anything reading Controls sees a result whose base call has
		/// already run.
		/// </summary>
		public class FormControlPanelViewDataService : EntityAndRevisionViewDataServiceBase<FormControlPanelViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, FormControlPanelViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
				// Only the entity hook forwards entityType to the base call; the revision overload
				// of QueryBaseViewData takes no type argument.
				ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
				
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __controls__ = new List<object>();
				resultViewData.Controls = ViewDataServiceFactory.QueryViewDataCollection<FormControlViewData>(session, __controls__, depth, filter);
				
			}

			/// <summary>
			/// Revision counterpart of CopyFromEntity, with the same base type and the same
			/// Controls step, minus the entity type.
			/// </summary>
			protected override void CopyFromEntityRevision(RiaSession session, FormControlPanelViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
				ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, depth, filter);
				
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __controls__ = new List<object>();
				resultViewData.Controls = ViewDataServiceFactory.QueryViewDataCollection<FormControlViewData>(session, __controls__, depth, filter);
				
			}

		}
		/// <summary>
		/// Fills a single control's designer properties, localizations, conditions and bindings;
		/// unlike the panel, layout and labeled-control services it makes no QueryBaseViewData call
		/// before its collections.
		/// </summary>
		public class FormControlViewDataService : EntityAndRevisionViewDataServiceBase<FormControlViewData, object, object>
		{
			/// <summary>
			/// Entity hook; the revision hook below mirrors it line for line, differing only in
			/// lacking the entityType parameter.
			/// </summary>
			protected override void CopyFromEntity(RiaSession session, FormControlViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				object __attachedDesignerPropertiesEntity__ = null;
				if (__attachedDesignerPropertiesEntity__ != null)
				{
					resultViewData.AttachedDesignerProperties = ViewDataServiceFactory.QueryViewData<AttachedDesignerPropertiesViewData>(session, __attachedDesignerPropertiesEntity__, __childDepth__, filter);
				}
				
				var __localizations__ = new List<object>();
				// Each collection property is assigned a new result from the factory, replacing
				// whatever reference the result object held before.
				resultViewData.Localizations = ViewDataServiceFactory.QueryViewDataCollection<LocalizationTargetViewData>(session, __localizations__, depth, filter);
				
				var __conditions__ = new List<object>();
				// Conditions uses ConditionTargetViewData elements and Bindings uses
				// BindingViewData elements, each requested with the caller's depth and filter.
				resultViewData.Conditions = ViewDataServiceFactory.QueryViewDataCollection<ConditionTargetViewData>(session, __conditions__, depth, filter);
				
				var __bindings__ = new List<object>();
				resultViewData.Bindings = ViewDataServiceFactory.QueryViewDataCollection<BindingViewData>(session, __bindings__, depth, filter);
				
			}

			/// <summary>
			/// Revision hook with the same four steps as the entity hook above, in the same order.
			/// </summary>
			protected override void CopyFromEntityRevision(RiaSession session, FormControlViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				object __attachedDesignerPropertiesRevision__ = null;
				if (__attachedDesignerPropertiesRevision__ != null)
				{
					resultViewData.AttachedDesignerProperties = ViewDataServiceFactory.QueryViewData<AttachedDesignerPropertiesViewData>(session, __attachedDesignerPropertiesRevision__, __childDepth__, filter);
				}
				
				var __localizations__ = new List<object>();
				resultViewData.Localizations = ViewDataServiceFactory.QueryViewDataCollection<LocalizationTargetViewData>(session, __localizations__, depth, filter);
				
				var __conditions__ = new List<object>();
				resultViewData.Conditions = ViewDataServiceFactory.QueryViewDataCollection<ConditionTargetViewData>(session, __conditions__, depth, filter);
				
				var __bindings__ = new List<object>();
				resultViewData.Bindings = ViewDataServiceFactory.QueryViewDataCollection<BindingViewData>(session, __bindings__, depth, filter);
				
			}

		}
		/// <summary>
		/// Layout service: its base type FormControlPanelViewData is the result type of the panel
		/// service above, which in turn names FormControlViewData as its base, so a layout sits on
		/// a three-level chain of view data types.
		/// </summary>
		public class FormLayoutViewDataService : EntityAndRevisionViewDataServiceBase<FormLayoutViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, FormLayoutViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
				ViewDataServiceFactory.QueryBaseViewData<FormControlPanelViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
				
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __buttons__ = new List<object>();
				// Buttons is set after the base call, the same base-first order used by every
				// service in this document that has a base call.
				resultViewData.Buttons = ViewDataServiceFactory.QueryViewDataCollection<FormLayoutButtonViewData>(session, __buttons__, depth, filter);
				
			}

			/// <summary>
			/// Revision hook: same base type and Buttons step as the entity hook, without
			/// entityType.
			/// </summary>
			protected override void CopyFromEntityRevision(RiaSession session, FormLayoutViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
				ViewDataServiceFactory.QueryBaseViewData<FormControlPanelViewData>(session, resultViewData, sourceEntity, depth, filter);
				
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __buttons__ = new List<object>();
				resultViewData.Buttons = ViewDataServiceFactory.QueryViewDataCollection<FormLayoutButtonViewData>(session, __buttons__, depth, filter);
				
			}

		}
		/// <summary>
		/// Designer property presenter: its hooks fill only Groups, with
		/// FormDesignerPropertiesGroupViewData elements, and make no base call.
		/// </summary>
		public class FormDesignerPropertiesPresenterViewDataService : EntityAndRevisionViewDataServiceBase<FormDesignerPropertiesPresenterViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, FormDesignerPropertiesPresenterViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __groups__ = new List<object>();
				resultViewData.Groups = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerPropertiesGroupViewData>(session, __groups__, depth, filter);
				
			}

			protected override void CopyFromEntityRevision(RiaSession session, FormDesignerPropertiesPresenterViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __groups__ = new List<object>();
				resultViewData.Groups = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerPropertiesGroupViewData>(session, __groups__, depth, filter);
				
			}

		}
		/// <summary>
		/// References control: fills the labeled-control base fields, then QueryColumns; both hooks
		/// map to QueryInstanceQueryPropertyViewData elements.
		/// </summary>
		public class FormControlReferencesViewDataService : EntityAndRevisionViewDataServiceBase<FormControlReferencesViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, FormControlReferencesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
				ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
				
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __queryColumns__ = new List<QueryProperty>();
				// The entity hook builds its source list as List<QueryProperty>, while the
				// revision hook below uses List<QueryPropertyRevision>; the target element type is
				// the same in both.
				resultViewData.QueryColumns = ViewDataServiceFactory.QueryViewDataCollection<QueryInstanceQueryPropertyViewData>(session, __queryColumns__, depth, filter);
				
			}

			protected override void CopyFromEntityRevision(RiaSession session, FormControlReferencesViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
				// Same FormControlLabeledViewData base as the date-time box service at the end of
				// this document, so both controls share those labeled fields.
				ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter);
				
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __queryColumns__ = new List<QueryPropertyRevision>();
				resultViewData.QueryColumns = ViewDataServiceFactory.QueryViewDataCollection<QueryInstanceQueryPropertyViewData>(session, __queryColumns__, depth, filter);
				
			}

		}
		/// <summary>
		/// Relationship target: fills three collections of extra properties, enum properties and
		/// relationships. AdditionalRelationships holds QueryRelationshipPropertyViewData, whose
		/// service below holds Targets and Sources of this type, so the two view data types refer
		/// to each other.
		/// </summary>
		public class QueryRelationshipTargetViewDataService : EntityAndRevisionViewDataServiceBase<QueryRelationshipTargetViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, QueryRelationshipTargetViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __additionalProperties__ = new List<object>();
				// Plain, enum and relationship properties are kept in three separate collections,
				// each with its own element view data type.
				resultViewData.AdditionalProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryPropertyViewData>(session, __additionalProperties__, depth, filter);
				
				var __additionalEnumProperties__ = new List<object>();
				resultViewData.AdditionalEnumProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryEnumPropertyViewData>(session, __additionalEnumProperties__, depth, filter);
				
				var __additionalRelationships__ = new List<object>();
				resultViewData.AdditionalRelationships = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipPropertyViewData>(session, __additionalRelationships__, depth, filter);
				
			}

			protected override void CopyFromEntityRevision(RiaSession session, QueryRelationshipTargetViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __additionalProperties__ = new List<object>();
				resultViewData.AdditionalProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryPropertyViewData>(session, __additionalProperties__, depth, filter);
				
				var __additionalEnumProperties__ = new List<object>();
				resultViewData.AdditionalEnumProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryEnumPropertyViewData>(session, __additionalEnumProperties__, depth, filter);
				
				var __additionalRelationships__ = new List<object>();
				resultViewData.AdditionalRelationships = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipPropertyViewData>(session, __additionalRelationships__, depth, filter);
				
			}

		}
		/// <summary>
		/// Relationship property: Targets and Sources share the element type
		/// QueryRelationshipTargetViewData and differ only in which property they fill;
		/// CreateCommands and AvailableTargetTypes follow with their own element types.
		/// </summary>
		public class QueryRelationshipPropertyViewDataService : EntityAndRevisionViewDataServiceBase<QueryRelationshipPropertyViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, QueryRelationshipPropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __targets__ = new List<object>();
				// The filter passed here is the caller's filter, applied alike to targets,
				// sources, create commands and available target types.
				resultViewData.Targets = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipTargetViewData>(session, __targets__, depth, filter);
				
				var __sources__ = new List<object>();
				resultViewData.Sources = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipTargetViewData>(session, __sources__, depth, filter);
				
				var __createCommands__ = new List<object>();
				resultViewData.CreateCommands = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipPropertyCreateCommandViewData>(session, __createCommands__, depth, filter);
				
				var __availableTargetTypes__ = new List<object>();
				resultViewData.AvailableTargetTypes = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipAvailableTargetTypeData>(session, __availableTargetTypes__, depth, filter);
				
			}

			/// <summary>
			/// Revision hook: the same four collections as the entity hook, assigned in the same
			/// order.
			/// </summary>
			protected override void CopyFromEntityRevision(RiaSession session, QueryRelationshipPropertyViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __targets__ = new List<object>();
				resultViewData.Targets = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipTargetViewData>(session, __targets__, depth, filter);
				
				var __sources__ = new List<object>();
				resultViewData.Sources = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipTargetViewData>(session, __sources__, depth, filter);
				
				var __createCommands__ = new List<object>();
				resultViewData.CreateCommands = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipPropertyCreateCommandViewData>(session, __createCommands__, depth, filter);
				
				var __availableTargetTypes__ = new List<object>();
				resultViewData.AvailableTargetTypes = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipAvailableTargetTypeData>(session, __availableTargetTypes__, depth, filter);
				
			}

		}
		/// <summary>
		/// Designer property subgroup: its hooks fill only Items, with
		/// FormDesignerPropertiesItemViewData elements, and make no base call.
		/// </summary>
		public class FormDesignerPropertiesSubGroupViewDataService : EntityAndRevisionViewDataServiceBase<FormDesignerPropertiesSubGroupViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, FormDesignerPropertiesSubGroupViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __items__ = new List<object>();
				resultViewData.Items = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerPropertiesItemViewData>(session, __items__, depth, filter);
				
			}

			protected override void CopyFromEntityRevision(RiaSession session, FormDesignerPropertiesSubGroupViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __items__ = new List<object>();
				resultViewData.Items = ViewDataServiceFactory.QueryViewDataCollection<FormDesignerPropertiesItemViewData>(session, __items__, depth, filter);
				
			}

		}
		/// <summary>
		/// Both hooks are empty, so these overrides copy nothing into
		/// AttachedDesignerPropertiesViewData; FormControlViewDataService names this type for its
		/// AttachedDesignerProperties property.
		/// </summary>
		public class AttachedDesignerPropertiesViewDataService : EntityAndRevisionViewDataServiceBase<AttachedDesignerPropertiesViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, AttachedDesignerPropertiesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
			}

			protected override void CopyFromEntityRevision(RiaSession session, AttachedDesignerPropertiesViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
			}

		}
		/// <summary>
		/// Localization target: fills Values with LocalizationViewData elements, the type whose
		/// service below has empty hooks.
		/// </summary>
		public class LocalizationTargetViewDataService : EntityAndRevisionViewDataServiceBase<LocalizationTargetViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, LocalizationTargetViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __values__ = new List<object>();
				// Values is the only collection here, requested with the caller's depth and
				// filter.
				resultViewData.Values = ViewDataServiceFactory.QueryViewDataCollection<LocalizationViewData>(session, __values__, depth, filter);
				
			}

			protected override void CopyFromEntityRevision(RiaSession session, LocalizationTargetViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
				var __childDepth__ = Math.Max(0, depth - 1);
				
				var __values__ = new List<object>();
				resultViewData.Values = ViewDataServiceFactory.QueryViewDataCollection<LocalizationViewData>(session, __values__, depth, filter);
				
			}

		}
		/// <summary>
		/// Both hooks are empty, so these overrides add nothing to a LocalizationViewData; the
		/// localization target service above names this type for its Values.
		/// </summary>
		public class LocalizationViewDataService : EntityAndRevisionViewDataServiceBase<LocalizationViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, LocalizationViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
			}

			protected override void CopyFromEntityRevision(RiaSession session, LocalizationViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
			}

		}
		/// <summary>
		/// Date-time box: the labeled-control base call is the only step, so these hooks give the
		/// result the FormControlLabeledViewData fields and set nothing of its own.
		/// </summary>
		public class FormControlDateTimeBoxViewDataService : EntityAndRevisionViewDataServiceBase<FormControlDateTimeBoxViewData, object, object>
		{
			protected override void CopyFromEntity(RiaSession session, FormControlDateTimeBoxViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
			{
				ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter);
			}

			/// <summary>
			/// Revision hook: the same base call without entityType.
			/// </summary>
			protected override void CopyFromEntityRevision(RiaSession session, FormControlDateTimeBoxViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
			{
				ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter);
			}

		}
}
