/*
 * Static extension methods over the element model read and write typed properties, named code and
 * positions, and run NHibernate queries for elements that reference a given element. Property
 * reads go through GetProperty, which prefers an explicit property on the element and otherwise
 * takes the default from the stereotype chain. Property writes go through the private
 * SetPropertyValue, which creates and saves a missing property before it applies a typed setter.
 * Project, context, extension and pattern lookups come in two forms: an in-memory walk up the
 * Owner chain, and, when a session and a HierarchicalOwnerId string are present, a database query
 * over the comma-separated owner ids in that string. Many query helpers unwrap each NHibernate
 * result with UnproxyEntity before returning it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Proxy;
using NHibernate.Transform;
using LANGUAGE = Ixtevo.Objectif.Components.UtilsComponent.Constants.LANGUAGE;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Extension methods to simplify element manipulation
    /// </summary>
    public static class IElementExtension
    {
        /// <summary>
        /// Hands Root the Owner selector; which element counts as topmost is decided inside Root.
        /// </summary>
        public static IElement TopMostElement(this IElement element)
        {
            return element.Root(c => c.Owner);
        }

        #region Code

        /// <summary>
        /// Looks the named code up first and creates it only when the lookup gives null, so two
        /// calls with the same name return the same named code instead of a duplicate. A null or
        /// empty name throws from GetNamedCode before any creation is attempted.
        /// </summary>
        public static INamedCode GetOrCreateNamedCode(this IElement element, string namedCodeName)
        {
            INamedCode namedCode = element.GetNamedCode(namedCodeName);
            if (namedCode == null)
            {
                namedCode = element.CreateNamedCode(namedCodeName);                
            }
            return namedCode;
        }

        public static INamedCode GetNamedCode(this IElement element, string namedCodeName)
        {
            if (string.IsNullOrEmpty(namedCodeName))
            {
                throw new ArgumentException("namedCodeName must not be null or empty");
            }

            // An element without a Code object has no named codes, so null is returned and Code is
            // not created as a side effect; GetOrCreateNamedCode is the path that creates.
            return element.Code != null ?
                   element.Code.GetNamedCode(namedCodeName) :
                   null;
        }

        /// <summary>
        /// Gets the string of a namedCode with a certain name
        /// </summary>
        /// <param name="element">Element which holds the code</param>
        /// <param name="namedCodeName">Name of the specific named code</param>
        /// <returns>The string of the NamedCode/Variant</returns>
        /// <exception cref="Exception">Thrown when the variant doesn't exist</exception>
        public static string GetNamedCodeString(this IElement element, string namedCodeName)
        {
            INamedCode namedCode = element.GetNamedCode(namedCodeName);

            // A missing variant is an error here, while GetNamedCode returns null for it; the
            // message carries the element name so the failing element can be identified.
            if (namedCode == null)
            {
                string err = string.Format("sourcefile {0} has no namedCode {1}", element.Name, namedCodeName);

                throw new Exception(err);
            }

            return namedCode.String;
        }
        public static ICode CreateCode(this IElement element)
        {
            return new ICode{Element = element};
        }

        public static INamedCode CreateNamedCode(this IElement element, string namedCodeName)
        {
            return CreateNamedCode(element, namedCodeName, false);
        }

        public static INamedCode CreateNamedCode(this IElement element, string namedCodeName, bool isHidden)
        {
            // The name is checked here too because this overload is public and can be called
            // without going through GetOrCreateNamedCode.
            if (string.IsNullOrEmpty(namedCodeName))
            {
                throw new ArgumentException("namedCodeName must not be null or empty");
            }

            // Code is only created when absent, so an existing Code and its named codes are kept.
            if (element.Code == null)
            {
                element.CreateCode();
            }

            INamedCode namedCode = element.Code.CreateNamedCode(namedCodeName, isHidden);

            // A null from ICode.CreateNamedCode becomes an exception naming both the code and the
            // element, so callers never receive null from this method.
            if (namedCode == null)
            {
                throw new Exception(string.Format("Could not create NamedCode {0} in element {1}.", namedCodeName, element.Name));
            }

            return namedCode;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Resolution order: an explicit property on the element wins; otherwise stereotypes are
        /// searched from the element's own stereotype up through SuperStereotype, and the first one
        /// offering a property type with this name in the given context supplies its DefaultValue.
        /// Example: stereotype Sub has SuperStereotype Base and only Base defines 'Color'; with no
        /// explicit 'Color' on the element the loop passes Sub, finds the type on Base and returns
        /// Base's default. Null means neither an explicit property nor a matching type exists.
        /// </summary>
        public static IProperty GetProperty(this IElement element, string propertyName,
                                            IElement contextProjectOrOrganization)
        {
            // Check if property was set explicitly
            IProperty prop = element.AllProperties.FirstOrDefault(p => p.PropertyType.Name == propertyName);

            if (prop != null)
            {
                return prop;
            }

            // Go up the hierarchy of stereotypes and search for default value
            // In neccessary
            IStereoType stereotype = element.StereoType;

            // The search ends at the first stereotype that defines the type, even when its
            // DefaultValue is null; higher stereotypes are not consulted for a non-null default.
            while (stereotype != null)
            {
                // Property types are filtered by the context project or organization, so one
                // stereotype can yield different types, and therefore different defaults, per
                // context.
                IPropertyType propertyType = stereotype.GetContextPropertyTypes(contextProjectOrOrganization).FirstOrDefault(t => t.Name == propertyName);

                if (propertyType != null)
                {
                    prop = propertyType.DefaultValue;
                    break;
                }

                stereotype = stereotype.SuperStereotype;
            }

            return prop;
        }

        /// <summary>
        /// Converts the resolved property, explicit or default, to text by branching on its
        /// property type. A missing property and any unset value give an empty string. Example: a
        /// numeric property with ValueAsLong 42 returns '42'; a string-typed property whose
        /// ValueAsString is null fails the first check, matches no later branch and ends with the
        /// empty string.
        /// </summary>
        public static string GetPropertyValueAsString(this IElement element, string propertyName,
                                                      IElement contextProjectOrOrganization)
        {
            IProperty property = element.GetProperty(propertyName, contextProjectOrOrganization);

            if (property == null)
            {
                return string.Empty;
            }

            // All string-like types (string, password, XHTML, byte array) are read from
            // ValueAsString; the null check lets an unset value fall through to the final empty
            // string.
            if ((property.PropertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY
                || property.PropertyType.Type == PropertyTypeType.Password
                || property.PropertyType.Type == PropertyTypeType.PTT_XHTMLPROPERTY
                || property.PropertyType.Type == PropertyTypeType.PTT_BYTEARRAYPROPERTY)
                && property.ValueAsString != null)
            {
                return property.ValueAsString;
            }

            if (property.PropertyType.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY)
            {
                // A reference is rendered through ToString of the referenced element; an unset
                // reference gives an empty string.
                return property.ValueAsReference != null
                    ? property.ValueAsReference.ToString()
                    : "";
            }

            if (property.PropertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY)
            {
                // Enum values are rendered by Name, which is the same key
                // SetPropertyValueAsEnumValue matches on when writing.
                return property.ValueAsEnumValue != null
                    ? property.ValueAsEnumValue.Name
                    : "";
            }

            // Numeric and EnumerationNumber types are both read from ValueAsLong; a null value
            // skips the branch and ends with the empty string.
            if (property.PropertyType.Type == PropertyTypeType.PTT_NUMERICPROPERTY && property.ValueAsLong.HasValue)
            {
                return property.ValueAsLong.ToString();
            }

            // Doubles and booleans use the default ToString, so a double follows the current
            // culture's number format and a boolean becomes 'True' or 'False'.
            if (property.PropertyType.Type == PropertyTypeType.PTT_DOUBLEPROPERTY && property.ValueAsDouble.HasValue)
            {
                return property.ValueAsDouble.ToString();
            }

            if (property.PropertyType.Type == PropertyTypeType.PTT_BOOLEANPROPERTY && property.ValueAsBool.HasValue)
            {
                return property.ValueAsBool.ToString();
            }

            if (property.PropertyType.Type == PropertyTypeType.EnumerationNumber && property.ValueAsLong.HasValue)
            {
                return property.ValueAsLong.ToString();
            }

            // Date and date-time share one conversion, DateTime.ToString with the current culture,
            // so the text includes the time part for both types.
            if (property.PropertyType.Type == PropertyTypeType.PTT_DATEPROPERTY ||
                property.PropertyType.Type == PropertyTypeType.PTT_DATETIMEPROPERTY)
            {
                if (property.ValueAsDateTime.HasValue)
                {
                    return property.ValueAsDateTime.Value.ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike the string getter this checks its arguments; a missing property gives null, and
        /// an existing one gives its ValueAsDouble, which may itself be null.
        /// </summary>
        public static double? GetPropertyValueAsDouble(this IElement element, string propertyName, IElement contextProjectOrOrganization)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            return element.GetProperty(propertyName, contextProjectOrOrganization)?.ValueAsDouble;
        }

        public static bool GetPropertyValueAsBool(this IElement element, string propertyName, IElement contextProjectOrOrganization)
        {
            IProperty property = element.GetProperty(propertyName, contextProjectOrOrganization);

            // False stands both for a missing property and for a null ValueAsBool, so a caller
            // cannot tell those cases from an explicit false.
            return property != null && property.ValueAsBool.GetValueOrDefault();
        }


		public static IElement GetPropertyValueAsReference(this IElement element, string propertyName,
			IElement contextProjectOrOrganization)
		{
			// Null when neither an explicit property nor a stereotype default exists, or when the
			// resolved property holds no reference.
			IProperty property = element.GetProperty(propertyName, contextProjectOrOrganization);

			return property?.ValueAsReference;
		}

        public static long? GetPropertyValueAsLong(this IElement element, string propertyName, IElement contextProjectOrOrganization)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

	        IProperty property = element.GetProperty(propertyName, contextProjectOrOrganization);

            // Both a missing property and a null ValueAsLong come back as 0 here, so this method
            // does not return null despite the nullable return type.
            return property == null ? 0 : property.ValueAsLong.GetValueOrDefault();
        }

        public static DateTime? GetPropertyValueAsDateTime(this IElement element, string propertyName, IElement contextProjectOrOrganization)
        {
            // Null when the property is missing or its ValueAsDateTime is unset.
            IProperty property = element.GetProperty(propertyName, contextProjectOrOrganization);

	        return property?.ValueAsDateTime;
        }

        /// <summary>
        /// Writes a string while avoiding a new property that would only repeat the stereotype
        /// default. The early return needs three things: a string default exists, the new value
        /// matches it, and the element has no explicit property yet; an explicit property that
        /// already exists is overwritten, not deleted.
        /// </summary>
        public static void SetPropertyValueAsString(this IElement element, RiaSession session, string propertyName, string newValue, 
            IElement contextProjectOrOrganization)
        {
            string defaultValue;

            if (TryGetPropertyTypeDefaultValue(element, session, propertyName, contextProjectOrOrganization, out defaultValue))
            {
                // Because && binds tighter than ||, this reads as (both blank) or (exactly equal).
                // Example: default '' and newValue null match through the first part; default
                // 'abc' and newValue 'ABC' do not, because string.Equals compares ordinally and
                // case-sensitively.
                if (string.IsNullOrWhiteSpace(defaultValue) && string.IsNullOrWhiteSpace(newValue)
                    || defaultValue.Equals(newValue))
                {
                    // Skipping happens only when nothing explicit exists; if the element already
                    // carries the property, the write goes on so the stored value is replaced by
                    // the default-equal one rather than kept.
                    if (element.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name.Equals(propertyName)) == null)
                    {
                        return;
                    }
                }
            }

            element.SetPropertyValue(session, propertyName, (p) => { p.ValueAsString = newValue; }, contextProjectOrOrganization);
        }

        public static void SetPropertyValueAsLong(this IElement element, RiaSession session, string propertyName, long? newValue, 
            IElement contextProjectOrOrganization)
        {
            long defaultValue;
            // A default counts only if the stereotype's boxed default is exactly a long; a default
            // boxed as another numeric type makes hasDefaultValue false.
            bool hasDefaultValue = TryGetPropertyTypeDefaultValue(element, session, propertyName, contextProjectOrOrganization, out defaultValue);

            // Grouping is (default exists and equals newValue) or (no default and newValue is
            // null). The comparison is lifted, so a null newValue never equals a default. Example:
            // default 5, newValue 5, no explicit property gives a return; default 5, newValue null
            // creates the property and stores null.
            if (hasDefaultValue
                && defaultValue == newValue
                || !hasDefaultValue && !newValue.HasValue)
            {
                if (element.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name.Equals(propertyName)) == null)
                {
                    return;
                }
            }

            // Reached for every case not skipped above, including clearing an explicit property to
            // null, which keeps the property row and nulls its value.
            element.SetPropertyValue(session, propertyName, (p) => { p.ValueAsLong = newValue; }, contextProjectOrOrganization);
        }

        public static void SetPropertyValueAsDouble(this IElement element, RiaSession session, string propertyName, double? newValue, 
            IElement contextProjectOrOrganization)
        {
            double defaultValue;
            // Same rule as SetPropertyValueAsLong, with the default required to be a boxed double.
            bool hasDefaultValue = TryGetPropertyTypeDefaultValue(element, session, propertyName, contextProjectOrOrganization, out defaultValue);

            if (hasDefaultValue
                && defaultValue == newValue
                || !hasDefaultValue && !newValue.HasValue)
            {
                if (element.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name.Equals(propertyName)) == null)
                {
                    return;
                }
            }

            element.SetPropertyValue(session, propertyName, (p) => { p.ValueAsDouble = newValue; }, contextProjectOrOrganization);            
        }

        public static void SetPropertyValueAsDateTime(this IElement element, RiaSession session, string propertyName, 
            DateTime? newValue, IElement contextProjectOrOrganization)
        {
            // Dates have no default comparison: null deletes an existing explicit property through
            // the session, so later reads fall back to the stereotype default, and any other value
            // is written.
            if (!newValue.HasValue)
            {
                IProperty existingProp = element.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name.Equals(propertyName));

                if (existingProp != null)
                {
                    session.Delete(existingProp);
                }

                return;
            }

            element.SetPropertyValue(session, propertyName, (p) => { p.ValueAsDateTime = newValue; }, contextProjectOrOrganization);
        }

        public static void SetPropertyValueAsEnumValue(this IElement element, RiaSession session, string propertyName,
            string newValue, IElement contextProjectOrOrganization)
        {
            string defaultValue;

            // The default counts only when GetPropertyTypeDefaultValue returns a string, which is
            // compared with == to the new enum value name.
            if (TryGetPropertyTypeDefaultValue(element, session, propertyName, contextProjectOrOrganization, out defaultValue)
                && defaultValue == newValue)
            {
                if (element.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name.Equals(propertyName)) == null)
                {
                    return;
                }
            }

            // The name is resolved to an enum value only inside the callback, after
            // SetPropertyValue has found or created the property.
            element.SetPropertyValue(session, propertyName, (p) =>
            {
                SetValueAsEnumValue(p, newValue);
            }, contextProjectOrOrganization);            
        }


        /// <summary>
        /// Resolves the enum value by Name among the property type's Values and throws with a
        /// descriptive message when the property type is not an enum type or the name is unknown;
        /// if names repeat, the first value with that name is used.
        /// </summary>
        internal static void SetValueAsEnumValue(IProperty property, string newValue)
        {
            IEnumPropertyType enumPropertyType = property.PropertyType as IEnumPropertyType;

            if (enumPropertyType == null)
            {
                throw new Exception(string.Format("Could not set value of property '{0}' on element '{1}'. PropertyType is not '{2}'", property.PropertyType.Name, property.Parent.Name, PropertyTypeType.PTT_ENUMPROPERTY.ToString()));
            }

            IEnumPropertyTypeValue enumValue = enumPropertyType.Values.FirstOrDefault(ev => ev.Name == newValue);

            if (enumValue == null)
            {
                throw new Exception(string.Format("Could not set value of property '{0}' on element '{1}'. EnumValue '{2}' doesn't exist", property.PropertyType.Name, property.Parent.Name, newValue));
            }

            property.ValueAsEnumValue = enumValue;
        }

        /// <summary>
        /// Variant of the enum setter that receives the value id as text. Values are matched by
        /// comparing Id.ToString() with newValueId, so the text must match that exact formatting.
        /// </summary>
        public static void SetPropertyValueAsEnumValueId(this IElement element, RiaSession session, string propertyName,
            string newValueId, IElement contextProjectOrOrganization)
        {
            // The lookup uses the element's stereotype; if the type is missing or not an enum
            // type, every skip check below is bypassed and the write proceeds, where
            // SetValueAsEnumValueId throws for a non-enum type.
            IEnumPropertyType enumPropertyType = element.StereoType.GetPropertyTypeByName(propertyName, contextProjectOrOrganization) as IEnumPropertyType;

            if (enumPropertyType != null)
            {
                IEnumPropertyTypeValue enumValue = enumPropertyType.Values.FirstOrDefault(ev => ev.Id.ToString() == newValueId);

                // An unknown id is ignored silently when there is no explicit property; with an
                // explicit property the method continues and the setter in the callback throws for
                // the unknown id.
                if (enumValue == null)
                {
                    if (element.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name.Equals(propertyName)) == null)
                    {
                        return;
                    }
                }

                // The default is compared by object reference with the matched value. Example: the
                // type's default property holds value V, the id resolves to V and no explicit
                // property exists, so the method returns without creating one.
                IEnumPropertyTypeValue defaultValue = enumPropertyType.DefaultValue?.ValueAsEnumValue;

                if (defaultValue == enumValue
                    && element.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name.Equals(propertyName)) == null)
                {
                    return;
                }
            }

            element.SetPropertyValue(session, propertyName, (p) =>
            {
                SetValueAsEnumValueId(p, newValueId);
            }, contextProjectOrOrganization);

        }

        /// <summary>
        /// Same checks as SetValueAsEnumValue but matching on Id.ToString(); it runs inside the
        /// SetPropertyValue callback, so the property already exists when it throws.
        /// </summary>
        internal static void SetValueAsEnumValueId(IProperty property, string newValueId)
        {
            IEnumPropertyType enumPropertyType = property.PropertyType as IEnumPropertyType;

            if (enumPropertyType == null)
            {
                throw new Exception(string.Format("Could not set value of property '{0}' on element '{1}'. PropertyType is not '{2}'", property.PropertyType.Name, property.Parent.Name, PropertyTypeType.PTT_ENUMPROPERTY.ToString()));
            }

            IEnumPropertyTypeValue enumValue = enumPropertyType.Values.FirstOrDefault(ev => ev.Id.ToString() == newValueId);

            if (enumValue == null)
            {
                throw new Exception(string.Format("Could not set value of property '{0}' on element '{1}'. EnumValueId '{2}' doesn't exist", property.PropertyType.Name, property.Parent.Name, newValueId));
            }

            property.ValueAsEnumValue = enumValue;
        }

        public static void SetPropertyValueAsBool(this IElement element, RiaSession session, string propertyName, 
            bool newValue, IElement contextProjectOrOrganization)
        {
            bool defaultValue;
            // Booleans skip only when a boxed bool default exists, equals newValue and no explicit
            // property exists; since newValue cannot be null, a missing default always leads to a
            // write.
            if (TryGetPropertyTypeDefaultValue(element, session, propertyName, contextProjectOrOrganization, out defaultValue)
                && defaultValue == newValue)
            {
                if (element.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name.Equals(propertyName)) == null)
                {
                    return;
                }
            }

            element.SetPropertyValue(session, propertyName, (p) => { p.ValueAsBool = newValue; }, contextProjectOrOrganization);            
        }

        /// <summary>
        /// Returns true only when the stereotype knows the property type in this context and its
        /// default is non-null and of type T; otherwise defaultValue stays default(T) and false is
        /// returned.
        /// </summary>
        private static bool TryGetPropertyTypeDefaultValue<T>(this IElement element, RiaSession session, string propertyName,
            IElement contextProjectOrOrganization, out T defaultValue)
        {
            defaultValue = default(T);

            // element.StereoType is dereferenced without a check, so elements passed to the typed
            // setters need a stereotype.
            IPropertyType propertyType = element.StereoType.GetPropertyTypeByName(propertyName, contextProjectOrOrganization);

            if (propertyType == null)
            {
                return false;
            }

            object propertyTypeDefaultValue = propertyType.GetPropertyTypeDefaultValue();

            // The 'is T' test is strict about the boxed type: an int default does not satisfy T =
            // long, and the string-based setters need a string default.
            if (propertyTypeDefaultValue == null || !(propertyTypeDefaultValue is T))
            {
                return false;
            }

            defaultValue = (T) propertyTypeDefaultValue;

            return true;
        }

        /// <summary>
        /// A null reference deletes the explicit property so reads fall back to the stereotype
        /// default; references get no default comparison.
        /// </summary>
        public static void SetPropertyValueAsReference(this IElement element, RiaSession session, string propertyName, 
            IElement referencedElement, IElement contextProjectOrOrganization)
        {
            if (referencedElement == null)
            {
                IProperty existingProp = element.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name.Equals(propertyName));

                if (existingProp != null)
                {
                    session.Delete(existingProp);
                }

                return;
            }

            element.SetPropertyValue(session, propertyName, (p) => { p.ValueAsReference = referencedElement; }, contextProjectOrOrganization);
        }

        public static void SetPropertyValueAsReferencesList(this IElement element, RiaSession session, string propertyName, 
            IEnumerable<IElement> referencedElements, IElement contextProjectOrOrganization)
        {
            // An empty sequence deletes the explicit property. The sequence is enumerated here and
            // again in SetValueAsReferencesList, so it needs to give the same items on each
            // enumeration.
            if (referencedElements.Any() == false)
            {
                IProperty existingProp = element.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name.Equals(propertyName));

                if (existingProp != null)
                {
                    session.Delete(existingProp);
                }

                return;
            }

            element.SetPropertyValue(session, propertyName, (p) =>
            {
                SetValueAsReferencesList(p, referencedElements);
            }, contextProjectOrOrganization);
        }

        /// <summary>
        /// Syncs the property's reference rows with the given sequence in place, reusing existing
        /// rows in Position order, appending new rows and removing surplus ones. Example: rows
        /// [A@0, B@1, C@2] and input [A, D]: row 0 keeps A untouched, row 1 switches from B to D
        /// with Position 1, and row 2 (C) is removed because i = 2 &lt; prevCount = 3. Input [A, B,
        /// C, E] keeps the three rows and adds a row for E with Position 3.
        /// </summary>
        internal static void SetValueAsReferencesList(IProperty property, IEnumerable<IElement> referencedElements)
        {
            int i = 0;
            // prevCount is taken before the loop, so rows built during the loop are never treated
            // as existing ones.
            int prevCount = property.ElementPropertyReferences.Count;
            // Sorting by Position makes index i match the i-th stored reference regardless of
            // collection order.
            IList<ElementPropertyReference> references = property.ElementPropertyReferences.OrderBy(er => er.Position).ToList();

            foreach (var referencedElement in referencedElements)
            {
                ElementPropertyReference reference;

                // i + 1 > prevCount means all existing rows are already used, so a new row is
                // built and linked to this property at position i.
                if (i + 1 > prevCount)
                {
                    reference = new ElementPropertyReference();
                    reference.ReferencedElement = referencedElement;
                    reference.Property = property;
                    reference.Position = i;
                }
                else
                {
                    reference = references[i];

                    // A row whose element did not change keeps its stored Position; only changed
                    // rows get Position i, so positions of untouched rows are not renumbered.
                    if (referencedElement != reference.ReferencedElement)
                    {
                        // Only touch element if something changed
                         reference.ReferencedElement = referencedElement;
                         reference.Position = i;
                    }
                }

                i++;
            }

            if (i < prevCount)
            {
                // Rows from the last used index up to prevCount are surplus and are removed one by
                // one through Remove.
                for (int j = i; j < prevCount; j++)
                {
                    references[j].Remove();
                }

            }
        }

        /// <summary>
        /// Central write path for all typed setters: it reuses the explicit property whose type
        /// name matches exactly, or creates and saves one, then applies the typed setter. The
        /// setter runs after SaveOrUpdate, so the value reaches the database through the session's
        /// tracking of changes to the saved object.
        /// </summary>
        private static void SetPropertyValue(this IElement element, RiaSession session, string propertyName, Action<IProperty> setValueAction,
            IElement contextProjectOrOrganization)
        {
            IProperty prop = element.AllProperties.FirstOrDefault(p => p.PropertyType.Name.Equals(propertyName));

            if (prop == null)
            {
                prop = CreateProperty(session, element, propertyName, contextProjectOrOrganization);
            }

            setValueAction(prop);
        }

        /// <summary>
        /// Turns a null from CreateUserProperty, meaning the stereotype offers no such type in this
        /// context, into an exception with the qualified element name, and registers the new
        /// property with the session.
        /// </summary>
        private static IProperty CreateProperty(RiaSession session, IElement element, string propertyName,
              IElement contextProjectOrOrganization)
        {
            IProperty property = element.CreateUserProperty(propertyName, contextProjectOrOrganization);

            if (property == null)
            {
                throw new Exception(string.Format("Could not create new property '{0}' on element '{1}'.", propertyName, element.GetQualifiedTechnicalName(".")));
            }

            session.SaveOrUpdate(property);
            return property;
        }

        /// <summary>
        /// Creates a property linked to the element when its stereotype offers the named type in
        /// the context, and null otherwise; nothing is saved here.
        /// </summary>
        public static IProperty CreateUserProperty(this IElement element, string propertyTypeName, IElement contextProjectOrOrganization)
        {
            IPropertyType propertyType = element.StereoType.GetPropertyTypeByName(propertyTypeName, contextProjectOrOrganization);

            if (propertyType == null)
            {
                return null;
            }

            return new IProperty
            {
                PropertyType = propertyType, 
                Parent = element
            };
        }

        /// <summary>
        /// Rejects a property type owned by a stereotype unrelated to the element's: the element's
        /// stereotype must be the type's owning stereotype or one of its sub-stereotypes.
        /// </summary>
        public static IProperty CreateUserProperty(this IElement element, IPropertyType propertyType)
        {
            if (!element.StereoType.IsStereotypeOrSubStereotypeOf(propertyType.Parent))
            {
                throw new Exception(string.Format("Could not create new property '{0}' on element '{1}'. Element must be of stereotype {2}", propertyType.Name, element.GetQualifiedTechnicalName("."), propertyType.Parent.Name));
            }

            return new IProperty { PropertyType = propertyType, Parent = element };
        }

        #endregion //Properties

        #region Language Component

        /// <summary>
        /// Finds the nearest package, starting with the element itself, asks it for its language
        /// root package and returns that package's assigned language. UNDEFINED is returned when no
        /// package lies on the owner chain or no root package is found.
        /// </summary>
        public static string GetAssignedLanguage(this IElement element)
        {
            IElement owner = element;

            while ((owner != null) && (owner as IPackage == null))
            {
                owner = owner.Owner;
            }
            var package = owner as IPackage;
            if (package == null)
            {
                return LANGUAGE.UNDEFINED;
            }

            // Get the topmost package
            package = package.LanguageRootPackage();
            return package != null ? package.AssignedLanguage : LANGUAGE.UNDEFINED;
        }

        #endregion

        /// <summary>
        /// Only strict owners are searched, so the element itself is never returned even if it is a
        /// package; null when the owner chain ends without one.
        /// </summary>
        public static IPackage GetEnclosingPackage(this IElement element)
        {
            if (element.Owner == null)
            {
                return null;
            }
            if (element.Owner is IPackage)
            {
                return (IPackage)element.Owner;
            }

            return GetEnclosingPackage(element.Owner);
        }

        /// <summary>
        /// Same strict-owner walk as GetEnclosingPackage, looking for an IType owner.
        /// </summary>
        public static IType GetEnclosingType(this IElement element)
        {
            if (element.Owner == null)
            {
                return null;
            }
            if (element.Owner is IType)
            {
                return (IType)element.Owner;
            }

            return GetEnclosingType(element.Owner);
        }

        /// <summary>
        /// Collects Servers, Clients or both depending on the direction; with ELEMENT_AS_BOTH the
        /// merged list is de-duplicated with IDependsRelationshipComparer. Distinct is lazy, so the
        /// comparer runs when the result is enumerated.
        /// </summary>
        public static IEnumerable<IDependsRelationship> GetDependencies(this IElement element, DependencyDirection dependencyDirection)
        {
            List<IDependsRelationship> result = new List<IDependsRelationship>();
            if ((dependencyDirection == DependencyDirection.ELEMENT_AS_SERVER) || dependencyDirection == DependencyDirection.ELEMENT_AS_BOTH)
                result.AddRange(element.Servers);
            if ((dependencyDirection == DependencyDirection.ELEMENT_AS_CLIENT) || dependencyDirection == DependencyDirection.ELEMENT_AS_BOTH)
                result.AddRange(element.Clients);
            return result.Distinct(new IDependsRelationshipComparer());
        }

        /// <summary>
        /// Builds a separator-joined path from the element up to, but excluding, the first owner of
        /// type TTopMostType. Example: Project P owns package 'core' which owns 'Order'; with '.'
        /// the recursion gives '' for P, 'core' for the package and 'core.Order' for the element. A
        /// null element, or one that is itself a TTopMostType, yields an empty string.
        /// </summary>
        public static string GetQualifiedTechnicalName<TTopMostType>(this IElement element, string separator) where TTopMostType : IElement
        {
            if (element == null)
            {
                return string.Empty;
            }

            if (element is TTopMostType)
            {
                return string.Empty;
            }

            string name = GetQualifiedTechnicalName<TTopMostType>(element.Owner, separator);

            // The separator is added only after a non-empty prefix, so the top level gets no
            // leading separator.
            if (!string.IsNullOrEmpty(name))
            {
                name += separator;
            }

            name += element.Name;
            return name;
        }

        /// <summary>
        /// The common form of the path: everything below the enclosing Project, joined with '.'
        /// unless another separator is given.
        /// </summary>
        public static string GetQualifiedTechnicalName(this IElement element, string separator = ".")
        {
            return element.GetQualifiedTechnicalName<Project>(separator);            
        }

        /// <summary>
        /// Finds the Project for this element
        /// </summary>
        /// <param name="element">The element. Must not be null.</param>
        /// <returns>If the element is a project itself, it returns the element. Else it gets the project where this element is part of.</returns>
        public static Project GetProject(this IElement element)
        {
            // Project lookup without a session, so purely through the owner chain; null when no
            // Project is the element or one of its owners.
            Project project;
            element.TryGetProject(null, out project);
            return project;
        }

        public static bool TryGetProject(this IElement element, out Project project)
        {
            return element.TryGetProject(null, out project);
        }

        /// <summary>
        /// Finds the Project for this element
        /// </summary>
        /// <param name="element">The element. Must not be null.</param>
        /// <param name="session">The session which is used for the project search. If not null, an NHibernate query is used. Otherwise the Project is retrieved through the parent chain.</param>
        /// <returns>If the element is a project itself, it returns the element. Else it gets the project where this element is part of.</returns>
        public static Project GetProject(this IElement element, RiaSession session)
        {
            Project project;
            element.TryGetProject(session, out project);
            return project;
        }

        /// <summary>
        /// Resolution order: the element itself if it is a Project, else the owner chain when there
        /// is no session or no HierarchicalOwnerId, else a database query over the owner ids. With
        /// a session and fewer than two commas in HierarchicalOwnerId neither branch runs, so the
        /// result is false.
        /// </summary>
        public static bool TryGetProject(this IElement element, RiaSession session, out Project project)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            project = element as Project;

            if (project != null)
            {
                return true;
            }

            if (session == null || string.IsNullOrEmpty(element.HierarchicalOwnerId))
            {
                // Two reasons to come in here: 
                // a) We have no session (i.e. we query from the parent-chain), or
                // b) The given element is not existing in DB yet (i.e. we query from the hierarchy).
                for (IElement owner = element; owner != null; owner = owner.Owner)
                {
                    if (owner is Project)
                    {
                        project = owner as Project;
                        break;
                    }
                }
            } 
            else if (element.HierarchicalOwnerId.Count(c => c == ',') >= 2)
            {
                // We have a session and the given element has at least 2 ids in its HierarchicalOwnerId,
                // so the project is queried among its owners (the element's own id is left out)
                string hierarchicalOwnerIdCleaned = element.HierarchicalOwnerId.TrimEnd(',');
                // Example: '1,5,9,12,' is trimmed to '1,5,9,12', cut at the last comma to '1,5,9'
                // and parsed to [1, 5, 9]; a non-numeric id makes long.Parse throw.
                hierarchicalOwnerIdCleaned = hierarchicalOwnerIdCleaned.Substring(0, hierarchicalOwnerIdCleaned.LastIndexOf(','));
                long[] ownerIds = hierarchicalOwnerIdCleaned.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray();
                ISession session1 = session.GetNHibernateSession();
                // UniqueResult gives null when no Project is among these ids and throws if more
                // than one matches.
                project = session1.CreateQuery("from Project project where id in (:ownerIds)").SetParameterList("ownerIds", ownerIds).UniqueResult<Project>();
            }

            return project != null;
        }

        public static IElement GetElementContext(this IElement element)
        {
            return element.GetElementContext(null, null);
        }

        public static IElement GetElementContext(this IElement element, RiaSession session)
        {
            return element.GetElementContext(session, null);
        }

        /// <summary>
        /// Returns the nearest Project or Organization: the element itself if it is one, otherwise
        /// an owner found in memory or by queries over HierarchicalOwnerId when a session is
        /// present. The fallback is used only when nothing is found; with no result and no fallback
        /// the method throws.
        /// </summary>
        public static IElement GetElementContext(this IElement element, RiaSession session, IElement fallbackElementContext)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (element is Project)
            {
                return element as Project;
            }

            if (element is Organization)
            {
                return element as Organization;
            }

            IElement context = null;

            if (session == null || String.IsNullOrEmpty(element.HierarchicalOwnerId))
            {
                // In memory the walk starts at the direct owner and stops at whichever Project or
                // Organization comes first, so a closer Organization wins over a Project above it.
                for (IElement ownerElement = element.Owner; ownerElement != null; ownerElement = ownerElement.Owner)
                {
                    context = ownerElement as Project;

                    if (context != null)
                    {
                        break;
                    }

                    context = ownerElement as Organization;

                    if (context != null)
                    {
                        break;
                    }
                }
            }
            else if (element.HierarchicalOwnerId.Count(c => c == ',') >= 2)
            {
                string hierarchicalOwnerIdCleaned = element.HierarchicalOwnerId.TrimEnd(',');
                hierarchicalOwnerIdCleaned = hierarchicalOwnerIdCleaned.Substring(0, hierarchicalOwnerIdCleaned.LastIndexOf(','));
                // Same parsing as in TryGetProject: the trailing comma and the last id are dropped
                // before splitting.
                long[] ownerIds = hierarchicalOwnerIdCleaned.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray();
                ISession nHibSession = session.GetNHibernateSession();
                // In the query branch a Project among the owners is preferred; Organizations are
                // queried only when no Project matches, which can differ from the in-memory
                // result.
                context = nHibSession.CreateQuery("from Project project where id in (:ownerIds)").SetParameterList("ownerIds", ownerIds).List<Project>().FirstOrDefault();
                if (context == null)
                {
                    // Several matching Organizations are ordered by the length of their own
                    // HierarchicalOwnerId text, longest first. Example: owners whose strings are
                    // '1,' and '1,4,' give the one with '1,4,'.
                    context = nHibSession.CreateQuery("from Organization organization where id in (:ownerIds) order by length(HierarchicalOwnerId) desc").SetParameterList("ownerIds", ownerIds).List<Organization>().FirstOrDefault();
                }
            }

            // Query results can be NHibernate proxies; unwrapping them lets type checks on the
            // returned context see the concrete entity type.
            if (context != null && context is INHibernateProxy && session != null)
            {
                context = session.UnproxyEntity<IElement>(context);
            }

            if (context == null)
                context = fallbackElementContext;
            if (context == null)
                throw new Exception("Element context not be found");

            return context;
        }

        public static IElement TryGetElementContext(this IElement element, RiaSession session)
        {
            return element.TryGetElementContext(session, null);
        }

        public static IElement TryGetElementContext(this IElement element, RiaSession session,
            IElement fallbackElementContext)
        {
            try
            {
                // Every exception from GetElementContext is swallowed, including query and parse
                // errors, not only the 'not found' case, and reported as null.
                return element.GetElementContext(session, fallbackElementContext);
            }
            catch
            {
                return null;
            }
        }

        public static bool TryGetElementContext(this IElement element, RiaSession session, out IElement context)
        {
            context = null;

            try
            {
                // This out overload passes no fallback element, unlike the four-argument one.
                context = element.GetElementContext(session);
                return true;
            }
            catch
            {
                return false;
            }
        }


        public static bool TryGetElementContext(this IElement element, RiaSession session, IElement fallbackElementContext,
            out IElement context)
        {
            context = null;

            try
            {
                context = element.GetElementContext(session, fallbackElementContext);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the StereoType of the element
        /// </summary>
        /// <param name="element">The target element</param>
        /// <param name="session">The RiaSession</param>
        /// <param name="stereoTypeName">The stereoType name</param>
        /// <exception cref="Exception">stereotype could not be found</exception>
        public static void SetTargetStereoType(this IElement element, RiaSession session, string stereoTypeName)
        {
            // The stereotype is searched in the project found through the owner chain, since
            // GetProject is called without a session here.
            IStereoType stereoType = ProjectExtension.GetStereoTypeByName(element.GetProject(), session, stereoTypeName);

            if (stereoType == null)
            {
                throw new Exception(string.Format("Target stereotype <<{0}>> was not found while setting stereotype of target element '{1}'.", stereoTypeName, element.GetQualifiedTechnicalName(".")));
            }

            // Assigning only on change avoids writing the same stereotype again.
            if (element.StereoType != stereoType)
            {
                element.StereoType = stereoType;
            }
        }

        /// <summary>
        /// The target becomes both parent and client of the new relationship and the source its
        /// server; SetTargetStereoType throws if no stereotype named 'DependsRelationship' is
        /// found.
        /// </summary>
        public static IDependsRelationship CreateDependencyTo(this IElement target, RiaSession session, IElement source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            IDependsRelationship dependsRelationship = new IDependsRelationship
            {
                Name = "DependsRelationship",
                Parent = target,
                ServerElement = source,
                ClientElement = target,
            };

            dependsRelationship.SetTargetStereoType(session, "DependsRelationship");
            return dependsRelationship;
        }

        /// <summary>
        /// Only relationships gathered for ELEMENT_AS_SERVER, the element's Servers list, are
        /// checked; the loop stops at the first whose stereotype name is exactly 'Transformed'.
        /// </summary>
        public static bool HasSourceElement(this IElement target)
        {
            bool returnValue = false;
            var deps = target.GetDependencies(DependencyDirection.ELEMENT_AS_SERVER);

            foreach (var dependency in deps)
            {
                if (dependency.StereoType.Name == "Transformed")
                {
                    returnValue = true;
                    break;
                }
            }
            return returnValue;
        }

        public static void SetLanguageProperty(this IElement element, string languagePropertyName, string value)
        {
            // Only the exact lowercase text 'yes' maps to true; 'Yes', 'true' or null all set
            // false. GetLanguagePropertyAsString returns the matching 'yes' or 'no'.
            element.SetLanguageProperty(languagePropertyName, value == "yes");
        }

        public static void SetLanguageProperty(this IElement element, string languagePropertyName, bool value)
        {
            // The boolean is passed unchanged to SetSpecifier together with the element and the
            // property name.
            var languageComponentsService = LC.GetLanguageComponentsServerWrapper();

            languageComponentsService.SetSpecifier(element, languagePropertyName, value);
        }

        public static string GetLanguagePropertyAsString(this IElement element, string languagePropertyName)
        {
            // Produces the same 'yes'/'no' text that the string overload of SetLanguageProperty
            // accepts, so the two round-trip.
            return element.GetLanguageProperty(languagePropertyName)
                       ? "yes"
                       : "no";
        }

        public static bool GetLanguageProperty(this IElement element, string languagePropertyName)
        {
            var languageComponentsService = LC.GetLanguageComponentsServerWrapper();

            return languageComponentsService.IsSpecifierSet(element, languagePropertyName);
        }

        /// <summary>
        /// Recursively yields the element itself and all children of it, i.e. returns a flattened hierarchy
        /// </summary>
        /// <param name="element">Element to enumerate</param>
        /// <returns>Enumerable containing the element the children (and the sub-children)</returns>
        public static IEnumerable<IElement> WithChildren(this IElement element)
        {
            // Pre-order, depth-first and lazy: the element comes first, then the full subtree of
            // each owned element in OwnedElements order. Each nested iterator level adds work per
            // yielded item, so deep trees cost more per item.
            yield return element;

            foreach (var ownedElement in element.OwnedElements)
            {
                foreach (var item in ownedElement.WithChildren())
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Tries to find an element within a enumeration by its name
        /// </summary>
        /// <param name="elements">the element enumeration to find the element in</param>
        /// <param name="name">the name (IElement.Name) of the element to find</param>
        /// <param name="item">the element with that name or null</param>
        /// <returns>Bool indicating, if the element was found</returns>
        public static bool TryGetItem<TElementType>(this IEnumerable<TElementType> elements, string name, out TElementType item)
                where TElementType : IElement
        {
            // Names are compared exactly and case-sensitively, and the first match wins when
            // several elements share a name.
            item = elements.FirstOrDefault(e => e.Name == name);
            return item != null;
        }

        /// <summary>
        /// Tries to find an element within a enumeration by its position
        /// </summary>
        /// <param name="elements">the element enumeration to find the element in</param>
        /// <param name="i">the position of the element to find</param>
        /// <param name="item">the element at the givenn position or null</param>
        /// <returns>Bool indicating, if the element was found</returns>
        public static bool TryGetItem<TElementType>(this IEnumerable<TElementType> elements, int i, out TElementType item)
                where TElementType : IElement
        {
            // ElementAtOrDefault gives null for a negative or too-large index instead of throwing,
            // which becomes false.
            item = elements.ElementAtOrDefault(i);
            return item != null;
        }

        /// <summary>
        /// Tries to find an element within a enumeration by an additional filter predicate
        /// </summary>
        /// <param name="elements">the element enumeration to find the element in</param>
        /// <param name="predicate">the predicate to find the element</param>
        /// <param name="item">the first element which matches the predicate or null</param>
        /// <returns>Bool indicating, if the element was found</returns>
        public static bool TryGetItem<TElementType>(this IEnumerable<TElementType> elements, Func<TElementType, bool> predicate, out TElementType item)
                where TElementType : IElement
        {
            // The first element the predicate accepts is returned; later matches are ignored.
            item = elements.FirstOrDefault(predicate);
            return item != null;
        }

        /// <summary>
        /// Returns the position of an element
        /// </summary>
        /// <exception cref="Exception">Throws an Exception when no position Element exists</exception>
        public static long GetPosition(this IElement element)
        {
            // A missing position is an error rather than a default value; SetPosition creates the
            // position object.
            if (element.ElementPosition == null)
            {
                throw new Exception("Element does not have a position.");
            }

            return element.ElementPosition.Position;
        }

        /// <summary>
        /// Sets the position of an element - Does create a position object if necessary
        /// </summary>
        /// <param name="element">The element to set the position for</param>
        /// <param name="position">The new position to set</param>
        public static void SetPosition(this IElement element, long position)
        {
            // The first call creates the ElementPosition linked to the element; later calls only
            // change its Position.
            if (element.ElementPosition == null)
            {
                element.ElementPosition = new ElementPosition()
                {
                    Element = element,
                    Position = position
                };
                return;
            }

            element.ElementPosition.Position = position;
        }

        /// <summary>
        /// When the element has no Code, a fresh ICode is assigned to element.Code before the named
        /// code is created on it; otherwise the call is passed to ICode.GetOrCreateNamedCode. No
        /// name check happens here.
        /// </summary>
        public static INamedCode GetOrCreateNamedCode(this IElement element, string namedCodeName, bool isHidden)
        {
            if (element.Code == null)
            {
                ICode newCode = new ICode();
                element.Code = newCode;
                return newCode.CreateNamedCode(namedCodeName, isHidden);
            }

            return element.Code.GetOrCreateNamedCode(namedCodeName, isHidden);
        }

        public static bool IsFileItem(this IElement element)
        {
            // True when at least one file item is attached to the element.
            return element.FileItems.Count > 0;
        }

        public static SourceFile GetFirstSourceFileOrDefault(this IElement element)
        {
            // Uses the first file item in collection order; null when the element has none.
            var file = element.FileItems.FirstOrDefault();
            return file == null ? null : file.SourceFile;
        }

        /// <summary>
        /// Converts the element's code to code references for language parsing purposes
        /// </summary>
        /// <returns>ReadOnlyCollection of language code references</returns>
        public static ReadOnlyCollection<FromCodeReference> ToCodeReferences(this IElement element, RiaSession session)
        {
            // The platform session is cast with 'as' to NHibernateSession, so the session must be
            // backed by it; any other session type ends in a NullReferenceException.
            NHibernate.IQuery fileQuery =
                (session.PlatformSpecificSession as NHibernateSession).NHibernateISession.
                    CreateQuery("from FromCodeReference r where r.Element.Id = :id");
            fileQuery.SetParameter("id", element.Id);
            // List loads all matching references at once; the result is wrapped read-only.
            return new ReadOnlyCollection<FromCodeReference>(fileQuery.List<FromCodeReference>());
        }

        /// <summary>
        /// Determines if an element item is inside an extension
        /// </summary>
        /// <param name="element">Element to test</param>
        /// <returns>True, if the element is located somewhere in an extension</returns>
        public static bool IsInExtension(this IElement element)
        {
            return element.GetOwningExtension() != null;
        }

        /// <summary>
        /// Determines the extension enclosing this element
        /// </summary>
        /// <param name="element">the element to test</param>
        /// <returns>the owning extension or null</returns>
        public static Extension GetOwningExtension(this IElement element)
        {
            // Recurses over strict owners and returns the nearest Extension; the search stops with
            // null at a Project owner or at the end of the chain. Example: Project > Extension E >
            // Package > X gives E for X, while an element directly under the Project gives null.
            return (element == null || element.Owner == null) ? null : (element.Owner as Extension) ?? ((element.Owner is Project) ? null : element.Owner.GetOwningExtension());
        }

        /// <summary>
        /// Determines if an element item is inside an extension
        /// </summary>
        /// <param name="element">Element to test</param>
        /// <param name="session">The RiaServices session to access the DB</param>
        /// <returns>True, if the element is located somewhere in an extension</returns>
        public static bool IsInExtension(this IElement element, RiaSession session)
        {
            // Elements without HierarchicalOwnerId are answered by the owner-chain walk instead of
            // the database.
            if (string.IsNullOrEmpty(element.HierarchicalOwnerId))
                return element.IsInExtension();

            ISession nHibSession = session.GetNHibernateSession();

            // The entity type is the plain class name of Extension written into the SQL text,
            // while the owner ids are bound as a list parameter.
            string query = string.Format("SELECT COUNT(1) FROM IElement WHERE EntityTypeName = '{0}' AND IElementID in (:ownerIds);",
                                            typeof(Extension).Name);
            // Every id in the string is used, including the last one. Example: '1,5,9,' becomes
            // [1, 5, 9].
            long[] ownerIds = element.HierarchicalOwnerId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray();

            IEnumerable<object> res = nHibSession.CreateSQLQuery(query).SetParameterList("ownerIds", ownerIds).List<object>();

            // One row is expected; the cast needs the driver to return the count as an int, and
            // any count above zero means some listed id belongs to an Extension.
            return (res.Count() == 1 && (int)res.First() > 0);
        }

        /// <summary>
        /// Determines if an element item is inside a pattern
        /// </summary>
        /// <param name="element">Element to test</param>
        /// <returns>True, if the element is located somewhere in a pattern</returns>
        public static bool IsInPattern(this IElement element)
        {
            return element.GetOwningPattern() != null;
        }

        /// <summary>
        /// Determines the pattern enclosing this element
        /// </summary>
        /// <param name="element">the element to test</param>
        /// <returns>the owning pattern or null</returns>
        public static Pattern GetOwningPattern(this IElement element)
        {
            // Same walk as GetOwningExtension, returning the nearest Pattern owner.
            return (element == null || element.Owner == null) ? null : (element.Owner as Pattern) ?? ((element.Owner is Project) ? null : element.Owner.GetOwningPattern());
        }

        /// <summary>
        /// Returns the element on the path whose direct owner is a Pattern, i.e. the pattern's
        /// top-level child that contains this element. Null when a Project or the end of the chain
        /// comes first. Example: Pattern P &gt; A &gt; B: for B the recursion moves to A, whose
        /// owner is P, so A is returned.
        /// </summary>
        public static IElement GetPatternRootElement(this IElement element)
        {
            if (element?.Owner is Pattern)
            {
                return element;
            }

            if ((element?.Owner is Project) || (element?.Owner == null))
            {
                return null;
            }

            return element.Owner.GetPatternRootElement();
        }

        /// <summary>
        /// Determines the pattern that encloses a specific element
        /// </summary>
        /// <param name="element">The element which is element of a pattern</param>
        public static Pattern GetOwningPatternOrSelfAsPattern(this IElement element)
        {
            if (element == null)
            {
                return null;
            }

            // A Pattern is returned as it is; any other element gets its nearest owning pattern.
            return element as Pattern ?? element.GetOwningPattern();
        }

        /// <summary>
        /// Determines if an element item is inside a pattern
        /// </summary>
        /// <param name="element">Element to test</param>
        /// <param name="session">The NhibernateSession to access the DB</param>
        /// <returns>True, if the element is located somewhere in a pattern</returns>
        public static bool IsInPattern(this IElement element, RiaSession session)
        {
            // Same database check as IsInExtension with a session, with Pattern as the entity type
            // and the same in-memory path when HierarchicalOwnerId is empty.
            if (string.IsNullOrEmpty(element.HierarchicalOwnerId))
                return element.IsInPattern();

            ISession nHibSession = session.GetNHibernateSession();

            string query = string.Format("SELECT COUNT(1) FROM IElement WHERE EntityTypeName = '{0}' AND IElementID in (:ownerIds);",
                                            typeof(Pattern).Name);
            long[] ownerIds = element.HierarchicalOwnerId.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray();

            IEnumerable<object> res = nHibSession.CreateSQLQuery(query).SetParameterList("ownerIds", ownerIds).List<object>();

            return (res.Count() == 1 && (int)res.First() > 0);
        }

        /// <summary>
        /// Determines if an element item is in a templatepackage
        /// </summary>
        /// <param name="element">Element to test</param>
        /// <returns>True, if the element is located somewhere in a templatepackage</returns>
        public static bool IsInTemplatesPackage(this IElement element)
        {
            // True when some package on the path has the 'Templates' stereotype or a
            // sub-stereotype of it.
            return element.GetOwningPackageByType("Templates") != null;
        }

        /// <summary>
        /// Determines the owning substereotype
        /// </summary>
        /// <param name="element">the element to test</param>
        /// <returns>the owning package with the owning substereotype</returns>
        public static IPackage GetOwningPackageByType(this IElement element, string subStereotype)
        {
            // Unlike the other owner walks, the element itself is tested first, but only if it has
            // an owner. Example: Project > Package(Templates) > X: X is no package and its owner
            // is no Project, so the package is tested next and returned; a package directly under
            // a Project or Organization is still tested before the walk stops.
            if(element == null || element.Owner == null)
            {
                return null;
            }

            var package = element as IPackage;

            if (package != null && package.StereoType.IsStereotypeOrSubStereotypeOf(subStereotype))
            {
                return package;
            }

            if (element.Owner is Project 
                || element.Owner is Organization)
            {
                return null;
            }

            return element.Owner.GetOwningPackageByType(subStereotype);
        }

        /// <summary>
        /// Validates that the name of the child carride is unique in the parent conext
        /// </summary>
        /// <typeparam name="TEntityType">The entity type of the child, i.e. Entity, File, StereotypedDocument ...</typeparam>
        /// <param name="childElement">The child element to be checked</param>
        /// <param name="session">The NHibernate session</param>
        /// <returns>True if name is unique in the given parent context</returns>
        public static bool IsNameUniqueInParentContext<TEntityType>(this IElement childElement, ISession session) where TEntityType : IElement
        {
            // The two-argument overload compares names case-insensitively.
            return childElement.IsNameUniqueInParentContext<TEntityType>(session, false);
        }


        /// <summary>
        /// Validates that the name of the child carride is unique in the parent conext
        /// </summary>
        /// <typeparam name="TEntityType">The entity type of the child, i.e. Entity, File, StereotypedDocument ...</typeparam>
        /// <param name="childElement">The child element to be checked</param>
        /// <param name="session">The NHibernate session</param>
        /// <param name="isNameComparisionCaseSensitive">defines if the name comarision is case sensitive or insensitive</param>
        /// <returns>True if name is unique in the given parent context</returns>
        public static bool IsNameUniqueInParentContext<TEntityType>(this IElement childElement, ISession session, bool isNameComparisionCaseSensitive) where TEntityType : IElement
        {
            // Counts other entities of TEntityType with the same Owner and name, excluding the
            // element's own Id so it does not collide with itself. All matches are loaded with
            // List just to check the count.
            var criteria = session.CreateCriteria<TEntityType>();
            criteria.Add(Restrictions.Eq("Owner", childElement.Owner));
            criteria.Add(isNameComparisionCaseSensitive
                ? Restrictions.Eq("Name", childElement.Name)
                : Restrictions.Eq("Name", childElement.Name).IgnoreCase());
            criteria.Add(Restrictions.Not(Restrictions.Eq("Id", childElement.Id)));
            return criteria.List().Count == 0;
        }

        /// <summary>
        /// Validates that the name of the child element is unique in the parent context of DirectoryProduct and FileProduct
        /// </summary>
        /// <param name="childElement">The directoryProduct to be checked</param>
        /// <param name="session">The NHibernate session</param>
        /// <param name="isNameComparisionCaseSensitive">defines if the name comarision is case sensitive or insensitive</param>
        /// <returns>True if name is unique in the given parent context</returns>
        public static bool IsDirectoryNameUniqueInParentContextSql(this DirectoryProduct childElement, ISession session, bool isNameComparisionCaseSensitive)
        {
            // Directories and files are checked together: the CTE unions ids of DirectoryProduct
            // and FileProduct rows under the same owner with the same name, excluding this
            // element, so a directory may not share its name with a sibling file. Owner and
            // element ids are written into the SQL text, the name is bound as a parameter.
            string query = new StringBuilder().AppendLine("WITH cte (Id) AS (")
                .AppendLine("SELECT IElementID FROM DirectoryProduct JOIN IElement ON IElementID = DirectoryProductID")
                .AppendLine(string.Format("WHERE OwnerID = {0} AND IElementID <> {1} AND Name = :childElementName", childElement.Owner.Id, childElement.Id))
                .AppendLine("UNION").AppendLine("SELECT IElementID FROM FileProduct JOIN IElement ON IElementID = FileProductID")
                .AppendLine(string.Format("WHERE OwnerID = {0} AND IElementID <> {1} AND Name = :childElementName)", childElement.Owner.Id, childElement.Id))
                .AppendLine("SELECT COUNT(*) FROM cte").ToString();
            IList<int> count = session.CreateSQLQuery(query).SetParameter("childElementName", childElement.Name).List<int>();
            // Exactly one count row equal to zero means the name is unique.
            return count.Count == 1 && count[0] == 0;
        }

        /// <summary>
        /// Builds a readable path below the Project: names are gathered upward from the element, an
        /// empty name appears as ' - ', and the list is reversed. Example: Project &gt; 'A' &gt; ''
        /// &gt; 'C' with '/' gives 'A/ - /C', or 'A/ - /C/' with addSeperatorToEnd. A Project or
        /// null gives an empty string.
        /// </summary>
        public static string GetElementHierarchyInProject(this IElement entity, string seperator, bool addSeperatorToEnd)
        {
            if (entity == null)
            {
                return string.Empty;
            }

            List<string> elementList = new List<string>();
            IElement element = entity;

            while ((element != null) && !(element is Project))
            {
                if (string.IsNullOrEmpty(element.Name))
                {
                    elementList.Add(" - ");
                }
                else
                {
                    elementList.Add(element.Name);
                }
                element = element.Owner;
            }
            if (elementList.Count == 0)
            {
                return string.Empty;
            }

            elementList.Reverse();

            string returnValue = string.Join(seperator, elementList);

            if (addSeperatorToEnd)
            {
                return returnValue + seperator;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the largest Position among owned elements that have an ElementPosition; the
        /// maximum starts at 0, so the result is 0 when none has a position or all positions are
        /// zero or negative.
        /// </summary>
        public static long GetMaxElementPosition(this IElement parentEntity)
        {
            if (parentEntity == null)
            {
                throw new ArgumentNullException("parentEntity");
            }

            long maxPosition = 0;

            foreach (var ownedElement in parentEntity.OwnedElements.Where(i => i.ElementPosition != null))
            {
                if (ownedElement.ElementPosition.Position > maxPosition)
                {
                    maxPosition = ownedElement.ElementPosition.Position;
                }
            }

            return maxPosition;
        }

        /// <summary>
        /// Same as the overload above, counting only owned elements of type TEntityType.
        /// </summary>
        public static long GetMaxElementPosition<TEntityType>(this IElement parentEntity) where TEntityType : IElement
        {
            if (parentEntity == null)
            {
                throw new ArgumentNullException("parentEntity");
            }

            long maxPosition = 0;

            foreach (var ownedElement in parentEntity.OwnedElements.OfType<TEntityType>().Where(i => i.ElementPosition != null))
            {
                if (ownedElement.ElementPosition.Position > maxPosition)
                {
                    maxPosition = ownedElement.ElementPosition.Position;
                }
            }

            return maxPosition;
        }

        public static List<IElement> GetReferencingElements(this IElement referencedElement, RiaSession session)
        {
            // Criteria query on the ReferencedElement mapping of IElement; each match is unwrapped
            // from its NHibernate proxy before returning.
            ICriteria criteria = session.GetNHibernateSession().CreateCriteria<IElement>();
            criteria.Add(Restrictions.Eq("ReferencedElement", referencedElement));
            var result = criteria.List<IElement>();

            return result.Select(elem => session.UnproxyEntity<IElement>(elem)).ToList();
        }

        public static List<IDomainElement> GetReferencingDomainElements(this IElement referencedElement, string subTypeName, RiaSession session)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            ICriteria criteria = nhibernateSession.CreateCriteria<IDomainElement>();
            // Both SubtypeName and ReferencedElement must match, so only domain elements of that
            // subtype are returned.
            criteria = criteria.Add(Restrictions.Eq("SubtypeName", subTypeName))
                            .Add(Restrictions.Eq("ReferencedElement", referencedElement));
            var result = criteria.List<IDomainElement>();

            return result.Select(elem => session.UnproxyEntity<IDomainElement>(elem)).ToList();
        }

        public static List<IDomainDependency> GetReferencingDomainDependencies(this IElement referencedElement, string subTypeName, RiaSession session)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            ICriteria criteria = nhibernateSession.CreateCriteria<IDomainDependency>();
            criteria = criteria.Add(Restrictions.Eq("SubtypeName", subTypeName))
                            .Add(Restrictions.Eq("ReferencedElement", referencedElement));
            var result = criteria.List<IDomainDependency>();

            return result.Select(elem => session.UnproxyEntity<IDomainDependency>(elem)).ToList();
        }

        public static List<Document> GetDocumentsWhereElementIsContextElement(this IElement referencedElement, RiaSession session)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            ICriteria criteria = nhibernateSession.CreateCriteria<Document>();
            // Documents whose ContextElement is this element, each unwrapped from its proxy.
            criteria.Add(Restrictions.Eq("ContextElement", referencedElement));
            var result = criteria.List<Document>();

            return result.Select(elem => session.UnproxyEntity<Document>(elem)).ToList();
        }

        public static List<IProperty> GetReferencingProperties(this IElement referencedElement, RiaSession session)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            ICriteria criteria = nhibernateSession.CreateCriteria<IProperty>();
            // Matches properties whose ValueAsReference points at the element, each unwrapped from
            // its proxy.
            criteria.Add(Restrictions.Eq("ValueAsReference", referencedElement));

            var result = criteria.List<IProperty>();

            return result.Select(prop => session.UnproxyEntity<IProperty>(prop)).ToList();
        }

        /// <summary>
        /// Iterator method: the query runs only when the result is first enumerated, so the session
        /// must still be open then; properties without a Parent are skipped.
        /// </summary>
        public static IEnumerable<IElement> GetReferencingPropertyParents(this IElement referencedElement, RiaSession session)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            ICriteria criteria = nhibernateSession.CreateCriteria<IProperty>();
            criteria.Add(Restrictions.Eq("ValueAsReference", referencedElement));

            var result = criteria.List<IProperty>().Select(prop => session.UnproxyEntity<IProperty>(prop));

            foreach (var e in result)
            {
                if (e.Parent != null)
                {
                    yield return e.Parent;
                }
            }
        }

        public static List<IProperty> GetReferencingPropertiesForInverseReference(this IElement referencedElement,
                                                                                  IPropertyType inversePropertyType,
                                                                                  RiaSession session)
        {
            ISession nhibernateSession = session.GetNHibernateSession();
            ICriteria criteria = nhibernateSession.CreateCriteria<IProperty>();
            criteria.Add(Restrictions.Eq("ValueAsReference", referencedElement));
            // Besides the reference, the property's PropertyType must equal the type linked from
            // inversePropertyType through its PropertyType member.
            criteria.Add(Restrictions.Eq("PropertyType", inversePropertyType.PropertyType));

            var result = criteria.List<IProperty>();

            return result.Select(prop => session.UnproxyEntity<IProperty>(prop)).ToList();
        }

        public static IEnumerable<ArtifactRelationship> GetServerRelationships(this IElement context, RiaSession session, string relationshipStereType)
        {
            // Filters the in-memory ServerArtifactRelationships by exact stereotype name; no query
            // is issued.
            return context.ServerArtifactRelationships.Where(rs => rs.StereoType.Name == relationshipStereType);
        }

        public static IEnumerable<ArtifactRelationship> GetClientRelationships(this IElement context, RiaSession session, string relationshipStereType)
        {
            // Same filter over ArtifactRelationships.
            return context.ArtifactRelationships.Where(rs => rs.StereoType.Name == relationshipStereType);
        }

        /// <summary>
        /// Two steps: a SQL query collects the DatabaseUserId values from the element's revisions,
        /// adding the RevisionKind = 1 filter when getCreatingUser is true, and the users are then
        /// loaded by id. usersToExclude must not be null, because Except throws on null.
        /// </summary>
        public static IEnumerable<DatabaseUser> GetEditorsOrCreator(this IElement contextElement, RiaSession session, bool getCreatingUser, IList<long> usersToExclude)
        {
            ISession nHibernateSession = session.GetNHibernateSession();

            string attachClause = getCreatingUser ? " AND RevisionKind = 1" : string.Empty;

            // The element id and the optional filter are written into the SQL text; Group by
            // yields one row per user id.
            string dbUserIdsSql =
                $"Select DatabaseUserId from IElementRevision inner join RevisionPoint on IElementRevisionPointID = RevisionPointID where IElementID = {contextElement.Id} {attachClause} Group by DatabaseUserId";

            // Except removes the excluded ids and, being a set operation, any duplicates as well.
            IList<long> dbUserIds = nHibernateSession.CreateSQLQuery(dbUserIdsSql).List<long>().Except(usersToExclude).ToList();

            // DistinctRootEntityResultTransformer collapses repeated root rows so each user
            // appears once.
            return nHibernateSession.CreateCriteria<DatabaseUser>()
                .Add(Restrictions.In(nameof(IElement.Id), dbUserIds.ToArray()))
                .SetResultTransformer(new DistinctRootEntityResultTransformer())
                .List<DatabaseUser>();
        }

        public static List<IDomainElement> GetReferencingDomainElementsForInverseReference(this IElement element,
                                                                                           string propertyName, string subtypeName, RiaSession session)
        {
            // Loads all domain elements referencing the element through the named property, then
            // filters by SubtypeName in memory.
            return element.GetReferencingDomainElementsForInverseReverence(propertyName, session).Where(
                elem => elem.SubtypeName == subtypeName).ToList();
        }

        /// <summary>
        /// Looks on the database for IDomainElements which reference this object
        /// </summary>
        /// <param name="element">The IElement to look for by its name</param>
        /// <param name="propertyName">Name of the IDomainElement's property</param>
        /// <param name="session">RiaSession to use</param>
        /// <returns>Enumeration of IDomainElements or empty</returns>
        public static List<IDomainElement> GetReferencingDomainElementsForInverseReverence(this IElement element, string propertyName, RiaSession session)
        {
            // Each matching property is mapped to its DomainElement, unwrapped from its proxy; no
            // de-duplication happens, so a domain element with several matching properties appears
            // once per property.
            return element.GetReferencingDomainElementPropertiesForInverseReference(propertyName, session)
                          .Select(prop => session.UnproxyEntity<IDomainElement>(prop.DomainElement))
                          .ToList();
        }

        public static List<IDomainElementProperty> GetReferencingDomainElementPropertiesForInverseReference(this IElement element, string propertyName, RiaSession session)
        {
            // When IsEntityTransient is true, an empty list is returned without querying.
            if (element.IsEntityTransient)
            {
                return new List<IDomainElementProperty>();
            }

            ISession nhibernateSession = session.GetNHibernateSession();
            ICriteria criteria = nhibernateSession.CreateCriteria<IDomainElementProperty>();
            criteria.Add(Restrictions.Eq("ValueAsReference", element));
            criteria.Add(Restrictions.Eq("PropertyName", propertyName));

            var result = criteria.List<IDomainElementProperty>();

            return result.Select(prop => session.UnproxyEntity<IDomainElementProperty>(prop)).ToList();
        }

        /// <summary>
        /// Looks on the database for IDomainElements which reference this object
        /// </summary>
        /// <param name="element">The IElement to look for by its name</param>
        /// <param name="session">RiaSession to use</param>
        /// <returns>Enumeration of IDomainElements or empty</returns>
        public static List<IDomainElement> GetReferencingDomainElementsForInverseReverence(this IElement element, RiaSession session)
        {
            // Same mapping as the named overload, over references through any property name.
            return element.GetReferencingDomainElementPropertiesForInverseReference(session)
                          .Select(prop => session.UnproxyEntity<IDomainElement>(prop.DomainElement))
                          .ToList();
        }

        /// <summary>
        /// Same query as the overload above without the PropertyName restriction, so references
        /// through any property are returned.
        /// </summary>
        public static List<IDomainElementProperty> GetReferencingDomainElementPropertiesForInverseReference(this IElement element, RiaSession session)
        {
            if (element.IsEntityTransient)
            {
                return new List<IDomainElementProperty>();
            }

            ISession nhibernateSession = session.GetNHibernateSession();
            ICriteria criteria = nhibernateSession.CreateCriteria<IDomainElementProperty>();
            criteria.Add(Restrictions.Eq("ValueAsReference", element));

            var result = criteria.List<IDomainElementProperty>();

            return result.Select(prop => session.UnproxyEntity<IDomainElementProperty>(prop)).ToList();
        }

        /// <summary>
        /// Retrieves an instance of a certain domain element with a specific owner, sub type name and a matching value for a string property.
        /// 
        /// Note: HQL is used to query for the DomainElement instance (= NHibernateSession.CreateSQLQuery can not be translated to HQL, since IDomainElement is an abstract class)
        /// </summary>
        /// <param name="owner">the owner</param>
        /// <param name="session">Instance of RiaSession</param>
        /// <param name="subTypeName">the sub type name</param>
        /// <param name="propertyName">the property name</param>
        /// <param name="propertyValue">the string property value</param>
        /// <returns>the domain element instance if found, otherwise NULL.</returns>
        public static IDomainElement GetDomainElementInstanceWithStringPropertyFilter(this IElement owner, RiaSession session,
                                                                                      string subTypeName, string propertyName, string propertyValue)
        {
            // Any null argument yields null instead of an exception.
            if (owner == null || session == null || subTypeName == null || propertyName == null || propertyValue == null)
            {
                return null;
            }

            StringBuilder queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("SELECT de");
            queryBuilder.AppendLine("FROM IDomainElement AS de");
            queryBuilder.AppendLine("JOIN de.DomainElementProperties AS dep");
            // The owner id is written into the HQL text; subtype, property name and value are
            // bound as string parameters. The join lets a domain element match when any one of its
            // properties has this name and this exact string value.
            queryBuilder.AppendLine(string.Format("WHERE de.Owner.Id = {0}", owner.Id));
            queryBuilder.AppendLine("  AND de.SubtypeName = :subTypeName");
            queryBuilder.AppendLine("  AND dep.PropertyName = :propertyName");
            queryBuilder.AppendLine("  AND dep.ValueAsString = :propertyValue");

            string query = queryBuilder.ToString();

            // Only the first match is used when several domain elements qualify.
            IDomainElement domainElement = session.GetNHibernateSession().CreateQuery(query)
                .SetString("subTypeName", subTypeName)
                .SetString("propertyName", propertyName)
                .SetString("propertyValue", propertyValue)
                .List<IDomainElement>().FirstOrDefault();

            return domainElement != null
                       ? session.UnproxyEntity<IDomainElement>(domainElement)
                       : null;
        }

        /// <summary>
        /// Walks up from the context element, or checks only the element itself when
        /// checkInheritedRights is false, until a setting decides. A Project or Organization always
        /// ends the walk and maps Inherited to Disabled; a package or directory ends it only with a
        /// non-Inherited setting. Example: Directory(Inherited) &gt; Package(Limited) &gt; Project
        /// gives Limited. Without the walk, an Inherited package returns Inherited, and an element
        /// of none of these types returns Disabled.
        /// </summary>
        public static UploadFileSizeLimit GetContextElementUploadFileSizeLimit(this IElement contextElement, bool checkInheritedRights)
        {
            if (contextElement == null)
            {
                throw new ArgumentNullException("contextElement");
            }

            UploadFileSizeLimit uploadFileSizeLimit = UploadFileSizeLimit.Disabled;

            var element = contextElement;

            while (element != null)
            {
                var project = element as Project;
                if (project != null)
                {
                    uploadFileSizeLimit = project.UploadFileSizeLimit == UploadFileSizeLimit.Inherited
                                              ? UploadFileSizeLimit.Disabled
                                              : project.UploadFileSizeLimit;
                    break;
                }

                var organization = element as Organization;
                if (organization != null)
                {
                    uploadFileSizeLimit = organization.UploadFileSizeLimit == UploadFileSizeLimit.Inherited
                                              ? UploadFileSizeLimit.Disabled
                                              : organization.UploadFileSizeLimit;
                    break;
                }

                var package = element as IPackage;
                if (package != null)
                {
                    uploadFileSizeLimit = package.UploadFileSizeLimit;
                    if (uploadFileSizeLimit != UploadFileSizeLimit.Inherited)
                    {
                        break;
                    }
                }

                var directory = element as DirectoryProduct;
                if (directory != null)
                {
                    uploadFileSizeLimit = directory.UploadFileSizeLimit;
                    if (uploadFileSizeLimit != UploadFileSizeLimit.Inherited)
                    {
                        break;
                    }
                }

                // With checkInheritedRights false the next round sees null, so the loop ends after
                // the first element.
                element = checkInheritedRights ? element.Owner : null;
            }

            return uploadFileSizeLimit;
        }

        /// <summary>
        /// Gets the maximum size limit of the context element
        /// </summary>
        /// <param name="contextElement">the context elemnent (e.g. an instance of project, diagram, directory, etc)</param>
        /// <param name="checkInheritedRights">indicates if the output has to be determined recursively check check package or organization.</param>
        /// <returns>
        /// returns the maximum size limit defined (UploadFileSizeLimit.Limited) on the context element (e.g. an instance of project, diagram, directory, etc). 
        /// Otherwise null.
        /// </returns>
        public static double? GetContextElementMaxSizeLimit(this IElement contextElement, bool checkInheritedRights)
        {
            if (contextElement == null)
            {
                throw new ArgumentNullException("contextElement");
            }

            double? uploadFileSizeLimit = null;

            var element = contextElement;

            while (element != null)
            {
                var project = element as Project;
                if (project != null)
                {
                    uploadFileSizeLimit = project.UploadFileSizeLimit == UploadFileSizeLimit.Limited
                                              ? project.MaxFileSize : null;
                    break;
                }

                var organization = element as Organization;
                if (organization != null)
                {
                    uploadFileSizeLimit = organization.UploadFileSizeLimit == UploadFileSizeLimit.Limited
                                              ? organization.MaxFileSize
                                              : null;
                    break;
                }

                var package = element as IPackage;
                if (package != null && package.UploadFileSizeLimit != UploadFileSizeLimit.Inherited)
                {
                    uploadFileSizeLimit = package.UploadFileSizeLimit == UploadFileSizeLimit.Limited
                                              ? package.MaxFileSize
                                              : null;
                    break;
                }

                var directory = element as DirectoryProduct;
                if (directory != null && directory.UploadFileSizeLimit != UploadFileSizeLimit.Inherited)
                {
                    uploadFileSizeLimit = directory.UploadFileSizeLimit == UploadFileSizeLimit.Limited
                                              ? directory.MaxFileSize
                                              : null;
                    break;
                }

                element = checkInheritedRights ? element.Owner : null;
            }

            return uploadFileSizeLimit;
        }

        public static EntityId GetEntityId(this IElement contextElement, RiaSession session)
        {
            return session.GetEntityId(contextElement);
        }

        /// <summary>
        /// Null when the wrapper or its instance is null; otherwise the entity id of the wrapped
        /// instance.
        /// </summary>
        public static EntityId GetEntityId(this IDomainEntityWrapper domainEntityWrapper, RiaSession session)
        {
            return domainEntityWrapper == null || domainEntityWrapper.GetInstance() == null
                ? null : session.GetEntityId(domainEntityWrapper.GetInstance());
        }

        /// <summary>
        /// Loads every IElement with this Uuid, compared through its string form, and returns the
        /// first one that is a TElement; null when none matches or none has that type.
        /// </summary>
        public static TElement QueryElement<TElement>(this RiaSession session, Guid uuid) where TElement : IElement, new()
        {
            NHibernate.IQuery query = session.GetNHibernateSession().CreateQuery("from IElement where Uuid=:uuid");
            query.SetString("uuid", uuid.ToString());

            return query.List<IElement>().Select(i => i as TElement).FirstOrDefault(elem => elem != null);
        }

        public static IList<TType> GetVariants<TType>(this TType entity, RiaSession session) where TType : IElement
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            return entity.GetVariants(session.GetNHibernateSession());
        }

        /// <summary>
        /// Variants are elements of TType whose Ouid equals this entity's Uuid, sorted by Name
        /// ascending; the entity appears among them only if its own Ouid equals its Uuid.
        /// </summary>
        public static IList<TType> GetVariants<TType>(this TType entity, NHibernate.ISession session) where TType : IElement
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            return session.CreateCriteria<TType>()
                .Add(Restrictions.Eq("Ouid", entity.Uuid))
                .AddOrder(NHibernate.Criterion.Order.Asc("Name"))
                .List<TType>();
        }

        public static List<IDomainDependency> GetReferencingDomainDependenciesForInverseReference(this IElement element,
                                                                                           string propertyName, string subtypeName, RiaSession session)
        {
            // Loads all domain dependencies referencing the element through the named property,
            // then filters by SubtypeName in memory.
            return element.GetReferencingDomainDependenciesForInverseReference(propertyName, session).Where(
                elem => elem.SubtypeName == subtypeName).ToList();
        }

        /// <summary>
        /// Looks on the database for IDomainDependencies which reference this object
        /// </summary>
        /// <param name="element">The IElement to look for by its name</param>
        /// <param name="propertyName">Name of the IDomainDependency's property</param>
        /// <param name="session">RiaSession to use</param>
        /// <returns>Enumeration of IDomainDependencies or empty</returns>
        public static List<IDomainDependency> GetReferencingDomainDependenciesForInverseReference(this IElement element, string propertyName, RiaSession session)
        {
            // Each matching property is mapped to its DomainDependency, unwrapped from its proxy,
            // with no de-duplication.
            return element.GetReferencingDomainDependencyPropertiesForInverseReference(propertyName, session)
                          .Select(prop => session.UnproxyEntity<IDomainDependency>(prop.DomainDependency))
                          .ToList();
        }

        public static List<IDomainDependencyProperty> GetReferencingDomainDependencyPropertiesForInverseReference(this IElement element, string propertyName, RiaSession session)
        {
            // When IsEntityTransient is true, an empty list is returned without querying.
            if (element.IsEntityTransient)
            {
                return new List<IDomainDependencyProperty>();
            }

            ISession nhibernateSession = session.GetNHibernateSession();
            ICriteria criteria = nhibernateSession.CreateCriteria<IDomainDependencyProperty>();
            criteria.Add(Restrictions.Eq("ValueAsReference", element));
            criteria.Add(Restrictions.Eq("PropertyName", propertyName));

            var result = criteria.List<IDomainDependencyProperty>();

            return result.Select(prop => session.UnproxyEntity<IDomainDependencyProperty>(prop)).ToList();
        }

        /// <summary>
        /// Looks on the database for IDomainDependencies which reference this object
        /// </summary>
        /// <param name="element">The IElement to look for by its name</param>
        /// <param name="session">RiaSession to use</param>
        /// <returns>Enumeration of IDomainDependencies or empty</returns>
        public static List<IDomainDependency> GetReferencingDomainDependenciesForInverseReference(this IElement element, RiaSession session)
        {
            return element.GetReferencingDomainDependencyPropertiesForInverseReference(session)
                          .Select(prop => session.UnproxyEntity<IDomainDependency>(prop.DomainDependency))
                          .ToList();
        }

        /// <summary>
        /// Same query as the overload above without the PropertyName restriction.
        /// </summary>
        public static List<IDomainDependencyProperty> GetReferencingDomainDependencyPropertiesForInverseReference(this IElement element, RiaSession session)
        {
            if (element.IsEntityTransient)
            {
                return new List<IDomainDependencyProperty>();
            }

            ISession nhibernateSession = session.GetNHibernateSession();
            ICriteria criteria = nhibernateSession.CreateCriteria<IDomainDependencyProperty>();
            criteria.Add(Restrictions.Eq("ValueAsReference", element));

            var result = criteria.List<IDomainDependencyProperty>();

            return result.Select(prop => session.UnproxyEntity<IDomainDependencyProperty>(prop)).ToList();
        }

        /// <summary>
        /// Keeps only items directly owned by the context, compared by Id; a null sequence or a
        /// null context gives an empty sequence. The filter is lazy and runs on enumeration.
        /// </summary>
        public static IEnumerable<TElementEntity> GetContextElements<TElementEntity>(this IEnumerable<TElementEntity> itemsToFilter, IElement contextProjectOrOrganization) where TElementEntity : IElement
        {
            if (itemsToFilter == null)
            {
                return Enumerable.Empty<TElementEntity>();
            }
            if (contextProjectOrOrganization == null)
            {
                return Enumerable.Empty<TElementEntity>();
            }
            return itemsToFilter.Where(item => item.Owner != null && item.Owner.Id == contextProjectOrOrganization.Id);
        }

        /// <summary>
        /// Gets the name of the type of an element. The result exactly matches the name of the corresponding class name (namespace + classname) or Sub Type Name for domain element's 
        /// </summary>
        /// <param name="element">the element</param>
        /// <returns>the system type name</returns>
        public static string GetElementTypeFullName(this IElement element)
        {
            // Domain elements, domain dependencies and diagram elements report their SubtypeName,
            // tested in that order; any other element reports the full name of its runtime type.
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            var domainElement = element as IDomainElement;
            if (domainElement != null)
            {
                return domainElement.SubtypeName;
            }

            var domainDependency = element as IDomainDependency;
            if (domainDependency != null)
            {
                return domainDependency.SubtypeName;
            }

            var diagramElement = element as IDiagramElement;
            if (diagramElement != null)
            {
                return diagramElement.SubtypeName;
            }

            return element.GetType().FullName;
        }

        /// <summary>
        /// Retrieves the instance of IElement from the database by its unique ID
        /// </summary>
        /// <param name="session">the RiaSesion instance</param>
        /// <param name="uuid">Globally unique ID</param>
        /// <returns>instance of IElement or null if Uuid could not be found</returns>
        public static IElement QueryElementByUuid(this RiaSession session, Guid uuid)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            return session.GetNHibernateSession().QueryElementByUuid(uuid);
        }

        /// <summary>
        /// Retrieves the instance of IElement from the database by its unique ID
        /// </summary>
        /// <param name="nhibernateSession">the nhibernate session</param>
        /// <param name="uuid">Globally unique ID</param>
        /// <returns>instance of IElement or null if Uuid could not be found</returns>
        public static IElement QueryElementByUuid(this NHibernate.ISession nhibernateSession, Guid uuid)
        {
            // Guid.Empty is rejected as an argument error; otherwise the first element with that
            // Uuid is returned, or null if there is none.
            if (uuid == default(Guid))
            {
                throw new ArgumentException("Uuid must not be default.", "uuid");
            }

            return nhibernateSession.CreateCriteria<IElement>().Add(Restrictions.Eq("Uuid", uuid)).List<IElement>().FirstOrDefault();
        }
    }
}
