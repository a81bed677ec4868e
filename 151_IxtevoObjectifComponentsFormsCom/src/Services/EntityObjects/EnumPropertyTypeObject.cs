/*
 * Describes an enumeration property type for form services. Each constructor reads the default
 * value set up by PropertyTypeObject. When that default holds an enumeration value, the
 * constructor copies the value's id and name, and it keeps the raw list of allowed values.
 * GetValues turns those raw values into EnumPropertyTypeValueObject instances, sorted for display.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.Providers;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Services.EntityObjects
{
    public class EnumPropertyTypeObject : PropertyTypeObject
    {
        #region Fields

        private List<object> values;

        #endregion

        #region Constructors

        public EnumPropertyTypeObject(RiaSession session, IEnumPropertyType entity) : base(session, entity)
        {
            // Without a property default, or without an enumeration value in it,
            // EnumDefaultValueKey stays 0 and EnumDefaultValueValue stays null.
            IEnumPropertyTypeValue defaultValue = (this.DefaultValue as IProperty)?.ValueAsEnumValue;
            this.values = entity.Values.ToList<object>();

            if (defaultValue != null)
            {
                this.EnumDefaultValueKey = defaultValue.Id;
                this.EnumDefaultValueValue = defaultValue.Name;
            }
        }

        public EnumPropertyTypeObject(RiaSession session, IEnumPropertyTypeRevision revision) : base(session, revision)
        {
            IEnumPropertyTypeValueRevision defaultValue = (DefaultValue as IPropertyRevision)?.ValueAsEnumValue;
            values = revision.Values.ToList<object>();

            if (defaultValue != null)
            {
                // The revision reports the id of the value entity, so the key matches the one an
                // entity-based object would give.
                this.EnumDefaultValueKey = defaultValue.IEnumPropertyTypeValueId;
                this.EnumDefaultValueValue = defaultValue.Name;
            }
        }

        #endregion

        #region Public Remoted Business Entity Methods

        public long EnumDefaultValueKey { get; private set; }

        public string EnumDefaultValueValue { get; private set; }

        public IList<EnumPropertyTypeValueObject> GetValues(QueryPropertiesService service)
        {
            // Unmapped values are dropped and the rest are sorted by Position, then Id. Values
            // with (position, id) of (2,7), (1,9) and (1,4) come out as (1,4), (1,9), (2,7).
            return this.values.Select(i => EntityObjectProvider.GetEnumPropertyTypeValue(service.Session, i))
                              .Where(v => v != null)
                              .OrderBy(v => v.Position)
                              .ThenBy(v => v.Id)
                              .ToList();
        }

        #endregion
    }
}
