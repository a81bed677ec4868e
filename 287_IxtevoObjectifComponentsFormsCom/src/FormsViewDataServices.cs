/*
 * Builds view data objects for form queries, requested properties, enum properties and form
 * controls from a session, a source entity or revision, a depth and a sequence of filters. Each
 * service class fills one view data type by overriding two hooks of
 * EntityAndRevisionViewDataServiceBase. One hook takes a plain entity along with its runtime Type,
 * and the other takes an entity revision without a Type. The control services first pass the
 * result object to ViewDataServiceFactory.QueryBaseViewData with another view data type as the
 * type argument, and some then set their own collection properties. No instance state is held:
 * each call works only on its arguments and on the result object it is given.
 */
namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewDataServices
{
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Fills QueryPropertiesViewData with four collections: plain properties, enum properties,
    /// relationships and data extensions. Both generic object arguments mean the entity and the
    /// revision arrive as plain object.
    /// </summary>
    public class QueryPropertiesViewDataService : EntityAndRevisionViewDataServiceBase<QueryPropertiesViewData, object, object>
    {
        /// <summary>
        /// Each of the four properties is replaced by a new factory result built from its own
        /// source sequence, and the caller's depth and filter are passed on unchanged.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, QueryPropertiesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Clamps the child level at zero. Depth 3 gives 2, while depth 0 gives 0 rather than
            // -1.
            int childDepth = Math.Max(0, depth - 1);
            // Each source sequence is a separate List<object>, so none of the four factory calls
            // shares an enumerable with another.
            IEnumerable collection = new List<object>();
            IEnumerable enumerable2 = new List<object>();
            IEnumerable enumerable3 = new List<object>();
            IEnumerable enumerable4 = new List<object>();
            // The factory receives the enumerable as its source items and gets the session, depth
            // and filter exactly as this hook received them.
            resultViewData.Properties = ViewDataServiceFactory.QueryViewDataCollection<QueryPropertyViewData>(session, collection, depth, filter);
            resultViewData.EnumProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryEnumPropertyViewData>(session, enumerable2, depth, filter);
            resultViewData.Relationships = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipPropertyViewData>(session, enumerable3, depth, filter);
            resultViewData.DataExtensions = ViewDataServiceFactory.QueryViewDataCollection<QueryDataExtensionData>(session, enumerable4, depth, filter);
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity. It builds the same four collections in the same
        /// order but has no entity Type to receive or pass on.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, QueryPropertiesViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Same clamp as the entity path; for example, depth 1 gives 0.
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable collection = new List<object>();
            IEnumerable enumerable2 = new List<object>();
            IEnumerable enumerable3 = new List<object>();
            IEnumerable enumerable4 = new List<object>();
            // The order of the four assignments matches CopyFromEntity, so both paths write the
            // same set of properties on the result.
            resultViewData.Properties = ViewDataServiceFactory.QueryViewDataCollection<QueryPropertyViewData>(session, collection, depth, filter);
            resultViewData.EnumProperties = ViewDataServiceFactory.QueryViewDataCollection<QueryEnumPropertyViewData>(session, enumerable2, depth, filter);
            resultViewData.Relationships = ViewDataServiceFactory.QueryViewDataCollection<QueryRelationshipPropertyViewData>(session, enumerable3, depth, filter);
            resultViewData.DataExtensions = ViewDataServiceFactory.QueryViewDataCollection<QueryDataExtensionData>(session, enumerable4, depth, filter);
        }
    }

    /// <summary>
    /// Fills RequestedPropertiesViewData with the list of requested properties and the list of
    /// requested data extensions.
    /// </summary>
    public class RequestedPropertiesViewDataService : EntityAndRevisionViewDataServiceBase<RequestedPropertiesViewData, object, object>
    {
        /// <summary>
        /// Writes both collections through the factory using the caller's session, depth and
        /// filter, overwriting any earlier values of the two properties.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequestedPropertiesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable collection = new List<object>();
            IEnumerable enumerable2 = new List<object>();
            // The elements are RequestedPropertyViewData, the same type that
            // RequestedPropertyViewDataService below is declared for.
            resultViewData.RequestedProperties = ViewDataServiceFactory.QueryViewDataCollection<RequestedPropertyViewData>(session, collection, depth, filter);
            resultViewData.RequestedDataExtensions = ViewDataServiceFactory.QueryViewDataCollection<RequestedDataExtensionData>(session, enumerable2, depth, filter);
        }

        /// <summary>
        /// Revision path with the same steps as CopyFromEntity; the only difference is the missing
        /// entity Type parameter.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequestedPropertiesViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable collection = new List<object>();
            IEnumerable enumerable2 = new List<object>();
            resultViewData.RequestedProperties = ViewDataServiceFactory.QueryViewDataCollection<RequestedPropertyViewData>(session, collection, depth, filter);
            resultViewData.RequestedDataExtensions = ViewDataServiceFactory.QueryViewDataCollection<RequestedDataExtensionData>(session, enumerable2, depth, filter);
        }
    }

    /// <summary>
    /// Service for a single requested property, with hooks that copy nothing.
    /// </summary>
    public class RequestedPropertyViewDataService : EntityAndRevisionViewDataServiceBase<RequestedPropertyViewData, object, object>
    {
        /// <summary>
        /// The body is empty, so the result view data keeps whatever values it held when passed in,
        /// for both entity and revision sources.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, RequestedPropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

        protected override void CopyFromEntityRevision(RiaSession session, RequestedPropertyViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
        }
    }

    /// <summary>
    /// Fills an enum property's available values and, when a source value exists, its selected and
    /// default values.
    /// </summary>
    public class QueryEnumPropertyViewDataService : EntityAndRevisionViewDataServiceBase<QueryEnumPropertyViewData, object, object>
    {
        /// <summary>
        /// AvailableValues is written on every call. SelectedValue and DefaultValue are written
        /// only when their source object is non-null; otherwise they keep their prior values
        /// instead of being set to null.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, QueryEnumPropertyViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable collection = new List<object>();
            object selectedValue = null;
            object defaultValue = null;
            // The collection is queried with the caller's depth, while the single values below use
            // childDepth, one level lower. With depth 2, the list is queried at 2 and each single
            // value at 1.
            resultViewData.AvailableValues = ViewDataServiceFactory.QueryViewDataCollection<QueryEnumPropertyValueViewData>(session, collection, depth, filter);
            // This guard keeps the factory from being asked for a view of a null source.
            if (selectedValue != null)
            {
                resultViewData.SelectedValue = ViewDataServiceFactory.QueryViewData<QueryEnumPropertyValueViewData>(session, selectedValue, childDepth, filter);
            }
            // Same guard for the default value. The two checks are independent, so either value
            // can be set without the other.
            if (defaultValue != null)
            {
                resultViewData.DefaultValue = ViewDataServiceFactory.QueryViewData<QueryEnumPropertyValueViewData>(session, defaultValue, childDepth, filter);
            }
        }

        /// <summary>
        /// Revision path with the same three steps and the same null guards as CopyFromEntity.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, QueryEnumPropertyViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable collection = new List<object>();
            object selectedValue = null;
            object defaultValue = null;
            resultViewData.AvailableValues = ViewDataServiceFactory.QueryViewDataCollection<QueryEnumPropertyValueViewData>(session, collection, depth, filter);
            if (selectedValue != null)
            {
                // Because of the clamp, depth 0 reaches this call as 0 rather than -1.
                resultViewData.SelectedValue = ViewDataServiceFactory.QueryViewData<QueryEnumPropertyValueViewData>(session, selectedValue, childDepth, filter);
            }
            if (defaultValue != null)
            {
                resultViewData.DefaultValue = ViewDataServiceFactory.QueryViewData<QueryEnumPropertyValueViewData>(session, defaultValue, childDepth, filter);
            }
        }
    }

    /// <summary>
    /// Service for a single enum value. Both hooks are empty, so the view data object is left
    /// unchanged.
    /// </summary>
    public class QueryEnumPropertyValueViewDataService : EntityAndRevisionViewDataServiceBase<QueryEnumPropertyValueViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, QueryEnumPropertyValueViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
        }

        protected override void CopyFromEntityRevision(RiaSession session, QueryEnumPropertyValueViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
        }
    }

    /// <summary>
    /// Fills a labeled control in two steps: first through QueryBaseViewData with
    /// FormControlViewData, then its Labels collection.
    /// </summary>
    public class FormControlLabeledViewDataService : EntityAndRevisionViewDataServiceBase<FormControlLabeledViewData, object, object>
    {
        /// <summary>
        /// The base fill runs first with entityType, so Labels is written after it, and the
        /// assignment below is the last write to Labels in this call.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, FormControlLabeledViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null is passed as the factory's last argument; every QueryBaseViewData call in
            // these services does the same.
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable collection = new List<object>();
            resultViewData.Labels = ViewDataServiceFactory.QueryViewDataCollection<FormControlLabelViewData>(session, collection, depth, filter);
        }

        /// <summary>
        /// The revision path uses the QueryBaseViewData overload without an entity Type, since this
        /// hook does not receive one.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormControlLabeledViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, depth, filter, null);
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable collection = new List<object>();
            resultViewData.Labels = ViewDataServiceFactory.QueryViewDataCollection<FormControlLabelViewData>(session, collection, depth, filter);
        }
    }

    /// <summary>
    /// The group box delegates its whole fill to QueryBaseViewData with FormControlPanelViewData as
    /// the type argument and sets no properties of its own.
    /// </summary>
    public class FormControlGroupBoxViewDataService : EntityAndRevisionViewDataServiceBase<FormControlGroupBoxViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormControlGroupBoxViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlPanelViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);
        }

        /// <summary>
        /// Revision path: same delegation, using the overload without entityType.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormControlGroupBoxViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlPanelViewData>(session, resultViewData, sourceEntity, depth, filter, null);
        }
    }

    /// <summary>
    /// The memo service delegates only to QueryBaseViewData with FormControlLabeledViewData, the
    /// type argument also used by the text box, combo box and check box services.
    /// </summary>
    public class FormControlMemoViewDataService : EntityAndRevisionViewDataServiceBase<FormControlMemoViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormControlMemoViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormControlMemoViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter, null);
        }
    }

    /// <summary>
    /// Same pattern as the memo service: FormControlLabeledViewData as the type argument and
    /// nothing else written.
    /// </summary>
    public class FormControlTextBoxViewDataService : EntityAndRevisionViewDataServiceBase<FormControlTextBoxViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormControlTextBoxViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormControlTextBoxViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter, null);
        }
    }

    /// <summary>
    /// The tab page uses FormControlPanelViewData as the type argument, as the group box does, and
    /// adds nothing of its own.
    /// </summary>
    public class FormControlTabPageViewDataService : EntityAndRevisionViewDataServiceBase<FormControlTabPageViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormControlTabPageViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlPanelViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormControlTabPageViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlPanelViewData>(session, resultViewData, sourceEntity, depth, filter, null);
        }
    }

    /// <summary>
    /// The tab control first fills through QueryBaseViewData with FormControlViewData, then builds
    /// TabPages as a collection of FormControlTabPageViewData items.
    /// </summary>
    public class FormControlTabControlViewDataService : EntityAndRevisionViewDataServiceBase<FormControlTabControlViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormControlTabControlViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Because the base fill runs before TabPages is assigned, any value it placed on
            // TabPages would be replaced by the assignment below.
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable collection = new List<object>();
            // The items are FormControlTabPageViewData, the type that
            // FormControlTabPageViewDataService above is declared for.
            resultViewData.TabPages = ViewDataServiceFactory.QueryViewDataCollection<FormControlTabPageViewData>(session, collection, depth, filter);
        }

        /// <summary>
        /// Revision path with the same two steps, using the overload without entityType.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormControlTabControlViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, depth, filter, null);
            int childDepth = Math.Max(0, depth - 1);
            IEnumerable collection = new List<object>();
            resultViewData.TabPages = ViewDataServiceFactory.QueryViewDataCollection<FormControlTabPageViewData>(session, collection, depth, filter);
        }
    }

    /// <summary>
    /// The combo box uses the same delegation as the text box and adds nothing of its own.
    /// </summary>
    public class FormControlComboBoxViewDataService : EntityAndRevisionViewDataServiceBase<FormControlComboBoxViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormControlComboBoxViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormControlComboBoxViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter, null);
        }
    }

    /// <summary>
    /// The check box delegates to the fill for FormControlLabeledViewData and nothing else.
    /// </summary>
    public class FormControlCheckBoxViewDataService : EntityAndRevisionViewDataServiceBase<FormControlCheckBoxViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormControlCheckBoxViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);
        }

        protected override void CopyFromEntityRevision(RiaSession session, FormControlCheckBoxViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlLabeledViewData>(session, resultViewData, sourceEntity, depth, filter, null);
        }
    }

    /// <summary>
    /// The button delegates to QueryBaseViewData with FormControlViewData, the same type argument
    /// the labeled control and tab control services use, but adds no collections.
    /// </summary>
    public class FormControlButtonViewDataService : EntityAndRevisionViewDataServiceBase<FormControlButtonViewData, object, object>
    {
        protected override void CopyFromEntity(RiaSession session, FormControlButtonViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, entityType, depth, filter, null);
        }

        /// <summary>
        /// Like every other revision hook here, this one uses the overload without entityType.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, FormControlButtonViewData resultViewData, object parentEntity, object sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            ViewDataServiceFactory.QueryBaseViewData<FormControlViewData>(session, resultViewData, sourceEntity, depth, filter, null);
        }
    }
}
