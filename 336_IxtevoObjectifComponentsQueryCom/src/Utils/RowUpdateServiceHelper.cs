/*
 * Writes a new value into a user-defined property of an element behind a query row, with the value
 * given as text. The method finds the property type by name in the element's context and, on
 * request, checks that the property belongs under an Artifact or ArtifactRelationship stereotype.
 * It then scans the stereotype hierarchy for other property types with the same name. It skips
 * writing a value that equals the default when nothing is stored yet. Otherwise it parses the text
 * for the property's type and calls the typed setter; text that cannot be parsed raises a
 * message-coded exception.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils
{
    internal class RowUpdateServiceHelper
    {
        /// <summary>
        /// Returns without writing when the element, the property type, the artifact check or the
        /// uniqueness scan fails, so callers cannot tell a skipped update from a written one.
        /// </summary>
        internal static void UpdateUserDefinedProperty(RiaSession session, object rowEntity, string propertyName, object newValue, bool checkArtifactRootStereoType)
        {
            // 1. Some setup to get properties for: rowEntity, stereotype, propertyType, newValue.
            IElement rowEntityElement = rowEntity is IDomainEntityWrapper ? ((IDomainEntityWrapper)rowEntity).GetInstance() as IElement : rowEntity as IElement;
            // The row object can be a domain wrapper around an element or an element itself; any
            // other object gives null here.
            if (rowEntityElement == null) return;
            IElement context = rowEntityElement.GetElementContext();
            IStereoType stereoType = rowEntityElement.StereoType;
            IPropertyType propertyType = stereoType.GetPropertyTypeByName(propertyName, context);
            if (propertyType == null) return;

            // When the parent property type has a non-empty ObjectiFType it passes this check;
            // only an empty one needs a super stereotype named Artifact or ArtifactRelationship.
            if (checkArtifactRootStereoType)
            {
                // 2. Checks if this is allowed. Speeds things up, but can also be used to check things.
                if (string.IsNullOrEmpty(propertyType.Parent.ObjectiFType))
                {
                    IStereoType parentStereotype = propertyType.Parent.SuperStereotype;
                    if (!(parentStereotype != null && (parentStereotype.Name == "Artifact" || parentStereotype.Name == "ArtifactRelationship"))) return;
                }
            }

            // 3. Prepare actions and data to set property value depending on that.
            // As this operation loops over all the stereotypes in all the workspaces recursively it will take some time for large workspaces.
            IStereoType artifactStereoType = session.GetGlobalStereoTypeByType(stereoType.GetObjectifTypeType());
            // A root found here replaces the globally looked-up stereotype as the start of the
            // hierarchy scan.
            if (stereoType.IsArtifactOrArtifactRelationshipStereoType(out IStereoType root)) artifactStereoType = root;
            foreach (IStereoType subStereotype in artifactStereoType.GetStereoTypeWithAllSubStereoTypes(session, context))
            {
                IPropertyType otherPropertyType = subStereotype.GetPropertyTypeByName(propertyName, context);
                // Property types are compared by reference, so a sub-stereotype that maps the same
                // name to a different property type makes the update stop without an error.
                if (otherPropertyType != null && otherPropertyType != propertyType) return;
            }

            // Null becomes empty text, which clears numeric and double values to null and deletes
            // date values.
            string newValueAsString = newValue == null ? string.Empty : newValue.ToString();

            string defaultValue = stereoType.GetPropertyTypeDefaultValueAsString(propertyName, context);
            // Matches by name only, case-sensitive, and ignores the context.
            IProperty previousProperty = rowEntityElement.AllProperties.FirstOrDefault(p => p.PropertyType.Name.Equals(propertyName));
            // For example, with default "0" and newValue 0, nothing is stored when the element has
            // no such property yet; an existing property is still overwritten.
            if (newValueAsString.Equals(defaultValue) && previousProperty == null) return;

            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    // Accepts only "true" or "false" in any letter case; "1" or "yes" throw.
                    if (bool.TryParse(newValueAsString, out bool boolValue))
                    {
                        rowEntityElement.SetPropertyValueAsBool(session, propertyName, boolValue, context);
                    }
                    else
                    {
                        // The exception text uses the "_MESSAGE_|key|propertyName" layout, and
                        // every other format error below follows it.
                        throw new Exception($"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_BoolExpected|{propertyName}");
                    }
                    break;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    IEnumPropertyType enumPropertyType = propertyType as IEnumPropertyType;
                    // The text is tried first as an enum value id, e.g. "42" sets the value with
                    // that id; any other text is passed on as the value itself.
                    if (enumPropertyType != null && enumPropertyType.Values.FirstOrDefault(v => v.Id.ToString() == newValueAsString) != null)
                    {
                        rowEntityElement.SetPropertyValueAsEnumValueId(session, propertyName, newValueAsString, context);
                    }
                    else
                    {
                        rowEntityElement.SetPropertyValueAsEnumValue(session, propertyName, newValueAsString, context);
                    }
                    break;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                    if (string.IsNullOrEmpty(newValueAsString))
                    {
                        rowEntityElement.SetPropertyValueAsLong(session, propertyName, null, context);
                    }
                    else if (long.TryParse(newValueAsString, out long numberValue))
                    {
                        rowEntityElement.SetPropertyValueAsLong(session, propertyName, numberValue, context);
                    }
                    else
                    {
                        throw new Exception($"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|{propertyName}");
                    }
                    break;
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    if (string.IsNullOrEmpty(newValueAsString))
                    {
                        rowEntityElement.SetPropertyValueAsDouble(session, propertyName, null, context);
                    }
                    else if (double.TryParse(newValueAsString, out double doubleValue))
                    {
                        rowEntityElement.SetPropertyValueAsDouble(session, propertyName, doubleValue, context);
                    }
                    else
                    {
                        throw new Exception($"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_NumberExpected|{propertyName}");
                    }
                    break;
                case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.PTT_LINKPROPERTY:
                case PropertyTypeType.PTT_XHTMLPROPERTY:
                    // Text types take the text unchanged, so an empty string is stored rather than
                    // cleared.
                    rowEntityElement.SetPropertyValueAsString(session, propertyName, newValueAsString, context);
                    break;
                case PropertyTypeType.PTT_DATEPROPERTY:
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    if (string.IsNullOrEmpty(newValueAsString))
                    {
                        // An empty date removes the stored property through the session instead of
                        // setting null.
                        IProperty propertyToDelete = rowEntityElement.GetProperty(propertyName, context);
                        session.Delete(propertyToDelete);
                    }
                    else if (DateTime.TryParse(newValueAsString, out DateTime dateTimeValue))
                    {
                        rowEntityElement.SetPropertyValueAsDateTime(session, propertyName, dateTimeValue, context);
                    }
                    else
                    {
                        throw new Exception($"_MESSAGE_|QueryServices_Exceptions_PropertyHasWrongFormat_DateTimeExpected|{propertyName}");
                    }
                    break;
            }
        }
    }
}
