/*
 * View model for one column of a query instance, holding a display name, a position, an element
 * position id, a property type, a large text format, a full navigation path and two flags. Values
 * arrive from view data through CopyFromViewData. Outside this assembly only SetDisplayName and
 * SetElementPositionPosition can change them, because every other setter is internal. Setters
 * raise a change event only on a real change, and observation covers the column's own id and the
 * element position id. A static helper swaps the last segment of a dotted navigation path when the
 * segment before it matches a given name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
    [ViewModel(typeof(QueryInstanceQueryPropertyViewData))]
    public class QueryInstanceQueryPropertyViewModel : ViewModel
    {
        private string _displayName;
        public string DisplayName
        {
            get { return this._displayName; }
            internal set
            {
                if (this._displayName != value)
                {
                    this._displayName = value;
                    this.FirePropertyChanged("DisplayName");
                }
            }
        }

        public QueryInstanceQueryPropertyViewModel() : base()
        {
        }

        /// <see cref="ViewModel.CopyFromViewData"/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Each member is assigned through its setter, so only values that differ from the
            // current ones raise change events, one per changed member.
            var concreteViewData = (QueryInstanceQueryPropertyViewData)viewData;
            this.DisplayName = concreteViewData.DisplayName;
            this.ElementPositionPosition = concreteViewData.ElementPositionPosition;
            this.ElementPositionId = concreteViewData.ElementPositionId;
            this.PropertyType = concreteViewData.PropertyType;
            this.LargeTextFormat = concreteViewData.LargeTextFormat;
            this.FullNavigationProperty = concreteViewData.FullNavigationProperty;
            this.IsUserDefinedProperty = concreteViewData.IsUserDefinedProperty;
            this.IsUtc = concreteViewData.IsUtc;
        }

        /// <see cref="ViewModel.GetObservedEntityIds"/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the column's own id and then the element position id, skipping either one
            // when null; no further ids are added.
            if (this.EntityId != null) yield return this.EntityId;
            if (this.ElementPositionId != null) yield return this.ElementPositionId;
        }

        private long _elementPositionPosition;

        public long ElementPositionPosition
        {
            get { return this._elementPositionPosition; }
            internal set
            {
                if (this._elementPositionPosition != value)
                {
                    this._elementPositionPosition = value;
                    this.FirePropertyChanged("ElementPositionPosition");
                }
            }
        }

        private EntityId _elementPositionId;

        public EntityId ElementPositionId
        {
            get { return this._elementPositionId; }
            internal set
            {
                // The field is always overwritten, but the event depends on the comparison with
                // the old value ignoring version: null to an id raises it, null to null does not,
                // and an id replaced by one differing only in version is stored without an event.
                var old = this._elementPositionId;
                this._elementPositionId = value;
                if ((old == null && this._elementPositionId != null) ||
                    (old != null && !old.EqualsIgnoreVersion(this._elementPositionId)))
                {
                    this.FirePropertyChanged("ElementPositionId");
                }
            }
        }

        private PropertyTypeKind _propertyType;

        public PropertyTypeKind PropertyType
        {
            get { return this._propertyType; }
            internal set
            {
                if (this._propertyType != value)
                {
                    this._propertyType = value;
                    this.FirePropertyChanged("PropertyType");
                }
            }
        }

        private LargeTextFormat _largeTextFormat;

        public LargeTextFormat LargeTextFormat
        {
            get { return this._largeTextFormat; }
            internal set
            {
                if (this._largeTextFormat != value)
                {
                    this._largeTextFormat = value;
                    this.FirePropertyChanged("LargeTextFormat");
                }
            }
        }

        private string _fullNavigationProperty;

        public string FullNavigationProperty
        {
            get { return this._fullNavigationProperty; }
            internal set
            {
                if (this._fullNavigationProperty != value)
                {
                    this._fullNavigationProperty = value;
                    this.FirePropertyChanged("FullNavigationProperty");
                }
            }
        }

        /// <summary>
        /// Public way to set an internally settable member; the change-only event rule of the
        /// setter still applies, and SetElementPositionPosition below works the same way.
        /// </summary>
        public void SetDisplayName(string displayName)
        {
            this.DisplayName = displayName;
        }

        public void SetElementPositionPosition(long elementPositionPosition)
        {
            this.ElementPositionPosition = elementPositionPosition;
        }

        /// <summary>
        /// Returns navigationPath with its last segment replaced by targetProperty when the segment
        /// just before it equals sourceProperty, otherwise null. Example: ("Order.Customer.Name",
        /// "Customer", "City") splits into three parts, the middle one matches, "Order.Customer."
        /// is built and "City" appended, giving "Order.Customer.City".
        /// </summary>
        public static string GetReplacedProperty(string navigationPath, string sourceProperty, string targetProperty)
        {
            var pathElements = navigationPath.Split('.');
            // A path without a dot has one element and gives null, as does a mismatch such as
            // "Order.Client.Name" for "Customer"; the comparison is ordinal and case-sensitive,
            // and a null navigationPath throws on Split.
            if (pathElements.Length <= 1 || pathElements[pathElements.Length - 2] != sourceProperty)
            {
                return null;
            }

            var sb = new StringBuilder();
            // Every segment except the last is copied back, each followed by a dot.
            foreach (var path in pathElements.Take(pathElements.Length - 1))
            {
                sb.Append(path);
                sb.Append('.');
            }

            if (!string.IsNullOrEmpty(targetProperty))
            {
                sb.Append(targetProperty);
            }
            else
            {
                // With a null or empty target the trailing dot is dropped, so
                // ("Order.Customer.Name", "Customer", "") gives "Order.Customer".
                sb.Remove(sb.Length - 1, 1);
            }

            return sb.ToString();
        }

        private bool _isUserDefinedProperty;

        public bool IsUserDefinedProperty
        {
            get { return this._isUserDefinedProperty; }
            internal set
            {
                if (this._isUserDefinedProperty != value)
                {
                    this._isUserDefinedProperty = value;
                    this.FirePropertyChanged("IsUserDefinedProperty");
                }
            }
        }

        private bool _isUtc;

        public bool IsUtc
        {
            get { return this._isUtc; }
            internal set
            {
                if (this._isUtc != value)
                {
                    this._isUtc = value;
                    this.FirePropertyChanged("IsUtc");
                }
            }
        }
    }
}
