/*
 * Resolves a user-defined query property on a revisioned table by name, across every stereotype
 * available for the context type at a revision point. The constructor gathers the matching
 * property types, builds an enum value map, and then fixes whether the property sits on an
 * artifact-default stereotype and what its kind is, in that order, because the kind reads the
 * first result. The large-text format is computed on each read. GetPropertyType resolves a
 * property type per stereotype id, and GetValueColumnName picks the storage column for a property
 * type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
using IStereoTypeRevisionExtension = Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions.IStereoTypeRevisionExtension;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos
{
    internal class RevisionUserDefinedPropertyInfo : RevisionQueryPropertyInfo
    {
        /// <summary>
        /// The global stereotype for the context type plus all its sub-stereotypes; GetPropertyType
        /// later searches this list by id.
        /// </summary>
        private readonly IList<IStereoTypeRevision> _availableStereoTypesForContextType;
        private readonly IElementRevision ContextProjectOrOrganization;
        private readonly IList<IPropertyTypeRevision> _propertyTypes = new List<IPropertyTypeRevision>();
        private bool _isPropertyTypeOnArtefactDefaultStereoType;
        private PropertyTypeKind _propertyTypeKind;

        #region constructor
        internal RevisionUserDefinedPropertyInfo(
         RiaSession session, RevisionTableInfo tableInfo, QueryPropertyRevision queryProperty,
         IElementRevision contextProjectOrOrganization, long revisionPointId)
         : base(tableInfo, queryProperty)
        {
            ContextProjectOrOrganization = contextProjectOrOrganization;
            // Revision and wrapper-revision types are mapped to their entity or wrapper type
            // before the stereotype lookup.
            System.Type contextType = tableInfo.ContextType.ToEntityOrWrapperType();
            IStereoTypeRevisionExtension.TryGetGlobalStereoTypeByType(session, contextType, revisionPointId, out IStereoTypeRevision globalStereoType);
            _availableStereoTypesForContextType = IStereoTypeRevisionExtension.GetStereoTypeWithAllSubStereoTypes(globalStereoType, session, ContextProjectOrOrganization, revisionPointId);

            foreach (var stereoType in _availableStereoTypesForContextType)
            {
                var propType = IStereoTypeRevisionExtension.GetPropertyTypeByName(stereoType, queryProperty.Name, ContextProjectOrOrganization);
                // If two stereotypes return the same property type it is kept once, so the
                // single-type check below can still see exactly one.
                if (propType != null && !_propertyTypes.Contains(propType))
                {
                    _propertyTypes.Add(propType);
                }
            }

            EnumValues = new Dictionary<long, string>();
            foreach (var pt in _propertyTypes)
            {
                if (pt.Type == PropertyTypeType.PTT_ENUMPROPERTY)
                {
                    foreach (var valueType in ((IEnumPropertyTypeRevision)pt).Values)
                    {
                        // Add throws if two enum property types contribute the same value id.
                        EnumValues.Add(valueType.Id, valueType.Name);
                    }
                }
            }

            // Must run before CalculatePropertyTypeKind, which reads
            // IsPropertyTypeOnArtefactDefaultStereoType.
            _isPropertyTypeOnArtefactDefaultStereoType = CalculateIsPropertyTypeOnArtefactDefaultStereoType();
            _propertyTypeKind = CalculatePropertyTypeKind();
        }

        private bool CalculateIsPropertyTypeOnArtefactDefaultStereoType()
        {
            if (_propertyTypes.Count != 1)
            {
                return false;
            }
            var propTypeStereoType = _propertyTypes.First().Parent;
            // A non-empty ObjectiFType qualifies directly; otherwise only the direct
            // super-stereotype is checked, and it must be named Artifact or ArtifactRelationship.
            if (!string.IsNullOrEmpty(propTypeStereoType.ObjectiFType))
            {
                return true;
            }
            IStereoTypeRevision stereoType = propTypeStereoType.SuperStereotype;
            return stereoType != null && (stereoType.Name == "Artifact" || stereoType.Name == "ArtifactRelationship");
        }

        private PropertyTypeKind CalculatePropertyTypeKind()
        {
            // Two property types mapping to the same kind give one entry, and that kind is
            // returned; two different kinds, or none, give Unknown. A lone EntityReference becomes
            // Unknown unless the property is on an artifact-default stereotype.
            var pkts = _propertyTypes.Select(PropertyTypeKindUtils.GetPropertyTypeKind).Distinct().ToList();
            if (pkts.Count() == 1)
            {
                var result = pkts.First();
                if (!IsPropertyTypeOnArtefactDefaultStereoType && result == PropertyTypeKind.EntityReference)
                {
                    return PropertyTypeKind.Unknown;
                }
                return result;
            }
            return PropertyTypeKind.Unknown;
        }

        #endregion

        #region properties

        internal IEnumerable<IPropertyTypeRevision> PropertyTypes => _propertyTypes.ToArray();

        internal bool IsPropertyTypeOnArtefactDefaultStereoType => _isPropertyTypeOnArtefactDefaultStereoType;

        internal override PropertyTypeKind PropertyTypeKind => _propertyTypeKind;

        internal override LargeTextFormat LargeTextFormat
        {
            get
            {
                // One shared format is returned; mixed formats or an empty list give Undefined.
                var ltf = _propertyTypes.Select(pt => pt.LargeTextFormat).Distinct();
                return ltf.Count() == 1 ? ltf.First() : LargeTextFormat.Undefined;
            }
        }
        #endregion

        #region methods
        internal IPropertyTypeRevision GetPropertyType(object stereoTypeId)
        {
            if (stereoTypeId == null)
            {
                return null;
            }
            // Equals on the boxed id matches only if the caller boxes the same type as s.Id. The
            // property type is looked up again by name, and an id missing from the list gives
            // null.
            var stereoType = _availableStereoTypesForContextType.FirstOrDefault(s => s.Id.Equals(stereoTypeId));
            return stereoType == null ? null : IStereoTypeRevisionExtension.GetPropertyTypeByName(stereoType, PropertyName, ContextProjectOrOrganization);
        }

        internal static string GetValueColumnName(Objectif.Components.EntityComponent.Entities.IPropertyType propertyType)
        {
            // Element references share ValueAsLong with numerics, date and datetime share
            // ValueAsDateTime, and file paths and queries share ValueAsString.
            switch (propertyType.Type)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    return "ValueAsBool";
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    return "ValueAsEnumValueID";
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                    return "ValueAsLong";
                case PropertyTypeType.PTT_STRINGPROPERTY:
                case PropertyTypeType.FilePath:
                case PropertyTypeType.Query:
                    return "ValueAsString";
                case PropertyTypeType.PTT_DATEPROPERTY:
                case PropertyTypeType.PTT_DATETIMEPROPERTY:
                    return "ValueAsDateTime";
                case PropertyTypeType.PTT_BINARYPROPERTY:
                    return "ValueAsByteArray";
                case PropertyTypeType.PTT_DOUBLEPROPERTY:
                    return "ValueAsDouble";
                default:
                    // Any other type throws, with a message made of a key, the type and the name
                    // separated by '|'.
                    throw new Exception("_MESSAGE_|QueryServices_Exceptions_PropertyTypeNotSupportedInGrid|" + propertyType.Type + "|" + propertyType.Name);
            }
        }
        #endregion
    }
}
