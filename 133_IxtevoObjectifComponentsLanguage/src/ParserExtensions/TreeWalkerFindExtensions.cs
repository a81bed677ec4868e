/*
 * Maps a parsed syntax subtree back to the stored model element it describes, with one overload
 * per walker kind and container kind. Each overload first looks up the walker's Tree in the
 * caller's tree-to-object map and returns that entry directly if it is there. Otherwise it scans
 * the container's persistent children of the matching kind. For each child it builds a fresh
 * walker of the same type via Construct, using a new private map, and asks the search walker to
 * CompareTo that rebuilt walker. The first child whose comparison is anything other than Different
 * is returned, and null means nothing matched. The caller's map is only read through TryGetValue
 * and is never written.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions
{
	using global::System.Collections.Generic;
	using System.Linq;
	using Antlr.Runtime.Tree;
	using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
	using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;
	using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.ParserExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	
	/// <summary>
	/// Find extension methods on the tree walker classes with a specified entity argument.
	/// </summary>
	public static class TreeWalkerFindExtensions
	{
		/// <summary>
		/// Finds the class embedded in entity that the walker's tree describes. Candidates are the
		/// EmbeddedClasses that are persistent and pass IsClass, tried in the order the collection
		/// yields them. If two embedded classes both compare as not Different, the earlier one is
		/// returned. entity must be non-null, because its collection is read without a check.
		/// </summary>
		public static IClass Find(this ClassTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			// A null map skips the lookup and forces the structural search. When the tree is
			// present, its value is returned as is. A null entry therefore ends the search with
			// null, and a value of another type makes the cast throw InvalidCastException.
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClass)existingEntity;
			// Where is lazy, so the filter runs per element as the loop advances, and the
			// remaining children are never examined once a match returns. IsEntityPersistent is
			// tested first, so IsClass is called only on persistent children.
			foreach (IClass childEntity in entity.EmbeddedClasses.Where(e => e.IsEntityPersistent && e.IsClass()))
			{
				// The rebuilt walker gets null as its first argument and the search walker's
				// Language, so both trees are built for the same language before they are
				// compared.
				ClassTreeWalker childWalker = new ClassTreeWalker(null, walker.Language);
				// A new map for each candidate keeps entries recorded while building one child
				// from leaking into the comparison of the next.
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				// Construct always gets options None here. The same map object is then handed to
				// CompareTo, so the comparison sees what was recorded for this child only.
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				// Any comparison value other than Different is accepted as a match. Tightening
				// this to a single result value would change which child, if any, is returned.
				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			// Reached when entity has no persistent class children, or none compares as not
			// Different. Callers must handle null.
			return null;
		}
		
		/// <summary>
		/// Same search over a source file's top-level items. Persistence is tested on each file
		/// item, not on the element it refers to. That element is obtained through
		/// LCServer.UnproxyElement, with the source file as the first argument, before its type is
		/// checked.
		/// </summary>
		public static IClass Find(this ClassTreeWalker walker, SourceFile entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClass)existingEntity;
			foreach (var fileItem in entity.SourceFileItems.Where(e => e.IsEntityPersistent))
			{
				// The element returned here, not fileItem.Element itself, is what gets compared
				// and returned on a match.
				var fileItemElement = LCServer.UnproxyElement(entity, fileItem.Element);
				// The as cast yields null for elements that are not IClass, such as the delegate
				// or enumeration items the other overloads pick out. Those items are skipped
				// rather than causing an exception.
				IClass childEntity = fileItemElement as IClass;
				// The && keeps IsClass from being called on null. IClass elements that fail
				// IsClass are ignored here.
				if ((childEntity != null) && childEntity.IsClass())
				{
					ClassTreeWalker childWalker = new ClassTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			// Null when no persistent file item holds a class that the comparison accepts.
			return null;
		}
		
		/// <summary>
		/// Searches a package's Classes. Each persistent entry is passed through
		/// LCServer.UnproxyElement, with the package as the first argument, before the type check.
		/// The element it returns is what gets compared and what is returned, not the collection
		/// entry.
		/// </summary>
		public static IClass Find(this ClassTreeWalker walker, IPackage entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClass)existingEntity;
			foreach (IClass childEntityTemp in entity.Classes.Where(e => e.IsEntityPersistent))
			{
				var childEntityTempElement = LCServer.UnproxyElement(entity, childEntityTemp);
				// A null or non-IClass result from UnproxyElement is skipped by the null check
				// below instead of throwing.
				IClass childEntity = childEntityTempElement as IClass;
				if ((childEntity != null) && childEntity.IsClass())
				{
					ClassTreeWalker childWalker = new ClassTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Finds a named code block of entity whose name starts with prefix and whose rebuilt tree
		/// matches. A null or empty prefix admits every persistent named code. Otherwise
		/// string.StartsWith applies a culture-sensitive, case-sensitive comparison, so prefix
		/// "Init" matches "InitForm" but not "initForm".
		/// </summary>
		public static INamedCode Find(this CodeblockTreeWalker walker, ICode entity, string prefix, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (INamedCode)existingEntity;
			// The || short-circuits, so Name is not read when prefix is null or empty. With a
			// non-empty prefix, a named code whose Name is null makes StartsWith throw
			// NullReferenceException.
			foreach (INamedCode childEntity in entity.NamedCodes.Where(e => e.IsEntityPersistent && (string.IsNullOrEmpty(prefix) || e.Name.StartsWith(prefix))))
			{
				CodeblockTreeWalker childWalker = new CodeblockTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				// Unlike every other overload here, prefix is also passed to Construct, so the
				// child tree is rebuilt with the same prefix the filter used.
				childWalker.Construct(childEntity, prefix, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Finds a constant among the class's Attributes. Fields and constants share that
		/// collection, as the field overload below shows. Only attributes that
		/// LCServer.GetBasicLanguageElementType reports as CONSTANT are rebuilt and compared.
		/// </summary>
		public static IAttribute Find(this ConstantTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IAttribute)existingEntity;
			foreach (IAttribute childEntity in entity.Attributes.Where(e => e.IsEntityPersistent))
			{
				// GetBasicLanguageElementType runs only on persistent attributes, because
				// persistence is filtered in the Where. Attributes of any other element type are
				// skipped without building a walker.
				if (LCServer.GetBasicLanguageElementType(childEntity) == LanguageElementType.CONSTANT)
				{
					ConstantTreeWalker childWalker = new ConstantTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					// The first constant in Attributes order that the comparison accepts is
					// returned, and the remaining attributes are not classified.
					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Finds a constructor among the class's Methods by Kind METHODKIND_CONSTRUCTOR. Kind is
		/// tested before IsEntityPersistent in this filter, the reverse of the non-method
		/// overloads, so Kind is read on non-persistent methods too.
		/// </summary>
		public static IMethod Find(this ConstructorTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IMethod)existingEntity;
			foreach (IMethod childEntity in entity.Methods.Where(m => (m.Kind == MethodKind.METHODKIND_CONSTRUCTOR) && m.IsEntityPersistent))
			{
				ConstructorTreeWalker childWalker = new ConstructorTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				// With several constructors, the one returned depends on CompareTo. The first in
				// Methods order whose rebuilt tree is not Different wins.
				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Finds a delegate declared in the class. Every persistent entry of Delegates is a
		/// candidate with no further kind test. No UnproxyElement step is applied, unlike the
		/// source file and package overloads.
		/// </summary>
		public static IDelegate Find(this DelegateTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IDelegate)existingEntity;
			foreach (IDelegate childEntity in entity.Delegates.Where(e => e.IsEntityPersistent))
			{
				DelegateTreeWalker childWalker = new DelegateTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Scans a source file's items for delegates. The element of each persistent item goes
		/// through LCServer.UnproxyElement and an as cast, so only elements that are IDelegate are
		/// compared.
		/// </summary>
		public static IDelegate Find(this DelegateTreeWalker walker, SourceFile entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IDelegate)existingEntity;
			foreach (var fileItem in entity.SourceFileItems.Where(e => e.IsEntityPersistent))
			{
				var fileItemElement = LCServer.UnproxyElement(entity, fileItem.Element);
				IDelegate childEntity = fileItemElement as IDelegate;
				// Only a null check guards this branch. The IDelegate type alone selects the
				// candidates, with no extra kind predicate as the class searches have.
				if (childEntity != null)
				{
					DelegateTreeWalker childWalker = new DelegateTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Package form of the delegate search. It walks the package's Delegates, unproxies each
		/// through LCServer.UnproxyElement with the package, and returns the unproxied element that
		/// matches.
		/// </summary>
		public static IDelegate Find(this DelegateTreeWalker walker, IPackage entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IDelegate)existingEntity;
			foreach (IDelegate childEntityTemp in entity.Delegates.Where(e => e.IsEntityPersistent))
			{
				var childEntityTempElement = LCServer.UnproxyElement(entity, childEntityTemp);
				IDelegate childEntity = childEntityTempElement as IDelegate;
				// A null or non-IDelegate result from UnproxyElement is skipped here.
				if (childEntity != null)
				{
					DelegateTreeWalker childWalker = new DelegateTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Destructor counterpart of the constructor search, filtering Methods by
		/// METHODKIND_DESTRUCTOR with the same Kind-first order in the predicate.
		/// </summary>
		public static IMethod Find(this DestructorTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IMethod)existingEntity;
			foreach (IMethod childEntity in entity.Methods.Where(m => (m.Kind == MethodKind.METHODKIND_DESTRUCTOR) && m.IsEntityPersistent))
			{
				DestructorTreeWalker childWalker = new DestructorTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				// When Methods holds more than one destructor-kind entry, the first one the
				// comparison accepts is returned.
				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Candidates are the class's EmbeddedEnumerations, taken without UnproxyElement. Every
		/// persistent one is rebuilt and compared.
		/// </summary>
		public static IEnumeration Find(this EnumerationTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IEnumeration)existingEntity;
			foreach (IEnumeration childEntity in entity.EmbeddedEnumerations.Where(e => e.IsEntityPersistent))
			{
				EnumerationTreeWalker childWalker = new EnumerationTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Looks for a top-level enumeration among a source file's items. Persistence is tested on
		/// the item, and non-enumeration elements are dropped by the as cast.
		/// </summary>
		public static IEnumeration Find(this EnumerationTreeWalker walker, SourceFile entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IEnumeration)existingEntity;
			foreach (var fileItem in entity.SourceFileItems.Where(e => e.IsEntityPersistent))
			{
				var fileItemElement = LCServer.UnproxyElement(entity, fileItem.Element);
				IEnumeration childEntity = fileItemElement as IEnumeration;
				if (childEntity != null)
				{
					EnumerationTreeWalker childWalker = new EnumerationTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Package form: iterates Enumerations, unproxies each entry through
		/// LCServer.UnproxyElement with the package, and returns the unproxied element that
		/// matches.
		/// </summary>
		public static IEnumeration Find(this EnumerationTreeWalker walker, IPackage entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IEnumeration)existingEntity;
			foreach (IEnumeration childEntityTemp in entity.Enumerations.Where(e => e.IsEntityPersistent))
			{
				var childEntityTempElement = LCServer.UnproxyElement(entity, childEntityTemp);
				IEnumeration childEntity = childEntityTempElement as IEnumeration;
				if (childEntity != null)
				{
					EnumerationTreeWalker childWalker = new EnumerationTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Finds one value of an enumeration. Each persistent value is passed to
		/// LCServer.UnproxyElement with the enumeration as the container, as the package overloads
		/// do, so the value returned is the unproxied element. Two values that both compare as not
		/// Different resolve to the earlier one in EnumerationValues.
		/// </summary>
		public static IEnumerationValue Find(this EnumerationValueTreeWalker walker, IEnumeration entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IEnumerationValue)existingEntity;
			foreach (IEnumerationValue childEntityTemp in entity.EnumerationValues.Where(e => e.IsEntityPersistent))
			{
				var childEntityTempElement = LCServer.UnproxyElement(entity, childEntityTemp);
				IEnumerationValue childEntity = childEntityTempElement as IEnumerationValue;
				// A null from the unproxy step, or a result that is not an IEnumerationValue, is
				// skipped rather than compared.
				if (childEntity != null)
				{
					EnumerationValueTreeWalker childWalker = new EnumerationValueTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Finds an event of the class. Every persistent ClassEvents entry is a candidate, with no
		/// kind filter and no unproxy step.
		/// </summary>
		public static IClassEvent Find(this EventTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClassEvent)existingEntity;
			foreach (IClassEvent childEntity in entity.ClassEvents.Where(e => e.IsEntityPersistent))
			{
				EventTreeWalker childWalker = new EventTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Field counterpart of the constant search. It walks the same Attributes collection but
		/// keeps only those that GetBasicLanguageElementType reports as FIELD.
		/// </summary>
		public static IAttribute Find(this FieldTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IAttribute)existingEntity;
			foreach (IAttribute childEntity in entity.Attributes.Where(e => e.IsEntityPersistent))
			{
				// GetBasicLanguageElementType returns a single value per call, so within one call
				// an attribute passes at most one of the CONSTANT and FIELD tests.
				if (LCServer.GetBasicLanguageElementType(childEntity) == LanguageElementType.FIELD)
				{
					FieldTreeWalker childWalker = new FieldTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Indexers and properties share ClassProperties. This overload keeps the entries that
		/// GetBasicLanguageElementType reports as INDEXER and rebuilds them with IndexerTreeWalker.
		/// </summary>
		public static IClassProperty Find(this IndexerTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClassProperty)existingEntity;
			foreach (IClassProperty childEntity in entity.ClassProperties.Where(e => e.IsEntityPersistent))
			{
				// Non-indexer properties are skipped before any walker or map is allocated for
				// them.
				if (LCServer.GetBasicLanguageElementType(childEntity) == LanguageElementType.INDEXER)
				{
					IndexerTreeWalker childWalker = new IndexerTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Embedded interface search. Instead of IsClass, the filter is
		/// StereoType.IsStereotypeOrSubStereotypeOf with the literal "Interface", evaluated only
		/// after the persistence check.
		/// </summary>
		public static IClass Find(this InterfaceTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClass)existingEntity;
			// The stereotype is matched by a string literal. The same literal appears in all three
			// interface overloads in this file, so a rename must touch each of them.
			foreach (IClass childEntity in entity.EmbeddedClasses.Where(e => e.IsEntityPersistent && (e.StereoType.IsStereotypeOrSubStereotypeOf("Interface"))))
			{
				InterfaceTreeWalker childWalker = new InterfaceTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Source file form of the interface search. Each persistent item's element is unproxied,
		/// cast to IClass, and kept only if its stereotype passes the "Interface" check.
		/// </summary>
		public static IClass Find(this InterfaceTreeWalker walker, SourceFile entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClass)existingEntity;
			foreach (var fileItem in entity.SourceFileItems.Where(e => e.IsEntityPersistent))
			{
				var fileItemElement = LCServer.UnproxyElement(entity, fileItem.Element);
				IClass childEntity = fileItemElement as IClass;
				// && stops before StereoType is read when the as cast gave null.
				if ((childEntity != null) && childEntity.StereoType.IsStereotypeOrSubStereotypeOf("Interface"))
				{
					InterfaceTreeWalker childWalker = new InterfaceTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Package form of the interface search over Classes. The unproxied element is both the one
		/// tested for the "Interface" stereotype and the one returned.
		/// </summary>
		public static IClass Find(this InterfaceTreeWalker walker, IPackage entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClass)existingEntity;
			foreach (IClass childEntityTemp in entity.Classes.Where(e => e.IsEntityPersistent))
			{
				var childEntityTempElement = LCServer.UnproxyElement(entity, childEntityTemp);
				IClass childEntity = childEntityTempElement as IClass;
				if ((childEntity != null) && childEntity.StereoType.IsStereotypeOrSubStereotypeOf("Interface"))
				{
					InterfaceTreeWalker childWalker = new InterfaceTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Same candidate set as the EventTreeWalker overload, every persistent ClassEvents entry.
		/// Only the walker type used to rebuild and compare differs.
		/// </summary>
		public static IClassEvent Find(this InterfaceEventTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClassEvent)existingEntity;
			foreach (IClassEvent childEntity in entity.ClassEvents.Where(e => e.IsEntityPersistent))
			{
				InterfaceEventTreeWalker childWalker = new InterfaceEventTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Interface indexer search. It filters ClassProperties by INDEXER, like the class indexer
		/// overload, but rebuilds each candidate with InterfaceIndexerTreeWalker.
		/// </summary>
		public static IClassProperty Find(this InterfaceIndexerTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClassProperty)existingEntity;
			foreach (IClassProperty childEntity in entity.ClassProperties.Where(e => e.IsEntityPersistent))
			{
				if (LCServer.GetBasicLanguageElementType(childEntity) == LanguageElementType.INDEXER)
				{
					InterfaceIndexerTreeWalker childWalker = new InterfaceIndexerTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Interface method search over Methods with Kind METHODKIND_METHOD. It uses the same
		/// candidate filter as the MethodTreeWalker overload but a different walker type for
		/// Construct and CompareTo.
		/// </summary>
		public static IMethod Find(this InterfaceMethodTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IMethod)existingEntity;
			foreach (IMethod childEntity in entity.Methods.Where(m => (m.Kind == MethodKind.METHODKIND_METHOD) && m.IsEntityPersistent))
			{
				InterfaceMethodTreeWalker childWalker = new InterfaceMethodTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Interface property search. Persistent ClassProperties that GetBasicLanguageElementType
		/// reports as PROPERTY are rebuilt with InterfacePropertyTreeWalker.
		/// </summary>
		public static IClassProperty Find(this InterfacePropertyTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClassProperty)existingEntity;
			foreach (IClassProperty childEntity in entity.ClassProperties.Where(e => e.IsEntityPersistent))
			{
				if (LCServer.GetBasicLanguageElementType(childEntity) == LanguageElementType.PROPERTY)
				{
					InterfacePropertyTreeWalker childWalker = new InterfacePropertyTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Ordinary method search. Only Kind METHODKIND_METHOD passes, so entries of the
		/// constructor, destructor and operator kinds are left to their own overloads.
		/// </summary>
		public static IMethod Find(this MethodTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IMethod)existingEntity;
			foreach (IMethod childEntity in entity.Methods.Where(m => (m.Kind == MethodKind.METHODKIND_METHOD) && m.IsEntityPersistent))
			{
				MethodTreeWalker childWalker = new MethodTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Operator search over Methods with Kind METHODKIND_OPERATOR. The first operator in
		/// Methods order that the comparison accepts is returned.
		/// </summary>
		public static IMethod Find(this OperatorTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IMethod)existingEntity;
			foreach (IMethod childEntity in entity.Methods.Where(m => (m.Kind == MethodKind.METHODKIND_OPERATOR) && m.IsEntityPersistent))
			{
				OperatorTreeWalker childWalker = new OperatorTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Finds a parameter of a class property among its persistent Parameters. The three
		/// ParameterTreeWalker overloads share one body and differ only in the container type.
		/// </summary>
		public static IParameter Find(this ParameterTreeWalker walker, IClassProperty entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IParameter)existingEntity;
			foreach (IParameter childEntity in entity.Parameters.Where(e => e.IsEntityPersistent))
			{
				ParameterTreeWalker childWalker = new ParameterTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Delegate form of the parameter search. Candidates come from the delegate's Parameters
		/// with no unproxy step.
		/// </summary>
		public static IParameter Find(this ParameterTreeWalker walker, IDelegate entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IParameter)existingEntity;
			foreach (IParameter childEntity in entity.Parameters.Where(e => e.IsEntityPersistent))
			{
				ParameterTreeWalker childWalker = new ParameterTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Method form of the parameter search. The first persistent parameter whose rebuilt tree
		/// is not Different is returned, so two parameters that both compare as not Different
		/// resolve to the earlier one.
		/// </summary>
		public static IParameter Find(this ParameterTreeWalker walker, IMethod entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IParameter)existingEntity;
			foreach (IParameter childEntity in entity.Parameters.Where(e => e.IsEntityPersistent))
			{
				ParameterTreeWalker childWalker = new ParameterTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Finds a property of the class. ClassProperties entries are kept only when
		/// GetBasicLanguageElementType reports PROPERTY, which leaves indexers to the indexer
		/// overloads.
		/// </summary>
		public static IClassProperty Find(this PropertyTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClassProperty)existingEntity;
			foreach (IClassProperty childEntity in entity.ClassProperties.Where(e => e.IsEntityPersistent))
			{
				if (LCServer.GetBasicLanguageElementType(childEntity) == LanguageElementType.PROPERTY)
				{
					PropertyTreeWalker childWalker = new PropertyTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Embedded struct search. It uses the same EmbeddedClasses collection as the class search,
		/// but the filter is IsStruct and the walker is StructTreeWalker.
		/// </summary>
		public static IClass Find(this StructTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClass)existingEntity;
			foreach (IClass childEntity in entity.EmbeddedClasses.Where(e => e.IsEntityPersistent && e.IsStruct()))
			{
				StructTreeWalker childWalker = new StructTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Source file form of the struct search. The item's element is unproxied, cast to IClass,
		/// and kept only if IsStruct holds.
		/// </summary>
		public static IClass Find(this StructTreeWalker walker, SourceFile entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClass)existingEntity;
			foreach (var fileItem in entity.SourceFileItems.Where(e => e.IsEntityPersistent))
			{
				var fileItemElement = LCServer.UnproxyElement(entity, fileItem.Element);
				IClass childEntity = fileItemElement as IClass;
				if ((childEntity != null) && childEntity.IsStruct())
				{
					StructTreeWalker childWalker = new StructTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Package form of the struct search over Classes. The unproxied element is tested with
		/// IsStruct and returned on a match.
		/// </summary>
		public static IClass Find(this StructTreeWalker walker, IPackage entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IClass)existingEntity;
			foreach (IClass childEntityTemp in entity.Classes.Where(e => e.IsEntityPersistent))
			{
				var childEntityTempElement = LCServer.UnproxyElement(entity, childEntityTemp);
				IClass childEntity = childEntityTempElement as IClass;
				if ((childEntity != null) && childEntity.IsStruct())
				{
					StructTreeWalker childWalker = new StructTreeWalker(null, walker.Language);
					IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
					childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

					if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
						return childEntity;
				}
			}
			return null;
		}
		
		/// <summary>
		/// Finds a type parameter of a type. The return type is the concrete TypeParameter class,
		/// so a map hit must hold a TypeParameter, or the cast throws InvalidCastException.
		/// </summary>
		public static TypeParameter Find(this TypeParameterTreeWalker walker, IType entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (TypeParameter)existingEntity;
			foreach (TypeParameter childEntity in entity.TypeParameters.Where(e => e.IsEntityPersistent))
			{
				TypeParameterTreeWalker childWalker = new TypeParameterTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Method form of the type parameter search. It has the same body as the IType overload but
		/// reads the method's TypeParameters.
		/// </summary>
		public static TypeParameter Find(this TypeParameterTreeWalker walker, IMethod entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (TypeParameter)existingEntity;
			foreach (TypeParameter childEntity in entity.TypeParameters.Where(e => e.IsEntityPersistent))
			{
				TypeParameterTreeWalker childWalker = new TypeParameterTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Reads the source file's UninterpretedTextFields directly rather than its
		/// SourceFileItems, with no unproxy step and no kind filter beyond persistence.
		/// </summary>
		public static IUninterpretedTextField Find(this UtfTreeWalker walker, SourceFile entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IUninterpretedTextField)existingEntity;
			foreach (IUninterpretedTextField childEntity in entity.UninterpretedTextFields.Where(e => e.IsEntityPersistent))
			{
				UtfTreeWalker childWalker = new UtfTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
		
		/// <summary>
		/// Class form of the UtfTreeWalker search over the class's UninterpretedTextFields. It
		/// returns the first persistent field that the comparison accepts, or null.
		/// </summary>
		public static IUninterpretedTextField Find(this UtfTreeWalker walker, IClass entity, IDictionary<ITree, object> syntaxTreeToDatabaseObject)
		{
			object existingEntity;
			if ((syntaxTreeToDatabaseObject != null) && syntaxTreeToDatabaseObject.TryGetValue(walker.Tree, out existingEntity))
				return (IUninterpretedTextField)existingEntity;
			foreach (IUninterpretedTextField childEntity in entity.UninterpretedTextFields.Where(e => e.IsEntityPersistent))
			{
				UtfTreeWalker childWalker = new UtfTreeWalker(null, walker.Language);
				IDictionary<ITree, object> childSyntaxTreeToDatabaseObject = new Dictionary<ITree, object>();
				childWalker.Construct(childEntity, new TreeWalkerConstructContext() { Options = TreeWalkerConstructOptions.None, SyntaxTreeToDatabaseObject = childSyntaxTreeToDatabaseObject });

				if (walker.CompareTo(childWalker, childSyntaxTreeToDatabaseObject) != TreeWalkerCompareValue.Different)
					return childEntity;
			}
			return null;
		}
	}
}
