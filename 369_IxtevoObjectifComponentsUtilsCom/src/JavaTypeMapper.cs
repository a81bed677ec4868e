namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.UtilsComponent.CommonUtils;
    using Assert = Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert;
    using System.Collections.Generic;

    /// <summary>
    /// JavaTypeMapper.cs
    /// 
    /// Maps semantic, platform independent types (PIM) into Java specific implementation types (PSM).
    /// 
    /// NOTE:   When calling the semantic type mapping routines (GetTechnicalType() for semantic-to-Java mappings and GetSemanticType() for Java-to-semantic mappings) the type system
    ///         already has to be populated with a complete set of predefined semantic types in order to make any mapping work.
    /// </summary>
    public class JavaTypeMapper : IBidirectionalTypeMapper, ITypeMapper, IReverseTypeMapper
    {
        /// <summary>
        /// Shared by all instances and filled lazily on first read through ForwardTypeMap; keyed by
        /// the unqualified technical name of a semantic type.
        /// </summary>
        protected static IDictionary<string, string> _forwardTypeMap;
        private string _semanticDataTypesPkgPrefix;
        private static IDictionary<string, string> _reverseTypeMapDE;
        private static IDictionary<string, string> _reverseTypeMap;

        /// <summary>
        /// Lazy accessor: the table is built on first use, so callers never see null. Setting null
        /// makes the next read rebuild the built-in table.
        /// </summary>
        private static IDictionary<string, string> ForwardTypeMap
        {
            get
            {
                if (_forwardTypeMap == null)
                {
                    InitForwardTypeMap();
                }

                return _forwardTypeMap;
            }

            set { _forwardTypeMap = value; }
        }

        /// <summary>
        /// German reverse table. Its getter calls InitReverseTypeMap, which rebuilds both reverse
        /// tables at once, so the German and English tables always have the same keys.
        /// </summary>
        private static IDictionary<string, string> ReverseTypeMapDE
        {
            get
            {
                if (_reverseTypeMapDE == null)
                {
                    InitReverseTypeMap();
                }
                return _reverseTypeMapDE;
            }

            set { _reverseTypeMapDE = value; }
        }

        /// <summary>
        /// English reverse table. It is built together with ReverseTypeMapDE.
        /// </summary>
        private static IDictionary<string, string> ReverseTypeMap
        {
            get
            {
                if (_reverseTypeMap == null)
                {
                    InitReverseTypeMap();
                }

                return _reverseTypeMap;
            }

            set { _reverseTypeMap = value; }
        }

        /// <summary>
        /// Returns the language to which a type mapper maps.
        /// </summary>
        public MappedLanguage Language
        {
            get { return MappedLanguage.JAVA; }
        }

        /// <summary>
        /// Returns the package prefix that encloses all central semantic type definitions.
        /// This may be used to locate semantic types in the project during reverse type mapping.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public string GetSemanticDataTypesPkgPrefix(Project project)
        {
            // Each later match below overwrites an earlier one. If several of these packages
            // exist, the last one found wins: SemanticTypes, then Semantic_Types, then
            // FachlicheDatentypen, then Fachliche_Datentypen.
            if (_semanticDataTypesPkgPrefix == null)
            {
                IPackage pkg = project.LocatePackage("Fachliche_Datentypen");
                if (pkg != null)
                {
                    _semanticDataTypesPkgPrefix = pkg.TechnicalName;
                }

                pkg = project.LocatePackage("FachlicheDatentypen");
                if (pkg != null)
                {
                    _semanticDataTypesPkgPrefix = pkg.TechnicalName;
                }           
                
                pkg = project.LocatePackage("Semantic_Types");
                if (pkg != null)
                {
                    _semanticDataTypesPkgPrefix = pkg.TechnicalName;
                }

                pkg = project.LocatePackage("SemanticTypes");
                if (pkg != null)
                {
                    _semanticDataTypesPkgPrefix = pkg.TechnicalName;
                }
            }

            return _semanticDataTypesPkgPrefix;
        }



        /// <summary>
        /// German and English names share one table. Several semantic names may map to the same
        /// Java type. A name listed twice must keep the same target, or AddTypeMapping throws.
        /// </summary>
        private static void InitForwardTypeMap()
        {
            _forwardTypeMap = new Dictionary<string, string>(20);

            AddTypeMapping(_forwardTypeMap, "Text", "java.lang.String");
            AddTypeMapping(_forwardTypeMap, "Alphanumerisch", "java.lang.String");

            AddTypeMapping(_forwardTypeMap, "Ganzzahl", "long");
            AddTypeMapping(_forwardTypeMap, "Nummer", "long");

            AddTypeMapping(_forwardTypeMap, "Zeitpunkt", "java.util.Calendar");
            AddTypeMapping(_forwardTypeMap, "Datum", "java.util.Calendar");
            AddTypeMapping(_forwardTypeMap, "DatumZeit", "java.util.Calendar");
            AddTypeMapping(_forwardTypeMap, "Zeit", "java.util.Calendar");

            AddTypeMapping(_forwardTypeMap, "Wahrheitswert", "boolean");
            AddTypeMapping(_forwardTypeMap, "Entscheidung", "boolean");

            AddTypeMapping(_forwardTypeMap, "Alphanumeric", "java.lang.String");

            AddTypeMapping(_forwardTypeMap, "Integer", "long");
            AddTypeMapping(_forwardTypeMap, "Number", "long");

            AddTypeMapping(_forwardTypeMap, "Timestamp", "java.util.Calendar");
            AddTypeMapping(_forwardTypeMap, "Date", "java.util.Calendar");
            AddTypeMapping(_forwardTypeMap, "DateTime", "java.util.Calendar");
            AddTypeMapping(_forwardTypeMap, "Time", "java.util.Calendar");

            AddTypeMapping(_forwardTypeMap, "Decision", "boolean");
            AddTypeMapping(_forwardTypeMap, "LogicalValue", "boolean");
        }

        /// <summary>
        /// Values with a leading dot are relative to the semantic types package. GetSemanticType
        /// prepends that prefix. For example, with prefix "P", ".Text" becomes "P.Text". "void" has
        /// no dot and is used as is.
        /// </summary>
        private static void InitReverseTypeMap()
        {
            _reverseTypeMapDE = new Dictionary<string, string>(10);

            // Text is the same name in both languages, so both tables map String to ".Text".
            AddTypeMapping(_reverseTypeMapDE, "java.lang.String", ".Text");

            // All Java integral types, including BigInteger, fold onto one semantic integer type.
            // Because of this, the reverse mapping is not the inverse of the forward table. For
            // example, "Ganzzahl" maps forward to long, but int maps back to "Ganzzahl".
            AddTypeMapping(_reverseTypeMapDE, "long", ".Ganzzahl");
            AddTypeMapping(_reverseTypeMapDE, "int", ".Ganzzahl");
            AddTypeMapping(_reverseTypeMapDE, "byte", ".Ganzzahl");
            AddTypeMapping(_reverseTypeMapDE, "short", ".Ganzzahl");

            // Calendar maps back to the date-time type, even though Datum, Zeit and Zeitpunkt also
            // map forward to Calendar.
            AddTypeMapping(_reverseTypeMapDE, "java.util.Calendar", ".DatumZeit");
            AddTypeMapping(_reverseTypeMapDE, "java.math.BigInteger", ".Ganzzahl");

            AddTypeMapping(_reverseTypeMapDE, "boolean", ".Wahrheitswert");
            AddTypeMapping(_reverseTypeMapDE, "void", "void");

            _reverseTypeMap = new Dictionary<string, string>(10);

            AddTypeMapping(_reverseTypeMap, "java.lang.String", ".Text");

            AddTypeMapping(_reverseTypeMap, "long", ".Number");
            AddTypeMapping(_reverseTypeMap, "int", ".Number");
            AddTypeMapping(_reverseTypeMap, "byte", ".Number");
            AddTypeMapping(_reverseTypeMap, "short", ".Number");

            AddTypeMapping(_reverseTypeMap, "java.util.Calendar", ".DateTime");
            AddTypeMapping(_reverseTypeMap, "java.math.BigInteger", ".Number");

            AddTypeMapping(_reverseTypeMap, "boolean", ".Decision");
            AddTypeMapping(_reverseTypeMap, "void", "void");
        }

        /// <summary>
        /// Adding the same mapping twice is allowed and does nothing. Re-mapping a key to a
        /// different target throws. This keeps the tables consistent if a name is listed again.
        /// </summary>
        private static void AddTypeMapping(IDictionary<string, string> typeMap, string sourceTypeName, string targetTypeName)
        {
            if (typeMap.ContainsKey(sourceTypeName))
            {
                string existingTargetTypeName = typeMap[sourceTypeName];

                Assert.RejectWithException.IfFalse(existingTargetTypeName == targetTypeName, "Inconsistent initialization of type mapping. " +
                    "Existing mapping table maps '" + sourceTypeName + "' to type '" + existingTargetTypeName +
                    "', but current operation tries to re-map this to '" + targetTypeName + "'.");
            }
            else
            {
                typeMap.Add(sourceTypeName, targetTypeName);
            }
        }

        /// <summary>
        /// Constructs an instance of this type.
        /// </summary>
        public JavaTypeMapper() : base()
        {
            // The prefix starts as null, so the package search runs on first use.
            _semanticDataTypesPkgPrefix = null;
        }

        /// <summary>
        /// Maps a qualified, semantic type name into qualified name of a PSM type (full name, package and element
        /// name). The PIM name of the element is to be passed as a fully qualified technical name, using dots as
        /// separators between package and element name segments.
        /// </summary>
        /// <param name="qualifiedSemanticTypeName">The qualified PIM name of the element that needs to be mapped.</param>
        /// <param name="project">
        /// The project, where the PIM type is defined. The qualified technical name, as well as the target platform
        /// type are assumed to be definied in this project.
        /// </param>
        /// <returns>The mapped type name in the given target language.</returns>
        public string GetTechnicalType(Project project, string qualifiedSemanticTypeName)
        {
            // The name must be fully qualified with dots. An unknown name throws instead of
            // returning null.
            IType semanticType = project.LocateType(qualifiedSemanticTypeName);

            Assert.RejectWithException.IfNull(semanticType, "Unable to locate semantic type '" + qualifiedSemanticTypeName +
                "' in current system for mapping to technical type.");

            return GetTechnicalType(semanticType);
        }

        /// <summary>
        /// Returns the JAVA type for a given semantic data type, if known. 
        /// 
        /// Semantic types may be explicitly mapped by defining a user property 'MapToJavaClass' of type Class or a
        /// user property 'MapToJavaBuiltin' on the semantic type element. If no property is given, the type is
        /// tentatively mapped using a forward mapping registered in the type mapper, which maps the standard
        /// semantic types onto JAVA data types.
        /// </summary>
        /// <param name="semanticType">The semantic data type to get the JAVA type for.</param>
        /// <returns>
        /// The qualified JAVA type name to which the semantic type is mapped.
        /// </returns>
        public string GetTechnicalType(IType semanticType)
        {
            bool mappingFound = false;
            bool explicitMappingFound = false;
            // The forward table is keyed by the unqualified technical name, not by the qualified
            // one.
            string semanticTypeName = semanticType.TechnicalName;
            string javaType = null;

            // Only elements with the "SemanticType" stereotype are checked for the user
            // properties. Any other type goes straight to the built-in table.
            if (semanticType.StereoType.Name == "SemanticType")
            {
                explicitMappingFound = true;
                // MapToJavaClass takes precedence over MapToJavaBuiltin. Its value must reference
                // a class, and the qualified dotted name of that class is returned.
                IProperty mapToClass = semanticType.GetProperty("MapToJavaClass");
                if (mapToClass != null)
                {
                    Assert.RejectWithException.IfFalse(mapToClass.ValueAsReference is IClass, "Semantic type '" + semanticType.TechnicalName
                        + "' references a non-Class element in its user property '"
                        + "MapToJavaClass" + "'.");
                    javaType = ((IClass)mapToClass.ValueAsReference).GetQualifiedTechnicalName(".");
                    mappingFound = true;
                }

                if (!mappingFound)
                {
                    IProperty mapToJavaBuiltin = semanticType.GetProperty("MapToJavaBuiltin");
                    if (mapToJavaBuiltin != null)
                    {
                        string mapToJavaBuiltinValue = mapToJavaBuiltin.ValueAsString;
                        // A MapToJavaBuiltin property with an empty value counts as absent, so the
                        // lookup falls through to the built-in table.
                        if (!string.IsNullOrEmpty(mapToJavaBuiltinValue))
                        {
                            javaType = mapToJavaBuiltinValue;
                            mappingFound = true;
                        }
                    }
                }
            }

            // The built-in table is consulted whenever no user property produced a result, whether
            // or not the stereotype matched.
            if (!mappingFound || !explicitMappingFound)
            {
                if (ForwardTypeMap.ContainsKey(semanticTypeName))
                {
                    javaType = ForwardTypeMap[semanticTypeName];
                    mappingFound = true;
                }
            }

            // A type that neither the properties nor the table can resolve causes an exception;
            // null is never returned silently.
            Assert.RejectWithException.IfFalse(mappingFound, "Unable to map semantic type '" + semanticTypeName +
                "' to a technical type (no mapping found).");

            return javaType;
        }

        /// <summary>
        /// Maps a qualified, technical type name into a corresponding PIM element representing a semantic data type.
        /// The PSM name of the element is to be passed as a fully qualified technical name, using dots as separators
        /// between package and element name segments.
        /// </summary>
        /// <param name="project">
        /// The project, where the corresponding PIM type is defined. The qualified technical name, as well as the target
        /// platform type are assumed to be definied in this project.
        /// </param>
        /// <param name="qualifiedTechnicalTypeName">The qualified PSM name of the element that needs to be mapped.</param>
        /// <returns>PIM type element of the corresponding semantic type.</returns>
        public IType GetSemanticType(Project project, string qualifiedTechnicalTypeName)
        {
            // Both reverse tables hold the same keys, so once a key is found in one, indexing both
            // tables is valid.
            if (ReverseTypeMapDE.ContainsKey(qualifiedTechnicalTypeName) || ReverseTypeMap.ContainsKey(qualifiedTechnicalTypeName))
            {
                string qualifiedSemanticTypeNameEN = ReverseTypeMap[qualifiedTechnicalTypeName];
                string qualifiedSemanticTypeNameDE = ReverseTypeMapDE[qualifiedTechnicalTypeName];

                // A relative entry is qualified with the semantic types package of the project.
                // Absolute entries such as "void" are left unchanged.
                if (qualifiedSemanticTypeNameEN[0] == '.')
                {
                    qualifiedSemanticTypeNameEN = GetSemanticDataTypesPkgPrefix(project) + qualifiedSemanticTypeNameEN;
                }

                if (qualifiedSemanticTypeNameDE[0] == '.')
                {
                    qualifiedSemanticTypeNameDE = GetSemanticDataTypesPkgPrefix(project) + qualifiedSemanticTypeNameDE;
                }

                // Both language variants are looked up. The English type takes precedence when the
                // project defines both.
                IType type = project.LocateType(qualifiedSemanticTypeNameEN);
                IType typeDE = project.LocateType(qualifiedSemanticTypeNameDE);
                if (type != null)
                {
                    return type;
                }

                if (typeDE != null)
                {
                    return typeDE;
                }

                Assert.RejectWithException.IfNull(type, "Unable to locate semantic type '" + qualifiedSemanticTypeNameEN + "' "
                    + "in current system while mapping technical type '" + qualifiedTechnicalTypeName + "'.");
                return type;
            }

            // This is reached for technical types that are not in the reverse tables, for example
            // float or any user class.
            Assert.RejectWithException.Always("Unable to map technical type '" + qualifiedTechnicalTypeName + "' to a semantic type (no mapping found).");
            return null;
        }

        /// <summary>
        /// Maps a technical type element into a corresponding PIM element representing a semantic data type.
        /// </summary>
        /// <param name="technicalType">The technical type element.</param>
        /// <returns>PIM type element of the corresponding semantic type.</returns>
        public IType GetSemanticType(IType technicalType)
        {
            // The project is taken from the element itself, and lookup then continues by its
            // qualified dotted name.
            string qualifiedTechnicalTypeName = technicalType.GetQualifiedTechnicalName(".");
            return GetSemanticType(technicalType.GetProject(), qualifiedTechnicalTypeName);
        }
    }
}
