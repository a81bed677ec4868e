using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;

using Antlr.Runtime.Tree;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions
{
	/// <summary>Context for traversal of the attribute or method tree.</summary>
	public class TreeWalkerReverseContext
	{
		public TreeWalkerReverseContext()
		{
			this.ImportedPackageNamespaces = new List<String>();
			this.NamespaceUsings = new List<String>();
			// The stack starts empty, so FoundIds, AddFoundId and PopFoundIds throw until
			// PushFoundIds has been called.
			this.FoundIdsStack = new Stack<List<Int64>>();
			// -1 means no position has been set.
			this.ChildPosition = -1;

			// Saves and updates are on by default; callers turn them off for changes that
			// shouldn't be stored.
			this.SaveOrUpdateEntity = true;
		}

		/// <summary>Database session for queries of C# expressions.</summary>
		public RiaSession Session { get; set; }

		/// <summary>Whether to save or update entities. Some changes shouldn't lead to saves/updates.</summary>
		public Boolean SaveOrUpdateEntity { get; set; }
		
		/// <summary>Options that change the behavior of recognition or actions.</summary>
		public TreeWalkerReverseOptions Options { get; set; }

		/// <summary>List of imported package namespaces.</summary>
		public IList<String> ImportedPackageNamespaces { get; private set; }

		/// <summary>List of namespace usings.</summary>
		public IList<String> NamespaceUsings { get; private set; }

		/// <summary>Mapping from a syntax tree to a database entity.</summary>
		public IDictionary<ITree, Object> SyntaxTreeToDatabaseObject { get; set; }

		/// <summary>Gets the database object for a syntax tree. Convenience method for dictionary.TryGetValue.</summary>
		/// <returns>Null if the tree doesn't exist.</returns>
		public Object GetDatabaseObject(ITree syntaxTree)
		{
			// The mapping is optional and not created here, so a missing mapping reads as no
			// object rather than an error.
			if (this.SyntaxTreeToDatabaseObject == null)
			{
				return null;
			}

			Object databaseObject;
			// TryGetValue leaves databaseObject null when the tree isn't mapped, which gives the
			// documented null result.
			this.SyntaxTreeToDatabaseObject.TryGetValue(syntaxTree, out databaseObject);
			return databaseObject;
		}
		
		/// <summary>List of found IDs.</summary>
		public IEnumerable<Int64> FoundIds { get { return this.FoundIdsStack.Peek(); } }

		/// <summary>Stack of found ID lists, one per traversed tree.</summary>
		private Stack<List<Int64>> FoundIdsStack { get; set; }

		/// <summary>Stores the FoundIds list before a new tree is traversed. The new tree gets a new FoundIds list.</summary>
		public void PushFoundIds()
		{
			// Each traversed tree collects into its own list, so nested trees don't mix their IDs.
			this.FoundIdsStack.Push(new List<Int64>());
		}

		/// <summary>Restores the previous FoundIds list. Called when a new tree is fully traversed.</summary>
		public void PopFoundIds()
		{
			this.FoundIdsStack.Pop();
		}

		/// <summary>Adds an ID to the FoundIds list of the current tree.</summary>
		public void AddFoundId(Int64 id)
		{
			// Zero is rejected so it never enters a found list.
			if (id == 0L)
			{
				throw new ArgumentException("Parameter 'id' must not be 0.");
			}
			this.FoundIdsStack.Peek().Add(id);
		}

		/// <summary>Position needed when a tree must match a certain element (module, method, function).</summary>
		public int ChildPosition { get; set; }
	}
}
