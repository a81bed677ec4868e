/*
 * Maps between model "semantic" types and C# type names in both directions. GetTechnicalType
 * resolves a semantic type first through its MapToCSharpClass or MapToCSharpBuiltin user
 * properties and then through a static name table. GetSemanticType goes the other way using two
 * static reverse tables, one pointing at German-named and one at English-named types. It resolves
 * their relative entries against the package found by GetSemanticDataTypesPkgPrefix. The three
 * tables are static, built lazily on first access and shared by all instances, while
 * TypeIsNullable is a separate static check on model types or built-in type names.
 */
using System;
using System.Collections.Generic;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Assert = Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
  public class CSharpTypeMapper : IBidirectionalTypeMapper
  {
    /// <summary>
    /// Semantic type name to C# type name, keyed by the type's TechnicalName; holds both German and
    /// English names so either model vocabulary maps.
    /// </summary>
    protected static IDictionary<string, string> _forwardTypeMap;
    /// <summary>
    /// C# type name to German semantic type; values starting with '.' are relative to the semantic
    /// data types package. Must have the same keys as _reverseTypeMap, since GetSemanticType
    /// indexes both with a key found in either.
    /// </summary>
    private static IDictionary<string, string> _reverseTypeMapDE;
    /// <summary>
    /// English counterpart of _reverseTypeMapDE, built in the same call.
    /// </summary>
    private static IDictionary<string, string> _reverseTypeMap;

    /// <summary>
    /// Cached per instance after the first call that finds a package; stays null, and the lookup is
    /// repeated, while none is found.
    /// </summary>
    private string _semanticDataTypesPkgPrefix;
    /// <summary>
    /// Probes four package names in turn; each hit overwrites the previous one, so when several
    /// exist the last in this order wins (both "Fachliche_Datentypen" and "SemanticTypes" present
    /// yields the technical name of "SemanticTypes"). Once cached, the result is returned for any
    /// later project argument too.
    /// </summary>
    public string GetSemanticDataTypesPkgPrefix(Entities.Project project)
    {
      if (_semanticDataTypesPkgPrefix == null)
      {
        var semDTPkg1 = project.LocatePackage("Fachliche_Datentypen");
        if (semDTPkg1 != null)
        {
          _semanticDataTypesPkgPrefix = semDTPkg1.TechnicalName;
        }
        var semDTPkg2 = project.LocatePackage("FachlicheDatentypen");
        if (semDTPkg2 != null)
        {
          _semanticDataTypesPkgPrefix = semDTPkg2.TechnicalName;
        }
        var semDTPkg3 = project.LocatePackage("Semantic_Types");
        if (semDTPkg3 != null)
        {
          _semanticDataTypesPkgPrefix = semDTPkg3.TechnicalName;
        }
        var semDTPkg4 = project.LocatePackage("SemanticTypes");
        if (semDTPkg4 != null)
        {
          _semanticDataTypesPkgPrefix = semDTPkg4.TechnicalName;
        }
      }
      return _semanticDataTypesPkgPrefix;
    }

    /// <summary>
    /// AddTypeMapping tolerates a repeated identical pair but rejects a conflicting one, so giving
    /// one name two different targets fails at first use of the table.
    /// </summary>
    private static void InitForwardTypeMap()
    {
      _forwardTypeMap = new Dictionary<string, string>(20);
      AddTypeMapping(_forwardTypeMap, "Text", "string");
      AddTypeMapping(_forwardTypeMap, "Alphanumerisch", "string");
      AddTypeMapping(_forwardTypeMap, "Ganzzahl", "long");
      AddTypeMapping(_forwardTypeMap, "Nummer", "long");
      AddTypeMapping(_forwardTypeMap, "Zeitpunkt", "System.DateTime");
      AddTypeMapping(_forwardTypeMap, "DatumZeit", "System.DateTime");
      AddTypeMapping(_forwardTypeMap, "Datum", "System.DateTime");
      AddTypeMapping(_forwardTypeMap, "Zeit", "System.DateTime");
      AddTypeMapping(_forwardTypeMap, "Wahrheitswert", "bool");
      AddTypeMapping(_forwardTypeMap, "Entscheidung", "bool");
      
      AddTypeMapping(_forwardTypeMap, "Alphanumeric", "string");
      AddTypeMapping(_forwardTypeMap, "Integer", "long");
      AddTypeMapping(_forwardTypeMap, "Number", "long");
      AddTypeMapping(_forwardTypeMap, "Timestamp", "System.DateTime");
      AddTypeMapping(_forwardTypeMap, "Date", "System.DateTime");
      AddTypeMapping(_forwardTypeMap, "DateTime", "System.DateTime");
      AddTypeMapping(_forwardTypeMap, "Time", "System.DateTime");
      AddTypeMapping(_forwardTypeMap, "Decision", "bool");
      AddTypeMapping(_forwardTypeMap, "LogicalValue", "bool");
    }

    /// <summary>
    /// Builds both reverse tables together, so reading either getter initialises both. Several
    /// integer names collapse to one semantic type, e.g. "byte" and "short" both map to ".Number" /
    /// ".Ganzzahl". "void" has no leading dot and is therefore used as a qualified name unchanged.
    /// </summary>
    private static void InitReverseTypeMap()
    {
      _reverseTypeMapDE = new Dictionary<string, string>(10);
      AddTypeMapping(_reverseTypeMapDE, "System.String", ".Text");
      AddTypeMapping(_reverseTypeMapDE, "string", ".Text");
      AddTypeMapping(_reverseTypeMapDE, "long", ".Ganzzahl");
      AddTypeMapping(_reverseTypeMapDE, "int", ".Ganzzahl");
      AddTypeMapping(_reverseTypeMapDE, "byte", ".Ganzzahl");
      AddTypeMapping(_reverseTypeMapDE, "short", ".Ganzzahl");
      AddTypeMapping(_reverseTypeMapDE, "System.DateTime", ".DatumZeit");
      AddTypeMapping(_reverseTypeMapDE, "bool", ".Wahrheitswert");
      AddTypeMapping(_reverseTypeMapDE, "void", "void");

      _reverseTypeMap = new Dictionary<string, string>(10);
      AddTypeMapping(_reverseTypeMap, "System.String", ".Text");
      AddTypeMapping(_reverseTypeMap, "string", ".Text");
      AddTypeMapping(_reverseTypeMap, "long", ".Number");
      AddTypeMapping(_reverseTypeMap, "int", ".Number");
      AddTypeMapping(_reverseTypeMap, "byte", ".Number");
      AddTypeMapping(_reverseTypeMap, "short", ".Number");
      AddTypeMapping(_reverseTypeMap, "System.DateTime", ".DateTime");
      AddTypeMapping(_reverseTypeMap, "bool", ".LogicalValue");
      AddTypeMapping(_reverseTypeMap, "void", "void");
    }

    /// <summary>
    /// An existing key with the same value is a no-op; an existing key with a different value is
    /// reported through Assert.RejectWithException with both targets in the message.
    /// </summary>
    private static void AddTypeMapping(IDictionary<string, string> typeMap, string semanticTypeName, string technicalTypeName)
    {
      if (typeMap.ContainsKey(semanticTypeName))
      {
        string existingValue = typeMap[semanticTypeName];
        Assert.RejectWithException.IfFalse(existingValue == technicalTypeName,
          String.Format("Inconsistent initialization of type mapping. " +
                        "Existing mapping table maps '{0}' to type '{1}', but current operation tries to re-map this to '{2}'.",
                        semanticTypeName, existingValue, technicalTypeName));
      }
      else
      {
        typeMap.Add(semanticTypeName, technicalTypeName);
      }
    }

    /// <summary>
    /// Builds the table on first read; assigning null through the setter makes the next read
    /// rebuild the defaults.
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
      set
      {
        _forwardTypeMap = value;
      }
    }
    /// <summary>
    /// Reading this or ReverseTypeMap triggers InitReverseTypeMap, which rebuilds both tables.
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
      set
      {
        _reverseTypeMapDE = value;
      }
    }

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
      set
      {
        _reverseTypeMap = value;
      }
    }

    public MappedLanguage Language
    {
      get { return MappedLanguage.CSHARP; }
    }

    /// <summary>
    /// Resolves the qualified name in the project and rejects an unknown name before delegating to
    /// the IType overload.
    /// </summary>
    public string GetTechnicalType(Entities.Project project, string qualifiedSemanticTypeName)
    {
      Entities.IType semanticType = project.LocateType(qualifiedSemanticTypeName);
      Assert.RejectWithException.IfNull(semanticType, String.Format("Unable to locate semantic type '{0}' in current system for mapping to technical type.", qualifiedSemanticTypeName));
      return GetTechnicalType(semanticType);
    }

    /// <summary>
    /// Only types with the "SemanticType" stereotype consult user properties: MapToCSharpClass
    /// first (yields the referenced class or enumeration's dot-qualified name), then
    /// MapToCSharpBuiltin (yields the property text). Otherwise, or if neither property is set, the
    /// TechnicalName is looked up in the forward table with exact, case-sensitive matching: a type
    /// named "Ganzzahl" without properties yields "long".
    /// </summary>
    public string GetTechnicalType(Entities.IType semanticType)
    {
      bool isClassType = false;
      bool isSemanticType = false;

      string semanticTypeName = semanticType.TechnicalName;

      if (semanticType.StereoType.Name == "SemanticType")
      {
        isSemanticType = true;
        string builtinMapping;
        Entities.IType refTechType;
        isClassType = TryGetClassMapping(semanticType, out refTechType);
        if (isClassType)
        {
          return refTechType.GetQualifiedTechnicalName(".");
        }
        isClassType = TryGetBuiltinMapping(semanticType, out builtinMapping);
        if (isClassType)
        {
          return builtinMapping;
        }
      }

      // isClassType is false on every path that reaches here, so the forward table is consulted
      // for stereotyped and plain types alike.
      if (!isClassType || !isSemanticType)
      {
        if (ForwardTypeMap.ContainsKey(semanticTypeName))
        {
          return ForwardTypeMap[semanticTypeName];
        }
      }
      // Reached only when nothing matched; isClassType is false here, so the assertion reports the
      // missing mapping.
      Assert.RejectWithException.IfFalse(isClassType, String.Format("Unable to map semantic type '{0}' to a technical type (no mapping found).", semanticTypeName));
      return null;
    }

    /// <summary>
    /// Succeeds only for a non-empty string value; the out parameter is null whenever false is
    /// returned.
    /// </summary>
    public bool TryGetBuiltinMapping(Entities.IType semanticType, out string technicalTypeName)
    {
      Entities.IProperty mappedCp = semanticType.GetProperty("MapToCSharpBuiltin");
      if (mappedCp != null)
      {
        var mappedType = mappedCp.ValueAsString;
        if (!String.IsNullOrEmpty(mappedType))
        {
          technicalTypeName = mappedType;
          return true;
        }
      }
      technicalTypeName = null;
      return false;
    }

    /// <summary>
    /// A set reference must be a class or an enumeration, anything else is rejected; an absent
    /// property or a null reference simply yields false.
    /// </summary>
    public bool TryGetClassMapping(Entities.IType semanticType, out Entities.IType technicalType)
    {
      Entities.IProperty mappedCp = semanticType.GetProperty("MapToCSharpClass");
      if ( mappedCp != null && mappedCp.ValueAsReference != null)
      {
        Assert.RejectWithException.IfFalse(
          (mappedCp.ValueAsReference is Entities.IClass) || (mappedCp.ValueAsReference is Entities.IEnumeration),
          String.Format("Semantic type '{0}' references a non-Class element in its user property 'MapToCSharpClass'.", semanticType.TechnicalName));
        if (mappedCp.ValueAsReference is Entities.IClass)
        {
          technicalType = (Entities.IClass)mappedCp.ValueAsReference;
          return true;
        }
        else if (mappedCp.ValueAsReference is Entities.IEnumeration)
        {
          technicalType = (Entities.IEnumeration)mappedCp.ValueAsReference;
          return true;
        }
      }
      technicalType = null;
      return false;
    }

    /// <summary>
    /// Both tables share their keys, so a key in either can index both. Relative values get the
    /// package prefix: with prefix "SemanticTypes", "int" becomes "SemanticTypes.Number" and
    /// "SemanticTypes.Ganzzahl". The English-named type wins when both exist, the German one is the
    /// fallback. If no prefix package is found, concatenating null leaves ".Number", which
    /// LocateType receives as is.
    /// </summary>
    public Entities.IType GetSemanticType(Entities.Project project, string qualifiedTechnicalTypeName)
    {
      if (ReverseTypeMapDE.ContainsKey(qualifiedTechnicalTypeName) || ReverseTypeMap.ContainsKey(qualifiedTechnicalTypeName))
      {
        string semanticTypeID = ReverseTypeMap[qualifiedTechnicalTypeName];
        string deSemanticTypeID = ReverseTypeMapDE[qualifiedTechnicalTypeName];
        if (semanticTypeID[0] == '.')
        {
          semanticTypeID = GetSemanticDataTypesPkgPrefix(project) + semanticTypeID;
        }
        if (deSemanticTypeID[0] == '.')
        {
          deSemanticTypeID = GetSemanticDataTypesPkgPrefix(project) + deSemanticTypeID;
        }
        Entities.IType semanticType = project.LocateType(semanticTypeID);
        Entities.IType deSemanticType = project.LocateType(deSemanticTypeID);
        if (semanticType != null)
        {
          return semanticType;
        }
        else if (deSemanticType != null)
        {
          return deSemanticType;
        }
        else
        {
          // Only reached when neither candidate exists; the message names the English candidate
          // only.
          Assert.RejectWithException.IfNull(semanticType, "Unable to locate semantic type '" + semanticTypeID + "' in current system while mapping technical type '" + qualifiedTechnicalTypeName + "'.");
          return semanticType;
        }
      }
      // Names not in the tables, e.g. "double" or "System.Guid", end here.
      Assert.RejectWithException.Always("Unable to map technical type '" + qualifiedTechnicalTypeName + "' to a semantic type (no mapping found).");
      return null;
    }

    /// <summary>
    /// Derives both the dot-qualified name and the project from the technical type itself.
    /// </summary>
    public Entities.IType GetSemanticType(Entities.IType technicalType)
    {
      string qualifiedTechnicalType = technicalType.GetQualifiedTechnicalName(".");
      return GetSemanticType(technicalType.GetProject(), qualifiedTechnicalType);
    }

    /// <summary>
    /// A name resolvable in the project is judged by its model element; otherwise true is returned
    /// only for the listed built-in names, so "int" or "DateTime" give true while "string",
    /// "System.DateTime" or an unknown name give false.
    /// </summary>
    public static bool TypeIsNullable(Entities.Project project, string qualifiedTypeName)
    {
      Entities.IType technicalOrSemanticType = project.LocateType(qualifiedTypeName);
      if (technicalOrSemanticType != null)
      {
        return TypeIsNullable(technicalOrSemanticType);
      }
      return (qualifiedTypeName == "long" ||
              qualifiedTypeName == "bool" ||
              qualifiedTypeName == "byte" ||
              qualifiedTypeName == "char" ||
              qualifiedTypeName == "decimal" ||
              qualifiedTypeName == "double" ||
              qualifiedTypeName == "float" ||
              qualifiedTypeName == "int" ||
              qualifiedTypeName == "sbyte" ||
              qualifiedTypeName == "short" ||
              qualifiedTypeName == "uint" ||
              qualifiedTypeName == "ulong" ||
              qualifiedTypeName == "ushort" ||
              qualifiedTypeName == "DateTime" ||
              qualifiedTypeName == "Guid");
    }

    /// <summary>
    /// True for classes marked as structs and for enumerations; false for all other types,
    /// including plain classes.
    /// </summary>
    public static bool TypeIsNullable(Entities.IType technicalOrSemanticType)
    {
      bool isNullable = false;
      if (technicalOrSemanticType is Entities.IClass)
      {
        isNullable = (technicalOrSemanticType as Entities.IClass).IsStruct();
      }
      else if (technicalOrSemanticType is Entities.IEnumeration)
      {
        isNullable = true;
      }
      return isNullable;
    }
  }
}
