/*
 * Extension methods that decide whether two parsed tree walkers of the same kind describe the same
 * code element, answering with a TreeWalkerCompareValue: EqualByMdd, Equal or Different. Most
 * element kinds come in pairs: the outer walker returns EqualByMdd when both Ids are non-null and
 * equal, and otherwise hands its declaration walker to the matching Decl overload. Decl overloads
 * compare by name, and callable kinds also compare type parameters, the static specifier or the
 * parameter list. The private helpers below check parameter lists by modifiers and types, allowing
 * one type name to be more qualified than the other. The syntaxTreeToDatabaseObject map is passed
 * down unchanged and is only read, by FindDatabaseObject, to check that both parameter lists map
 * to the same database object.
 */
using System;
using System.Collections.Generic;
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.ParserExtensions
{
  public static class TreeWalkerCompareToExtensions
  {
    /// <summary>
    /// An Id match wins first and gives EqualByMdd. If either Id is null, or the two differ under
    /// ==, the result comes from the ClassDecl comparison, so two classes with different Ids but
    /// the same name still come out Equal.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this ClassTreeWalker walker, ClassTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.ClassDecl.CompareTo(otherWalker.ClassDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Only the name decides, using string ==, so two null names also count as Equal.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this ClassDeclTreeWalker walker, ClassDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// A code block matches by name when both walkers have one, and by its trimmed code text when
    /// at least one name is null or empty.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this CodeblockTreeWalker walker, CodeblockTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      // Both names are present. If they differ, neither inner branch runs and the result is
      // Different, even when the code text is the same.
      if (!string.IsNullOrEmpty(walker.Name) && !string.IsNullOrEmpty(otherWalker.Name))
      {
        if (walker.Name == otherWalker.Name) return TreeWalkerCompareValue.EqualByMdd;
      }
      else if (string.IsNullOrEmpty(walker.Name) || string.IsNullOrEmpty(otherWalker.Name))
      {
        // Trim only removes leading and trailing whitespace, so "a; " and " a;" match, but "a ;"
        // and "a;" do not. Code must be non-null on both walkers here.
        if (walker.Code.Trim().Equals(otherWalker.Code.Trim())) return TreeWalkerCompareValue.Equal;
      }

      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// string.Equals(string, string) handles nulls, so two unnamed compilation units are Equal and
    /// a named one never equals an unnamed one.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this CompilationUnitTreeWalker walker, CompilationUnitTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (string.Equals(walker.Name, otherWalker.Name))
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Same Id-first pattern as the class comparison, falling back to the ConstantDecl name.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this ConstantTreeWalker walker, ConstantTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.ConstantDecl.CompareTo(otherWalker.ConstantDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Constants match on name alone.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this ConstantDeclTreeWalker walker, ConstantDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the ConstructorDecl comparison, which also looks at the static specifier and
    /// the parameters.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this ConstructorTreeWalker walker, ConstructorTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.ConstructorDecl.CompareTo(otherWalker.ConstructorDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Overloaded constructors share a name, so the parameter list separates them. The STATIC
    /// specifier keeps a static constructor from matching an instance constructor with the same
    /// parameters.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this ConstructorDeclTreeWalker walker, ConstructorDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      // && short-circuits: CompareSpecifier runs only when the names match, and the parameter walk
      // runs only when the static flags agree. Both specifier lookups use this walker's Language
      // and LanguageElementType.
      if (walker.Name == otherWalker.Name &&
          CompareSpecifier(walker.Modifiers, otherWalker.Modifiers, Specifier.STATIC, walker.Language, walker.LanguageElementType) &&
          CompareSignatureParameters(walker.Parameters, otherWalker.Parameters, syntaxTreeToDatabaseObject))
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the DelegateDecl comparison by name and parameter list.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this DelegateTreeWalker walker, DelegateTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.DelegateDecl.CompareTo(otherWalker.DelegateDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Only the name and the parameter list decide. No other part of the declaration walker is read
    /// here.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this DelegateDeclTreeWalker walker, DelegateDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name && CompareSignatureParameters(walker.Parameters, otherWalker.Parameters, syntaxTreeToDatabaseObject))
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the DestructorDecl comparison.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this DestructorTreeWalker walker, DestructorTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.DestructorDecl.CompareTo(otherWalker.DestructorDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Name plus parameter list, using the same CompareSignatureParameters walk as constructors and
    /// methods.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this DestructorDeclTreeWalker walker, DestructorDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name && CompareSignatureParameters(walker.Parameters, otherWalker.Parameters, syntaxTreeToDatabaseObject))
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the EnumerationDecl comparison.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this EnumerationTreeWalker walker, EnumerationTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.EnumerationDecl.CompareTo(otherWalker.EnumerationDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Enumerations match on name alone. Their values are compared separately through
    /// EnumerationValueTreeWalker.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this EnumerationDeclTreeWalker walker, EnumerationDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the EnumerationValueDecl name.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this EnumerationValueTreeWalker walker, EnumerationValueTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.EnumerationValueDecl.CompareTo(otherWalker.EnumerationValueDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Enumeration values match on name alone.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this EnumerationValueDeclTreeWalker walker, EnumerationValueDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the EventDecl name.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this EventTreeWalker walker, EventTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.EventDecl.CompareTo(otherWalker.EventDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Events match on name alone.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this EventDeclTreeWalker walker, EventDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the FieldDecl name.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this FieldTreeWalker walker, FieldTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.FieldDecl.CompareTo(otherWalker.FieldDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Fields match on name alone.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this FieldDeclTreeWalker walker, FieldDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }


    /// <summary>
    /// Id first, then the IndexerDecl comparison.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this IndexerTreeWalker walker, IndexerTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.IndexerDecl.CompareTo(otherWalker.IndexerDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Indexers are told apart by name plus parameter list, so this[int] and this[string] are
    /// Different.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this IndexerDeclTreeWalker walker, IndexerDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name &&
          CompareSignatureParameters(walker.Parameters, otherWalker.Parameters, syntaxTreeToDatabaseObject))
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the InterfaceDecl name.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this InterfaceTreeWalker walker, InterfaceTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.InterfaceDecl.CompareTo(otherWalker.InterfaceDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Interfaces match on name alone.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this InterfaceDeclTreeWalker walker, InterfaceDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the InterfaceEventDecl name.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this InterfaceEventTreeWalker walker, InterfaceEventTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.InterfaceEventDecl.CompareTo(otherWalker.InterfaceEventDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Interface events match on name alone.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this InterfaceEventDeclTreeWalker walker, InterfaceEventDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the InterfaceIndexerDecl comparison.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this InterfaceIndexerTreeWalker walker, InterfaceIndexerTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.InterfaceIndexerDecl.CompareTo(otherWalker.InterfaceIndexerDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Unlike the class indexer comparison, only the name is checked here and parameters are not.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this InterfaceIndexerDeclTreeWalker walker, InterfaceIndexerDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the InterfaceMethodDecl comparison.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this InterfaceMethodTreeWalker walker, InterfaceMethodTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.InterfaceMethodDecl.CompareTo(otherWalker.InterfaceMethodDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Same three checks as MethodDeclTreeWalker: name, then type parameters by position, then the
    /// parameter signature.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this InterfaceMethodDeclTreeWalker walker, InterfaceMethodDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name &&
          CompareTypeParameters(walker.TypeParameters, otherWalker.TypeParameters, syntaxTreeToDatabaseObject) &&
          CompareSignatureParameters(walker.Parameters, otherWalker.Parameters, syntaxTreeToDatabaseObject))
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the InterfacePropertyDecl name.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this InterfacePropertyTreeWalker walker, InterfacePropertyTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.InterfacePropertyDecl.CompareTo(otherWalker.InterfacePropertyDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Interface properties match on name alone.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this InterfacePropertyDeclTreeWalker walker, InterfacePropertyDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Walkers of different runtime types are Different at once. Otherwise the method name
    /// "CompareTo", the runtime type and the three arguments go to LC.InvokeExtensionMethod, and
    /// its result is cast to TreeWalkerCompareValue. The typed overload is chosen at run time, not
    /// from the static MemberTreeWalker type.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this MemberTreeWalker walker, MemberTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      return walker.GetType() != otherWalker.GetType() ? TreeWalkerCompareValue.Different : (TreeWalkerCompareValue)LC.InvokeExtensionMethod("CompareTo", walker.GetType(), new object[] { walker, otherWalker, syntaxTreeToDatabaseObject });
    }

    /// <summary>
    /// Id first, then the MethodDecl comparison.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this MethodTreeWalker walker, MethodTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.MethodDecl.CompareTo(otherWalker.MethodDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Example: Foo&lt;T&gt;(int x) and Foo&lt;U&gt;(int y) are Different because type parameter
    /// names are compared by position. Foo&lt;T&gt;(int x) and Foo&lt;T&gt;(int y) are Equal
    /// because parameter names are not part of the signature check.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this MethodDeclTreeWalker walker, MethodDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name &&
          CompareTypeParameters(walker.TypeParameters, otherWalker.TypeParameters, syntaxTreeToDatabaseObject) &&
          CompareSignatureParameters(walker.Parameters, otherWalker.Parameters, syntaxTreeToDatabaseObject))
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Null-safe name comparison, as for compilation units.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this NamespaceTreeWalker walker, NamespaceTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (string.Equals(walker.Name, otherWalker.Name))
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the OperatorDecl comparison.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this OperatorTreeWalker walker, OperatorTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.OperatorDecl.CompareTo(otherWalker.OperatorDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Name plus parameter list, so operators with the same symbol but different operand types are
    /// Different.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this OperatorDeclTreeWalker walker, OperatorDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name
          && CompareSignatureParameters(walker.Parameters, otherWalker.Parameters, syntaxTreeToDatabaseObject))
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Direct comparison of two parameters uses the name only. CompareSignatureParameters does not
    /// call this. It checks modifiers and types instead.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this ParameterTreeWalker walker, ParameterTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the PropertyDecl name.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this PropertyTreeWalker walker, PropertyTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.PropertyDecl.CompareTo(otherWalker.PropertyDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Properties match on name alone.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this PropertyDeclTreeWalker walker, PropertyDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Id first, then the StructDecl name.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this StructTreeWalker walker, StructTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Id != null && otherWalker.Id != null && walker.Id == otherWalker.Id) return TreeWalkerCompareValue.EqualByMdd;
      return walker.StructDecl.CompareTo(otherWalker.StructDecl, syntaxTreeToDatabaseObject);
    }

    /// <summary>
    /// Structs match on name alone.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this StructDeclTreeWalker walker, StructDeclTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Type parameters match on name alone, the same rule CompareTypeParameters applies element by
    /// element.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this TypeParameterTreeWalker walker, TypeParameterTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Matches on name alone.
    /// </summary>
    public static TreeWalkerCompareValue CompareTo(this UtfTreeWalker walker, UtfTreeWalker otherWalker, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (walker.Name == otherWalker.Name)
      {
        return TreeWalkerCompareValue.Equal;
      }
      return TreeWalkerCompareValue.Different;
    }

    /// <summary>
    /// Compares two parameter lists position by position by their modifiers and types.
    /// </summary>
    /// <param name="parameters">The walkers of the parameter list 1</param>
    /// <param name="otherParameters">The walkers of the parameter list 2</param>
    /// <param name="syntaxTreeToDatabaseObject">Maps syntax tree nodes to their database objects</param>
    /// <returns><see langword="true"/> if parameter lists 1 and 2 are equal.<para>Otherwise <see langword="false"/>.</para></returns>
    private static bool CompareSignatureParameters(IList<ParameterTreeWalker> parameters, IList<ParameterTreeWalker> otherParameters, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      // Lists of different length are never equal. Two empty lists skip the loop and are equal.
      if (parameters.Count != otherParameters.Count) return false;

      // Stays null until a parameter pair is found whose tree or an ancestor is mapped. While it
      // is null, every iteration repeats the lookup.
      object database = null;
      for (int i = 0; i < parameters.Count; i++)
      {
        ParameterTreeWalker p1 = parameters[i];
        ParameterTreeWalker p2 = otherParameters[i];
        // The lookup runs only until a database object is found. Later pairs are not checked
        // against it.
        if (database == null)
        {
          // It is assumed that the objects in the tree are both in the same database (local or upstream)
          object databaseP1 = FindDatabaseObject(p1.Tree, syntaxTreeToDatabaseObject);
          object databaseP2 = FindDatabaseObject(p2.Tree, syntaxTreeToDatabaseObject);
          // Both lookups are typed object, so != compares references here. Two mapped but distinct
          // objects fail the whole signature.
          if (databaseP1 != null && databaseP2 != null && databaseP1 != databaseP2) return false; // Parameters belong to different database objects
          // When only one side is mapped, that side's object is used. When neither is, database
          // stays null.
          database = databaseP1 ?? databaseP2;                                                    // Database object for signature parameters.
        }
        // Modifiers are compared as a set with matching counts, so order does not matter, but ref
        // and out do not match each other.
        if (!CompareModifiers(p1.Modifiers, p2.Modifiers)) return false;
        // The language of the left-hand parameter is used for both types.
        if (!CompareType(p1.Language, database, p1.Type, p2.Type, syntaxTreeToDatabaseObject)) return false;
      }

      return true;
    }

    /// <summary>
    /// Two null lists are equal. A null list never equals a non-null list, even an empty one.
    /// </summary>
    private static bool CompareModifiers(IList<string> modifiers, IList<string> otherModifiers)
    {
      if (modifiers == null)
      {
        if (otherModifiers == null) return true;
        return false;
      }
      else
      {
        if (otherModifiers == null) return false;

        if (modifiers.Count != otherModifiers.Count) return false;
        // The two containment loops plus the count check make the comparison order-free. Example:
        // [ref, a] vs [a, ref] passes, and [a, a, b] vs [a, b, b] also passes, because counts
        // match and each element occurs in the other list.
        foreach (string modifier in modifiers) if (!otherModifiers.Contains(modifier)) return false;
        foreach (string otherModifier in otherModifiers) if (!modifiers.Contains(otherModifier)) return false;
      }

      return true;
    }

    /// <summary>
    /// Type parameters are compared pairwise by position and name only. Constraints are not
    /// examined, and &lt;T, U&gt; vs &lt;U, T&gt; is Different.
    /// </summary>
    private static bool CompareTypeParameters(IList<TypeParameterTreeWalker> typeParameters, IList<TypeParameterTreeWalker> otherTypeParameters, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      if (typeParameters.Count != otherTypeParameters.Count) return false;

      for (int i = 0; i < typeParameters.Count; i++)
      {
        TypeParameterTreeWalker p1 = typeParameters[i];
        TypeParameterTreeWalker p2 = otherTypeParameters[i];
        if (p1.Name != p2.Name) return false;
      }

      return true;
    }

    /// <summary>
    /// When checkTypeArgumentsOnly is true, the rank specifiers and the base name are skipped and
    /// only the type arguments and nested type are compared. Recursion on TypeArguments resets the
    /// flag to false.
    /// </summary>
    private static bool CompareType(ILanguage language, object databaseObject, TypeTreeWalker type, TypeTreeWalker otherType, IDictionary<ITree, object> syntaxTreeToDatabaseObject, bool checkTypeArgumentsOnly = false)
    {
      // Both types must be present. A null on either side throws instead of returning false.
      if (type == null) throw new ArgumentNullException("type");
      if (otherType == null) throw new ArgumentNullException("otherType");

      if (!checkTypeArgumentsOnly)
      {
        // Spaces are removed before comparing, so "[ , ]" and "[,]" are equal ranks. A null rank
        // equals only another null.
        string cs1 = type.RankSpecifiers;
        string cs2 = otherType.RankSpecifiers;
        if (cs1 != null) cs1 = cs1.Replace(" ", "");
        if (cs2 != null) cs2 = cs2.Replace(" ", "");
        if (cs1 != cs2) return false;

        // One type name may be more qualified than the other, e.g. 'Upstream.UI.InventoryDensity' and 'UI.InventoryDensity':
        if (language == null) throw new ArgumentNullException("language");

        string str = type.AsStringWithoutTypeArguments;
        string otherStr = otherType.AsStringWithoutTypeArguments;

        // Elementary keywords are mapped to the language's type strings first, so a keyword and
        // its spelled-out type name can compare equal.
        if (language.GetElementaryTypes().Contains(str)) str = language.TypeKeywordToTypeString(str);
        if (language.GetElementaryTypes().Contains(otherStr)) otherStr = language.TypeKeywordToTypeString(otherStr);

        // With equal lengths, getSmaller is str and getGreater is otherStr. Differing strings of
        // equal length then fail the EndsWith test below.
        string getSmaller = str.Length <= otherStr.Length ? str : otherStr;
        string getGreater = str.Length > otherStr.Length ? str : otherStr;

        // Example: "Upstream.UI.InventoryDensity" ends with "UI.InventoryDensity", and the
        // leftover "Upstream." ends with "." so they match. "XUI.InventoryDensity" leaves "X" and
        // fails.
        if (getSmaller != getGreater)
        {
          if (!getGreater.EndsWith(getSmaller)) return false;
          // The leftover prefix must end at a separator, either "." or "::", so a shorter name can
          // only match on a whole qualified segment.
          if (!(getGreater.Substring(0, getGreater.Length - getSmaller.Length).EndsWith(".")
            || getGreater.Substring(0, getGreater.Length - getSmaller.Length).EndsWith("::"))) return false;
        }
      }

      //compare the type parameters list
      var typeArguments = type.TypeArguments;
      var otherTypeArguments = otherType.TypeArguments;
      // Generic arity must agree, and each argument pair is compared recursively with the full
      // name check.
      if (typeArguments.Count != otherTypeArguments.Count) return false;
      for (int i = 0; i < typeArguments.Count; i++)
      {
        if (!CompareType(language, databaseObject, typeArguments[i], otherTypeArguments[i], syntaxTreeToDatabaseObject)) return false;
      }

      // The nested Type is read only when HasType is true. If only one side has a nested type, it
      // is not compared and the result stays true.
      TypeTreeWalker listOfTypeOfSubTypesOf = type.HasType ? type.Type : null;
      TypeTreeWalker otherListOfTypeOfSubTypesOf = otherType.HasType ? otherType.Type : null;
      if (listOfTypeOfSubTypesOf != null && otherListOfTypeOfSubTypesOf != null)
      {
        // The nested types are compared with checkTypeArgumentsOnly set, so only their type
        // arguments, and any deeper nested type, are checked, not their own names or ranks.
        if (!CompareType(language, databaseObject, listOfTypeOfSubTypesOf, otherListOfTypeOfSubTypesOf, syntaxTreeToDatabaseObject, true)) return false;
      }

      return true;
    }

    /// <summary>
    /// Returns <see langword="true"/> if both modifier lists agree on the given specifier, otherwise <see langword="false"/>.
    /// </summary>
    private static bool CompareSpecifier(IList<string> modifiers, IList<string> otherModifiers, Specifier specifier, ILanguage language, LanguageElementType languageElementType)
    {
      // Each side sums the bitmasks of the modifiers the language's specifier map knows for this
      // element kind. Modifiers missing from the map add nothing.
      ModifierCombination modifierMap = language.GetSpecifiers(languageElementType);
      long tempSpecifiers = 0;
      var modifier2Persistence = new ModifierToPersistenceAdapterForBitmask(modifierMap, tempSpecifiers, bitmask => { tempSpecifiers = bitmask; });

      // Assign a weighting value to each modifier
      long bitValue = 0;
      // Bitmasks are added, not ORed, so a modifier listed twice adds its mask twice. modifiers
      // must be non-null because it is iterated directly.
      foreach (string modifier in modifiers)
        if (modifierMap.ContainsModifier(modifier)) bitValue += modifierMap.BitmaskOfModifier(modifier);

      ModifierCombination otherModifierMap = language.GetSpecifiers(languageElementType);
      long tempOtherSpecifiers = 0;
      var modifier2Persistence2 = new ModifierToPersistenceAdapterForBitmask(otherModifierMap, tempOtherSpecifiers, bitmask => { tempOtherSpecifiers = bitmask; });

      // Assign a weighting value to each otherModifier
      long otherBitValue = 0;
      foreach (string otherModifier in otherModifiers)
        if (otherModifierMap.ContainsModifier(otherModifier)) otherBitValue += otherModifierMap.BitmaskOfModifier(otherModifier);

      // Only the bits of the requested specifier are compared. Example: with STATIC, "static
      // public" vs "public" differ in that bit and give false, while "public" vs "private" agree
      // on it and give true.
      return (bitValue & (long)specifier) == (otherBitValue & (long)specifier);
    }

    /// <summary>
    /// Walks from the node up through its parents and returns the mapped value of the first node
    /// found in the dictionary, the node itself included. It returns null when no ancestor is
    /// mapped.
    /// </summary>
    private static object FindDatabaseObject(ITree tree, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
    {
      for (ITree n = tree; n != null; n = n.Parent)
      {
        if (syntaxTreeToDatabaseObject.ContainsKey(n))
          return syntaxTreeToDatabaseObject[n];
      }
      return null;
    }

    /// <summary>
    /// Walks up the parent chain to the nearest node whose Text is "TN_COMPILATION_UNIT" and
    /// appends that unit's usings into the caller's list, skipping ones already present.
    /// </summary>
    private static void GetUsingsFromTree(ITree tree, ILanguage language, IList<string> usings)
    {
      for (ITree n = tree; n != null; n = n.Parent)
      {
        // If the compilation unit has been found, collect its usings
        if (n.Text == "TN_COMPILATION_UNIT")
        {
          // A tree walker is built from the found node. If it is not a CompilationUnitTreeWalker,
          // nothing is added.
          var compilationUnitTreeWalker = (TreeWalker.CreateTreeWalkerByRootTreeNode(n, language)) as CompilationUnitTreeWalker;
          if (compilationUnitTreeWalker != null)
          {
            foreach (var usingx in compilationUnitTreeWalker.Usings)
            {
              // Contains keeps the list free of repeats, including entries that were already in
              // the list before this call.
              if (!usings.Contains(usingx)) usings.Add(usingx);
            }
          }
          // The search stops at the nearest compilation unit, whether or not usings were added. If
          // none is found, the list is left unchanged.
          return;
        }
      }
    }
  }
}
