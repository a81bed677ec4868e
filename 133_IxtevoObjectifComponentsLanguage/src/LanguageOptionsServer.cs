/*
 * Decides whether a new attribute, delegate, enumeration, event, method or property, given as
 * signature text, may be added to a class or package. Each CanAdd method follows the same path:
 * check an options flag, parse the signature with the language parser into a tree, wrap the tree
 * in a TreeWalker to read the declared name, then compare that name with the TechnicalName of the
 * parent's members. The first failing check decides the returned CanAddResult, so the order of the
 * checks sets which result wins when several apply. The out argument is filled only when an item
 * of the same kind and name is found. Parameter lists are then checked by the two private helpers
 * at the end.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;
using log4net;

using Const = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageServer
{
	public class LanguageOptionsServer : ILanguageOptionsServer
	{
		public ILanguageOptions LanguageOptions { get; private set; }

		public ILanguage Language { get; private set; }

		public LanguageOptionsServer(ILanguageOptions languageOptions)
		{
			if (languageOptions == null)
			{
				// No parameter name is passed, so the exception's ParamName is null.
				throw new ArgumentNullException();
			}

			LanguageOptions = languageOptions;
			// The Language is read once and cached here; if LanguageOptions.Language is replaced
			// later, this server keeps parsing with the one captured at construction.
			Language = languageOptions.Language;
		}

		public CanAddResult CanAddAttribute(object classObject, string attributeSignature, out object existingAttribute)
		{
			// The out value is cleared first so every early return hands back null unless a
			// same-kind match is found.
			existingAttribute = null;
			// A non-null object that is not an IClass throws InvalidCastException at this cast;
			// only a null argument reaches the ArgumentNullException below.
			var cls = (IClass)classObject;
			if (cls == null)
			{
				throw new ArgumentNullException("cls");
			}

			if (LanguageOptions.CanHaveAttribute == false)
			{
				return CanAddResult.ItemTypeNotAllowed;
			}

			global::Antlr.Runtime.Tree.ITree tree = null;
			// The signature is tried as a field declaration first and only if that fails as a
			// property declaration; && short-circuits, so tree holds the result of the parse that
			// succeeded.
			if (((ILanguageInternal)Language).Parse(
				Const.LanguageElementType.FIELD | Const.LanguageElementType.DECLARATION, 
				attributeSignature, 
				out tree) == false && ((ILanguageInternal)Language).Parse( 
				Const.LanguageElementType.PROPERTY | Const.LanguageElementType.DECLARATION,
				attributeSignature,
				out tree) == false)
			{
				return CanAddResult.ItemSignatureNotParsable;
			}

			var treeWalker = TreeWalker.CreateTreeWalkerByRootTreeNode(tree, Language);
			// The cast assumes the walker built from a field or property tree exposes a name;
			// otherwise it throws InvalidCastException.
			var attributeName = ((ITreeWalkerNameProperty) treeWalker).Name;
			// Only a same-named attribute fills existingAttribute and yields ItemAlreadyExists;
			// clashes with other member kinds below return ItemWithSameNameAlreadyExists and leave
			// it null.
			existingAttribute = cls.Attributes.FirstOrDefault(item => item.TechnicalName == attributeName);
			if (existingAttribute != null)
			{
				return CanAddResult.ItemAlreadyExists;
			}

			if (cls.ClassProperties.FirstOrDefault(item => item.TechnicalName == attributeName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

            if (cls.Methods.FirstOrDefault(item => item.TechnicalName == attributeName) != null)
		    {
		        return CanAddResult.ItemWithSameNameAlreadyExists;
		    }

            if (cls.ClassEvents.FirstOrDefault(item => item.TechnicalName == attributeName) != null)
            {
                return CanAddResult.ItemWithSameNameAlreadyExists;
            }

			if (cls.EmbeddedClasses.FirstOrDefault(item => item.TechnicalName == attributeName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

			if (cls.EmbeddedEnumerations.FirstOrDefault(item => item.TechnicalName == attributeName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

            if (cls.Delegates.FirstOrDefault(item => item.TechnicalName == attributeName) != null)
            {
                return CanAddResult.ItemWithSameNameAlreadyExists;
            }

			// Attributes are not passed through CheckParameters, unlike the other member kinds.
			return CanAddResult.ItemCanBeAdded;
		}



		public CanAddResult CanAddDelegate(object parentObject, string delegateSignature, out object existingDelegate)
		{
			existingDelegate = null;
			if (parentObject == null)
			{
				throw new ArgumentNullException("parentObject");
			}

			// Any parent other than a package or a class is rejected with an exception rather than
			// a CanAddResult.
			if ((parentObject is IPackage == false) && (parentObject is IClass == false))
			{
				throw new ArgumentException("Parameter 'parentObject' must of type 'IPackage' or 'IClass'", "parentObject");
			}

			if (LanguageOptions.CanHaveEvent == false)
			{
				return CanAddResult.ItemTypeNotAllowed;
			}

			global::Antlr.Runtime.Tree.ITree tree = null;
			// A single parse attempt: the signature must match the delegate declaration grammar.
			if (((ILanguageInternal)Language).Parse(Const.LanguageElementType.DELEGATE | Const.LanguageElementType.DECLARATION, delegateSignature, out tree) == false)
			{
				return CanAddResult.ItemSignatureNotParsable;
			}

			var treeWalker = TreeWalker.CreateTreeWalkerByRootTreeNode(tree, Language);
			var delegateName = ((ITreeWalkerNameProperty)treeWalker).Name;
			// The set of names checked depends on the parent: a class checks all six kinds of its
			// own members, a package checks only the delegates, classes and enumerations it holds
			// directly.
			if (parentObject is IClass)
			{
				var parent = (IClass)parentObject;
				existingDelegate = parent.Delegates.FirstOrDefault(item => item.TechnicalName == delegateName);
				if (existingDelegate != null)
				{
					// A same-named delegate reports TypeNameExists, while a name clash with any
					// other member kind reports ItemWithSameNameAlreadyExists.
					return CanAddResult.TypeNameExists;
				}

                if (parent.Attributes.FirstOrDefault(item => item.TechnicalName == delegateName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }

                if (parent.Methods.FirstOrDefault(item => item.TechnicalName == delegateName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }

				if (parent.ClassProperties.FirstOrDefault(item => item.TechnicalName == delegateName) != null)
				{
					return CanAddResult.ItemWithSameNameAlreadyExists;
				}

				if (parent.EmbeddedClasses.FirstOrDefault(item => item.TechnicalName == delegateName) != null)
				{
					return CanAddResult.ItemWithSameNameAlreadyExists;
				}
				
				if (parent.EmbeddedEnumerations.FirstOrDefault(item => item.TechnicalName == delegateName) != null)
				{
					return CanAddResult.ItemWithSameNameAlreadyExists;
				}

                if (parent.ClassEvents.FirstOrDefault(item => item.TechnicalName == delegateName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }
			}
			else if (parentObject is IPackage)
			{
				var parent = (IPackage)parentObject;
				existingDelegate = parent.Delegates.FirstOrDefault(item => item.TechnicalName == delegateName);
				if (existingDelegate != null)
				{
					return CanAddResult.TypeNameExists;
				}

                if (parent.Classes.FirstOrDefault(item => item.TechnicalName == delegateName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }

                if (parent.Enumerations.FirstOrDefault(item => item.TechnicalName == delegateName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }
			}

			// For example a delegate signature with two parameters both named a fails here with
			// ItemSignatureNotParsable even though it parsed.
			var checkResult = CheckParameters(treeWalker);
			if (checkResult != CanAddResult.ItemCanBeAdded)
			{
				return checkResult;
			}

			return CanAddResult.ItemCanBeAdded;
		}

		public CanAddResult CanAddEnumeration(object parentObject, string enumerationSignature, out object existingEnumeration)
		{
			existingEnumeration = null;
			if (parentObject == null)
			{
				throw new ArgumentNullException("parentObject");
			}

		    if ((parentObject is IPackage == false) && (parentObject is IClass == false))
		    {
		        throw new ArgumentException("Parameter 'parentObject' must of type 'IPackage' or 'IClass'", "parentObject");
		    }

			if (LanguageOptions.CanHaveEvent == false)
			{
				return CanAddResult.ItemTypeNotAllowed;
			}

			global::Antlr.Runtime.Tree.ITree tree = null;
			if (((ILanguageInternal)Language).Parse(Const.LanguageElementType.ENUMERATION | Const.LanguageElementType.DECLARATION, enumerationSignature, out tree) == false)
			{
				return CanAddResult.ItemSignatureNotParsable;
			}

			var treeWalker = TreeWalker.CreateTreeWalkerByRootTreeNode(tree, Language);
			var enumerationName = ((ITreeWalkerNameProperty)treeWalker).Name;
			// Same class-versus-package split as in CanAddDelegate, with the enumeration
			// collections taking the place of the delegate ones.
			if (parentObject is IClass)
			{
				var parent = (IClass)parentObject;
				existingEnumeration = parent.EmbeddedEnumerations.FirstOrDefault(item => item.TechnicalName == enumerationName);
				if (existingEnumeration != null)
				{
					return CanAddResult.TypeNameExists;
				}

                if (parent.Attributes.FirstOrDefault(item => item.TechnicalName == enumerationName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }

                if (parent.Methods.FirstOrDefault(item => item.TechnicalName == enumerationName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }

				if (parent.ClassProperties.FirstOrDefault(item => item.TechnicalName == enumerationName) != null)
				{
					return CanAddResult.ItemWithSameNameAlreadyExists;
				}

				if (parent.EmbeddedClasses.FirstOrDefault(item => item.TechnicalName == enumerationName) != null)
				{
					return CanAddResult.ItemWithSameNameAlreadyExists;
				}

                if (parent.ClassEvents.FirstOrDefault(item => item.TechnicalName == enumerationName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }

                if (parent.Delegates.FirstOrDefault(item => item.TechnicalName == enumerationName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }
			}
			else if (parentObject is IPackage)
			{
				var parent = (IPackage)parentObject;
				existingEnumeration = parent.Enumerations.FirstOrDefault(item => item.TechnicalName == enumerationName);
				if (existingEnumeration != null)
				{
					// A same-named enumeration in the package is returned through
					// existingEnumeration along with TypeNameExists.
					return CanAddResult.TypeNameExists;
				}

                if (parent.Classes.FirstOrDefault(item => item.TechnicalName == enumerationName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }

                if (parent.Delegates.FirstOrDefault(item => item.TechnicalName == enumerationName) != null)
                {
                    return CanAddResult.ItemWithSameNameAlreadyExists;
                }
			}

			// CheckParameters passes straight through unless the walker for this tree exposes a
			// parameter list.
			var checkResult = CheckParameters(treeWalker);
			if (checkResult != CanAddResult.ItemCanBeAdded)
			{
				return checkResult;
			}

			return CanAddResult.ItemCanBeAdded;
		}

		public CanAddResult CanAddEvent(object classObject, string eventSignature, out object existingEvent)
		{
			existingEvent = null;
			var cls = (IClass)classObject;
			if (cls == null)
			{
				throw new ArgumentNullException("cls");
			}

			if (LanguageOptions.CanHaveEvent == false)
			{
				return CanAddResult.ItemTypeNotAllowed;
			}

			global::Antlr.Runtime.Tree.ITree tree = null;
			if (((ILanguageInternal)Language).Parse(Const.LanguageElementType.EVENT | Const.LanguageElementType.DECLARATION, eventSignature, out tree) == false)
			{
				return CanAddResult.ItemSignatureNotParsable;
			}

			var treeWalker = TreeWalker.CreateTreeWalkerByRootTreeNode(tree, Language);
			var eventName = ((ITreeWalkerNameProperty)treeWalker).Name;
			// A same-named event is returned through existingEvent and reported as
			// EventNameExists.
			existingEvent = cls.ClassEvents.FirstOrDefault(item => item.TechnicalName == eventName);
			if (existingEvent != null)
			{
				return CanAddResult.EventNameExists;
			}

			if (cls.Attributes.FirstOrDefault(item => item.TechnicalName == eventName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

            if (cls.Methods.FirstOrDefault(item => item.TechnicalName == eventName) != null)
            {
                return CanAddResult.ItemWithSameNameAlreadyExists;
            }

            if (cls.ClassProperties.FirstOrDefault(item => item.TechnicalName == eventName) != null)
            {
                return CanAddResult.ItemWithSameNameAlreadyExists;
            }

			if (cls.EmbeddedClasses.FirstOrDefault(item => item.TechnicalName == eventName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

			if (cls.EmbeddedEnumerations.FirstOrDefault(item => item.TechnicalName == eventName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

            if (cls.Delegates.FirstOrDefault(item => item.TechnicalName == eventName) != null)
            {
                return CanAddResult.ItemWithSameNameAlreadyExists;
            }

			// Event signatures that carry parameters must have distinct parameter names.
			var checkResult = CheckParameters(treeWalker);
			if (checkResult != CanAddResult.ItemCanBeAdded)
			{
				return checkResult;
			}

			return CanAddResult.ItemCanBeAdded;
		}

		public CanAddResult CanAddClassMethod(object classObject, string methodSignature, out object existingMethod)
		{
			existingMethod = null;
			var cls = (IClass)classObject;
			if (cls == null)
			{
				throw new ArgumentNullException("cls");
			}

			if (LanguageOptions.CanHaveMethod == false)
			{
				return CanAddResult.ItemTypeNotAllowed;
			}

			global::Antlr.Runtime.Tree.ITree tree = null;
			// Four grammars are tried in order: constructor, destructor, class constructor, then
			// ordinary method; the first that parses wins, so a signature accepted by the
			// constructor grammar is never parsed as a method.
			if (
				((ILanguageInternal)Language).Parse(
					Const.LanguageElementType.CONSTRUCTOR | Const.LanguageElementType.DECLARATION,
					methodSignature,
					out tree) == false &&
				((ILanguageInternal)Language).Parse(
					Const.LanguageElementType.DESTRUCTOR | Const.LanguageElementType.DECLARATION,
					methodSignature,
					out tree) == false &&
				((ILanguageInternal)Language).Parse(
					Const.LanguageElementType.CLASS_CONSTRUCTOR | Const.LanguageElementType.DECLARATION, 
					methodSignature, 
					out tree) == false && 
				((ILanguageInternal)Language).Parse(Const.LanguageElementType.METHOD | Const.LanguageElementType.DECLARATION, methodSignature, out tree) == false)
			{
				return CanAddResult.ItemSignatureNotParsable;
			}

			var treeWalker = TreeWalker.CreateTreeWalkerByRootTreeNode(tree, Language);
			var methodName = ((ITreeWalkerNameProperty)treeWalker).Name;
			// Methods are absent from these name checks; a same-named method is handled by
			// CheckMethodParameters, which compares parameter types, so overloads with different
			// parameters can still be added.
			if (cls.Attributes.FirstOrDefault(item => item.TechnicalName == methodName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

			if (cls.ClassProperties.FirstOrDefault(item => item.TechnicalName == methodName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

			if (cls.ClassEvents.FirstOrDefault(item => item.TechnicalName == methodName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

			if (cls.EmbeddedClasses.FirstOrDefault(item => item.TechnicalName == methodName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

			if (cls.EmbeddedEnumerations.FirstOrDefault(item => item.TechnicalName == methodName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

            if (cls.Delegates.FirstOrDefault(item => item.TechnicalName == methodName) != null)
            {
                return CanAddResult.ItemWithSameNameAlreadyExists;
            }

			// This call is the only place existingMethod can be set, and only when an existing
			// method has the same parameter types.
			var checkResult = CheckMethodParameters(cls, treeWalker, out existingMethod);
			if (checkResult != CanAddResult.ItemCanBeAdded)
			{
				return checkResult;
			}

			return CanAddResult.ItemCanBeAdded;
		}

		public CanAddResult CanAddClassProperty(object classObject, string propertySignature, out object existingProperty)
		{
			existingProperty = null;
			var cls = (IClass)classObject;
			if (cls == null)
			{
				throw new ArgumentNullException("cls");
			}

			if (LanguageOptions.CanHaveProperty == false)
			{
				return CanAddResult.ItemTypeNotAllowed;
			}

			global::Antlr.Runtime.Tree.ITree tree = null;
			// A property signature is tried first as a plain property and then as an inheritance
			// property declaration; either parse is accepted.
			if (((ILanguageInternal)Language).Parse(Const.LanguageElementType.PROPERTY | Const.LanguageElementType.DECLARATION, propertySignature, out tree) == false 
                && ((ILanguageInternal)Language).Parse(Const.LanguageElementType.CLASS_INHERITANCE_PROPERTY | Const.LanguageElementType.DECLARATION, propertySignature, out tree) == false)
			{
				return CanAddResult.ItemSignatureNotParsable;
			}

			var treeWalker = TreeWalker.CreateTreeWalkerByRootTreeNode(tree, Language);
			var propertyName = ((ITreeWalkerNameProperty)treeWalker).Name;

			// A same-named property is returned through existingProperty and reported as
			// PropertyNameExists.
			existingProperty = cls.ClassProperties.FirstOrDefault(item => item.TechnicalName == propertyName);
			if (existingProperty != null)
			{
				return CanAddResult.PropertyNameExists;
			}

			if (cls.Attributes.FirstOrDefault(item => item.TechnicalName == propertyName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

			if (cls.Methods.FirstOrDefault(item => item.TechnicalName == propertyName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

			if (cls.ClassEvents.FirstOrDefault(item => item.TechnicalName == propertyName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

			if (cls.EmbeddedClasses.FirstOrDefault(item => item.TechnicalName == propertyName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

			if (cls.EmbeddedEnumerations.FirstOrDefault(item => item.TechnicalName == propertyName) != null)
			{
				return CanAddResult.ItemWithSameNameAlreadyExists;
			}

            if (cls.Delegates.FirstOrDefault(item => item.TechnicalName == propertyName) != null)
            {
                return CanAddResult.ItemWithSameNameAlreadyExists;
            }

			var checkResult = CheckParameters(treeWalker);
			if (checkResult != CanAddResult.ItemCanBeAdded)
			{
				return checkResult;
			}

			return CanAddResult.ItemCanBeAdded;
		}

		/// <summary>
		/// Rejects a parameter list that repeats a parameter name, reporting it as
		/// ItemSignatureNotParsable; walkers without a parameter list always pass. Example: (int a,
		/// string b) passes, while (int a, string a) fails when the second a is seen.
		/// </summary>
		private CanAddResult CheckParameters(TreeWalker walker)
		{
			if ((walker is ITreeWalkerParametersProperty) == false)
			{
				return CanAddResult.ItemCanBeAdded;
			}

			var parameterList = ((ITreeWalkerParametersProperty) walker).Parameters;
			// Names seen so far are kept in a list and searched linearly, so the check costs
			// quadratic time in the number of parameters.
			var names = new System.Collections.Generic.List<string>();
			foreach (var parameter in parameterList)
			{
				if (names.Contains(parameter.Name))
				{
					return CanAddResult.ItemSignatureNotParsable;
				}
				names.Add(parameter.Name);
			}

			return CanAddResult.ItemCanBeAdded;
		}

		/// <summary>
		/// Validates the parameter names of a method signature, then looks for an existing method
		/// in the class with the same name and the same parameter types position by position. On
		/// such a match it returns MethodNameExists and hands that method back through
		/// existingMethod; otherwise the method may be added as an overload.
		/// </summary>
		private CanAddResult CheckMethodParameters(IClass cls, TreeWalker walker, out object existingMethod)
		{
			existingMethod = null;
			// Without a parameter list, existing same-named methods are not inspected at all and
			// the method is accepted.
			if ((walker is ITreeWalkerParametersProperty) == false)
			{
				return CanAddResult.ItemCanBeAdded;
			}

			// Duplicate parameter names are reported before any comparison with existing methods.
			var result = CheckParameters(walker);
			if (result != CanAddResult.ItemCanBeAdded)
			{
				return result;
			}

			// The candidates are the class's methods whose TechnicalName equals the new
			// signature's name; Where is lazy, so cls.Methods is enumerated by the loop.
			var methods = cls.Methods.Where(m => m.TechnicalName == walker.Name);
			foreach (var method in methods)
			{
				System.DateTime dummyLastChange;
				// Each stored method is turned back into a declaration tree in the walker's
				// language so its parameters can be compared in the same form; the last-change
				// time returned by the build is discarded.
				var methodWalker = TreeWalker.CreateTreeWalkerByRootTreeNode(
					LCServer.ConstructTree(
						LCServer.GetBasicLanguageElementType(method) | Const.LanguageElementType.DECLARATION, 
						method, 
						walker.Language, 
						Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions.TreeWalkerConstructOptions.None,
						false,
						null,
						out dummyLastChange),
					Language);

				// Methods with a different parameter count never match, so Foo(int) and Foo(int,
				// int) can coexist.
				if (methodWalker.Parameters.Count == walker.Parameters.Count)
				{
					// The flag stays true only when every position has the same type name;
					// parameter names are ignored. Example: new Foo(int a, string b) against
					// stored Foo(int x, string y) keeps it true and yields MethodNameExists, while
					// stored Foo(string x, int y) sets it false at position 0 and the next
					// candidate is tried.
					var differenceFound = true;
					for (var i=0; i<walker.Parameters.Count; i++)
					{
						if (walker.Parameters[i].Type.Name != methodWalker.Parameters[i].Type.Name)
						{
							differenceFound = false;
						}
					}

					if (differenceFound)
					{
						existingMethod = method;
						return CanAddResult.MethodNameExists;
					}
				}
			}

			// No same-named method shared both the parameter count and every parameter type name.
			return CanAddResult.ItemCanBeAdded;
		}
	}
}
