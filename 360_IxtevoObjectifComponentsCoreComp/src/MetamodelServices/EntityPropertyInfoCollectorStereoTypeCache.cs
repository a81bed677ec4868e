/*
 * Caches stereo types and property types so they can be looked up again instead of being fetched
 * anew. It keeps three maps: global stereo types keyed by a type's full name, lists of sub stereo
 * types keyed by parent id, and lists of property types keyed by a context id string. Each TryGet
 * and Add pair reads or writes one dictionary.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices
{
    public class EntityPropertyInfoCollectorStereoTypeCache
    {
        /// <summary>
        /// The Type-based and full-name-based methods share this map, because the Type overloads
        /// use Type.FullName as the key.
        /// </summary>
        private readonly Dictionary<string, IStereoType> _globalStereoTypeByFullTypeName = new Dictionary<string, IStereoType>();
        private readonly Dictionary<long, IList<IStereoType>> _subStereoTypesByParentId = new Dictionary<long, IList<IStereoType>>();
        private readonly Dictionary<string, IList<IPropertyType>> _propertyTypesByContextId = new Dictionary<string, IList<IPropertyType>>();

        public bool TryGetGlobalStereoTypeByType(Type type, out IStereoType stereoType)
        {
            return _globalStereoTypeByFullTypeName.TryGetValue(type.FullName, out stereoType);
        }

        public bool TryGetGlobalStereoTypeByTypeFullName(string typeFullName, out IStereoType stereoType)
        {
            return _globalStereoTypeByFullTypeName.TryGetValue(typeFullName, out stereoType);
        }

        public void AddGlobalStereoTypeByType(Type type, IStereoType stereoType)
        {
            // The indexer overwrites any existing entry for the same name instead of throwing on a
            // duplicate.
            _globalStereoTypeByFullTypeName[type.FullName] = stereoType;
        }

        public void AddGlobalStereoTypeByTypeFullName(string typeFullName, IStereoType stereoType)
        {
            _globalStereoTypeByFullTypeName[typeFullName] = stereoType;
        }

        public bool TryGetSubStereoTypesByParentId(long parentId, out IList<IStereoType> stereoTypes)
        {
            return _subStereoTypesByParentId.TryGetValue(parentId, out stereoTypes);
        }

        public void AddSubStereoTypeByParentId(long parentId, IList<IStereoType> stereoTypes)
        {
            // Stores the whole list under parentId and replaces any earlier list rather than
            // appending to it.
            _subStereoTypesByParentId[parentId] = stereoTypes;
        }

        public bool TryGetPropertyTypesByStereoTypeContextId(string stereoTypeContextId, out IList<IPropertyType> contextPropertyTypes)
        {
            return _propertyTypesByContextId.TryGetValue(stereoTypeContextId, out contextPropertyTypes);
        }

        public void AddPropertyTypesByStereoTypeContextId(string stereoTypeContextId, IList<IPropertyType> contextPropertyTypes)
        {
            _propertyTypesByContextId[stereoTypeContextId] = contextPropertyTypes;
        }
    }
}
