/*
 * Extension methods on IClass that add or remove a super type of a class, both as a modelled
 * inheritance relationship and as a text entry in the class's "Base" named code. The overloads
 * taking one qualified name split it at its last dot and forward to the five-argument forms with
 * an empty namespace. Those forms look the super type up in the class's project. A located class
 * is linked through a generalisation object, and a super type that is not located is kept as a
 * "|"-separated entry in "Base". All six methods are marked obsolete in favour of overloads that
 * take a project or organization context.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
  public static class IClassObsoleteExtension
  {
    /// <summary>
    /// Forwards with null type arguments, so the lookup in the five-argument overload gets a null
    /// isGeneric flag and the text form has no angle brackets.
    /// </summary>
    [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
    public static void AddGeneralization(this IClass cls, RiaSession session, string qualifiedSuperTypeName)
    {
      cls.AddGeneralization(session, qualifiedSuperTypeName, null);
    }

    [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
    public static void AddGeneralization(this IClass cls, RiaSession session, string qualifiedSuperTypeName, string[] typeArguments)
    {
      // Splits at the last dot: "A.B.C" gives package "A.B" and type "C". A name with no dot, or
      // whose only dot is its first character, stays whole as the type name with an empty package.
      string packageName = string.Empty;
      string typeName = qualifiedSuperTypeName;

      int namespaceIndex = qualifiedSuperTypeName.LastIndexOf('.');
      if (namespaceIndex > 0)
      {
        packageName = qualifiedSuperTypeName.Substring(0, namespaceIndex);
        typeName = qualifiedSuperTypeName.Substring(namespaceIndex + 1);
      }

      // An empty namespace means the super type must be found in the project, otherwise the
      // five-argument overload throws.
      cls.AddGeneralization(session, packageName, typeName, string.Empty, typeArguments);
    }

    /// <summary>
    /// Adds generalization to given class. Currently, only generalizations referencing classes defined on class diagram are supported.
    /// </summary>
    /// <param name="cls">Class to add generalization to.</param>
    /// <param name="qualifiedPackageName">Name (including path to package) of super-class's package</param>
    /// <param name="namespaceName">Namespace of super-class</param>
    /// <param name="typeName">Name of super-class</param>
    /// <param name="typeArguments">Type arguments (number corresponds to number of type parameters of general class)</param>
    [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
    public static void AddGeneralization(this IClass cls, RiaSession session, string qualifiedPackageName, string typeName, string namespaceName, string[] typeArguments)
    {
      // Null when no type arguments were given, false for an empty array and true otherwise; it
      // goes to LocateClass with "package.type", which starts with a dot when the package is
      // empty.
      bool? isGeneric = typeArguments != null ? typeArguments.Count() > 0 : null;
      IType type = cls.GetEnclosingPackage().GetProject().LocateClass(qualifiedPackageName + "." + typeName, isGeneric);
      // Without a namespace there is no text fallback, so a super type that cannot be located is
      // an error.
      if ((type == null) && String.IsNullOrEmpty(namespaceName))
      {
        throw new Exception(String.Format("Class {0}.{1} was not found.", qualifiedPackageName, typeName));
      }

      IGeneralisation generalisation = null;
      if (type != null)
      {
        // A located type that is not an IClass gives a null generalClass, and no new relationship
        // is created for it.
        IClass generalClass = type as IClass;
        generalisation = cls.FindGeneralization(generalClass);
        // A relationship is created only when none exists yet; an existing one is kept and only
        // its type arguments may be replaced.
        if (generalisation == null && (generalClass != null))
        {
          generalisation = cls.CreateInheritanceRelationship(session, generalClass, false);
          generalisation.SetTypeArguments(typeArguments);
        }
        else if (generalisation != null)
        {
          string[] generalisationTypeArguments = generalisation.GetTypeArguments();
          // Type arguments are compared as ", "-joined strings, e.g. ["int","string"] becomes
          // "int, string"; a null array yields null and an empty array yields "", so switching
          // between those two also counts as a change.
          if ((typeArguments != null ? typeArguments.Aggregate(string.Empty, (acc, ta) => acc == string.Empty ? acc += ta : acc += ", " + ta) : null) != (generalisationTypeArguments != null ? generalisationTypeArguments.Aggregate(string.Empty, (acc, ta) => acc == string.Empty ? acc += ta : acc += ", " + ta) : null))
          {
            generalisation.SetTypeArguments(typeArguments);
          }
        }
      }

      string superTypeNamespace;
      if (type != null)
      {
        // The namespace comes from the located type's package and must match any namespace the
        // caller gave; without a located type the caller's namespace is used as is.
        superTypeNamespace = type.GetEnclosingPackage().GetNamespaceName();
        if ((!String.IsNullOrEmpty(namespaceName) && (superTypeNamespace != namespaceName)))
        {
          throw new Exception(String.Format("Namespace of found type '{0}' is different than '{1}'.", typeName, namespaceName));
        }
      }
      else
      {
        superTypeNamespace = namespaceName;
      }
      string superClassFullName = (superTypeNamespace + "." + typeName);

      if (String.IsNullOrEmpty(superClassFullName))
      {
        throw new ArgumentException("No valid name for super type provided.");
      }

      // Builds the text form, e.g. namespace "Ns", type "Pair" and arguments ["int","string"] give
      // "Ns.Pair<int, string>"; null or empty arguments add no brackets.
      string superTypeFullName = superClassFullName.Trim() + (null == typeArguments || typeArguments.Length < 1 ? string.Empty : "<" + typeArguments.Aggregate(string.Empty, (acc,ta) => acc == String.Empty ? acc+=ta : acc+=", "+ta) + ">");

      // Without a Base code, a modelled relationship needs no text entry and the method ends; in
      // every other case Base is read, or created, so its list can be kept in step.
      INamedCode baseNamedCode = cls.GetNamedCode("Base");
      if (baseNamedCode == null && generalisation != null)
        return;
      baseNamedCode = baseNamedCode ?? cls.CreateNamedCode("Base", true);
      System.Collections.Generic.IList<string> knownTypes;
      // Base holds super types separated by "|"; empty segments are dropped, so "A||B" reads as
      // ["A","B"].
      if (String.IsNullOrEmpty(baseNamedCode.String))
        knownTypes = new System.Collections.Generic.List<string>();
      else
        knownTypes = baseNamedCode.String.Split('|').Where(s => !String.IsNullOrEmpty(s)).ToList();

      // A super type with no modelled relationship is appended once, matched by exact text, and
      // the list is rejoined with "|".
      if (!knownTypes.Contains(superTypeFullName) && generalisation == null)
      {
        knownTypes.Add(superTypeFullName);
        baseNamedCode.String = knownTypes.Aggregate(String.Empty, (acc, st) => acc == String.Empty ? acc += st : acc += "|" + st);
      }
      else if (superTypeFullName.Contains(superTypeFullName) && generalisation != null)
      {
        knownTypes.Remove(superTypeFullName);
        baseNamedCode.String = knownTypes.Aggregate(String.Empty, (acc, st) => acc == String.Empty ? acc += st : acc += "|" + st);
      }
    }

    /// <summary>
    /// Removes generalization to generalClass from class. 
    /// Currently, only generalizations referencing classes defined on class diagram are supported.
    /// </summary>
    /// <param name="cls">Class to remove generalization from.</param>
    [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
    public static void RemoveGeneralization(this IClass cls, RiaSession session, string qualifiedSuperTypeName)
    {
      // Null type arguments keep the lookup free of a generic filter and give a text form without
      // angle brackets.
      cls.RemoveGeneralization(session, qualifiedSuperTypeName, null);
    }

    /// <summary>
    /// Removes specified super type as generalization from given class.
    /// Currently, only generalizations referencing classes defined on class diagram are supported.
    /// </summary>
    /// <param name="cls">Class to remove generalization from.</param>
    /// <param name="qualifiedSuperTypeName">Full qualified name of super type</param>
    [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
    public static void RemoveGeneralization(this IClass cls, RiaSession session, string qualifiedSuperTypeName, string[] typeArguments)
    {
      // A null or empty name is rejected before it is split.
      if (String.IsNullOrEmpty(qualifiedSuperTypeName))
      {
        throw new ArgumentException("No valid name for super type provided.");
      }

      // Same last-dot split as the add path; the empty namespace passed on makes a super type that
      // cannot be located a silent no-op rather than an error.
      string packageName = string.Empty;
      string typeName = qualifiedSuperTypeName;

      int namespaceIndex = qualifiedSuperTypeName.LastIndexOf('.');
      if (namespaceIndex > 0)
      {
        packageName = qualifiedSuperTypeName.Substring(0, namespaceIndex);
        typeName = qualifiedSuperTypeName.Substring(namespaceIndex + 1);
      }

      cls.RemoveGeneralization(session, packageName, typeName, string.Empty, typeArguments);
    }

    /// <summary>
    /// Removes generalization to generalClass from class. 
    /// Currently, only generalizations referencing classes defined on class diagram are supported.
    /// </summary>
    /// <param name="cls">Class to remove generalization from.</param>
    /// <param name="qualifiedPackageName">Name (including path to package) of super-class's package</param>
    /// <param name="namespaceName">Namespace of super-class</param>
    /// <param name="typeName">Name of super-class</param>
    /// <param name="typeArguments">Type arguments (number corresponds to number of type parameters of generic class)</param>
    [Obsolete("This method should not be used. Please use overload which has 'contextProjectOrOrganization' parameter.")]
    public static void RemoveGeneralization(this IClass cls, RiaSession session, string qualifiedPackageName, string typeName, string namespaceName, string[] typeArguments)
    {
      bool? isGeneric = typeArguments != null ? typeArguments.Count() > 0 : null;
      IType type = cls.GetEnclosingPackage().GetProject().LocateClass(qualifiedPackageName + "." + typeName, isGeneric);
      // With no located type and no namespace there is nothing to identify, so the call returns
      // without change.
      if ((type == null) && String.IsNullOrEmpty(namespaceName))
      {
        return;
      }

      IGeneralisation generalisation = null;
      if (type != null)
      {
        IClass generalClass = type as IClass;
        generalisation = cls.FindGeneralization(generalClass);
        // The modelled relationship is removed first and the Base text entry afterwards.
        if (generalisation != null)
        {
          generalisation.Remove();
        }
      }

      string superTypeNamespace;
      if (type != null)
      {
        superTypeNamespace = type.GetEnclosingPackage().GetNamespaceName();
        if ((!String.IsNullOrEmpty(namespaceName) && (superTypeNamespace != namespaceName)))
        {
          throw new Exception(String.Format("Namespace of found type '{0}' is different than '{1}'.", typeName, namespaceName));
        }
      }
      else
      {
        superTypeNamespace = namespaceName;
      }
      string superClassFullName = (superTypeNamespace + "." + typeName);

      if (String.IsNullOrEmpty(superClassFullName))
      {
        throw new ArgumentException("No valid name for super type provided.");
      }

      // The text form must match the stored entry exactly, including the ", " between type
      // arguments, or nothing is removed.
      string superTypeFullName = superClassFullName.Trim() + (null == typeArguments || typeArguments.Length < 1 ? string.Empty : "<" + typeArguments.Aggregate(string.Empty, (acc, ta) => acc == String.Empty ? acc += ta : acc += ", " + ta) + ">");

      INamedCode baseNamedCode = cls.GetNamedCode("Base");
      // No Base code, or an empty one, means there are no text entries to remove.
      if (baseNamedCode == null || String.IsNullOrEmpty(baseNamedCode.String))
        return;
      System.Collections.Generic.IList<string> knownTypes = baseNamedCode.String.Split('|').Where(s => !String.IsNullOrEmpty(s)).ToList();

      // List.Remove takes out only the first matching entry; the rest are rejoined with "|", and
      // an empty list leaves an empty string.
      if (knownTypes.Contains(superTypeFullName))
      {
        knownTypes.Remove(superTypeFullName);
        baseNamedCode.String = knownTypes.Aggregate(String.Empty, (acc, st) => acc == String.Empty ? acc += st : acc += "|" + st);
      }
    }
  }
}
