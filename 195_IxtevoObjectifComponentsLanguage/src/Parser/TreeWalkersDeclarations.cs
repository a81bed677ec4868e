using System.Collections;
using System.Collections.Generic;

using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser
{
		/// <summary>
		/// Wraps a TN_ENUMERATION node. Its children are kept in the order listed in
		/// SubTreeNodeSortOrder, and the setters below depend on SortSubTree using that order.
		/// </summary>
		[RootTreeNode("TN_ENUMERATION")]
	[SubTreeNodeSortOrder("TN_MDD","TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_ENUMERATION_DECL","TN_ENUMERATION_VALUES")]
	[LanguageElementType(LanguageElementType.ENUMERATION)]
	public class EnumerationTreeWalker : MemberTreeWalker,  IEnumerationTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public EnumerationTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_ENUMERATION_DECL</li>
		//         <li>TN_ENUMERATION_VALUES</li>
		//     </ul>

public EnumerationDeclTreeWalker EnumerationDecl //subtreeProp
{
    get
    {
        // Each read makes a new walker over whatever GetSubTree returns. Nothing here checks that
        // the subtree exists.
        return new EnumerationDeclTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_ENUMERATION_DECL"), Language);
    }
    set
    {
        // value must not be null, because its Tree is read before the call.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_ENUMERATION_DECL", value.Tree);
    }
}
 public IList<EnumerationValueTreeWalker> EnumerationValues 
        {
            get
            {
                // Each read builds a new list. Adding to or removing from the returned list does
                // not change the tree; assign the list back through the setter to apply changes.
                var treewalkers = new List<EnumerationValueTreeWalker>();
                var listTree = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_ENUMERATION_VALUES");
                // With no values subtree the result is an empty list, never null.
                if (listTree != null)
                {
                    // One walker per child, in the tree's current child order.
                    for (int i = 0; i < listTree.ChildCount; i++)
                    {
                        treewalkers.Add(new EnumerationValueTreeWalker(listTree.GetChild(i), Language));
                    }
                }
                return treewalkers;
            }
            set
            {
                // The setter reuses the existing TN_ENUMERATION_VALUES node when there is one, so
                // its position among the other children is kept and only its children are swapped.
                var treedeclListTree = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_ENUMERATION_VALUES");
                if (treedeclListTree == null)
                {
                    // With no list node yet, a new one is made with this walker's Tree passed in,
                    // so the values have somewhere to go before sorting.
                    treedeclListTree = Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.CreateTree("TN_ENUMERATION_VALUES", Language, Tree);
                }
                else
                {
                    // Children are removed from the last index down so that no index shifts while
                    // deleting. For three values, the indices deleted are 2, 1, 0.
                    while (treedeclListTree.ChildCount > 0)
                    {
                        treedeclListTree.DeleteChild(treedeclListTree.ChildCount - 1);
                    }
                }
                // An empty list leaves an empty TN_ENUMERATION_VALUES node, not a missing one. A
                // null list throws here, after the old values were already cleared.
                foreach (EnumerationValueTreeWalker tw in value)
                {
                    // The trees of the given walkers are attached as they are, so a walker passed
                    // in now points into this enumeration.
                    treedeclListTree.AddChild(tw.Tree);
                }
                // Re-sort after refilling because appended or newly created children land at the
                // end; SortSubTree puts them back in the order given by SubTreeNodeSortOrder on
                // this class.
                Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.SortSubTree(this);
            }
        }
    


	}

		/// <summary>
		/// Holds the name and optional initialiser of one enumeration value, in the order TN_NAME,
		/// TN_INIT.
		/// </summary>
		[RootTreeNode("TN_ENUMERATION_VALUE_DECL")]
	[SubTreeNodeSortOrder("TN_NAME","TN_INIT")]
	[LanguageElementType(LanguageElementType.ENUMERATION_VALUE_DECLARATION)]
	public class EnumerationValueDeclTreeWalker : TreeWalker,  IEnumerationValueDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerInitProperty
	{

		public EnumerationValueDeclTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}




	}

		/// <summary>
		/// One enumeration value. Attributes, comments and doc comments sit beside the declaration
		/// subtree, not inside it.
		/// </summary>
		[RootTreeNode("TN_ENUMERATION_VALUE")]
	[SubTreeNodeSortOrder("TN_MDD","TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_ENUMERATION_VALUE_DECL")]
	[LanguageElementType(LanguageElementType.ENUMERATION_VALUE)]
	public class EnumerationValueTreeWalker : TreeWalker,  IEnumerationValueTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public EnumerationValueTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_ENUMERATION_VALUE_DECL</li>
		//     </ul>

public EnumerationValueDeclTreeWalker EnumerationValueDecl //subtreeProp
{
    get
    {
        // A new walker is made on every read, so two reads never give the same instance.
        return new EnumerationValueDeclTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_ENUMERATION_VALUE_DECL"), Language);
    }
    set
    {
        // value must not be null, because its Tree is read before the call.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_ENUMERATION_VALUE_DECL", value.Tree);
    }
}


	}

		/// <summary>
		/// Body of an event's add accessor. Unlike the member walkers, it has no TN_MDD slot.
		/// </summary>
		[RootTreeNode("TN_EVENT_ADD")]
	[SubTreeNodeSortOrder("TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_CODEBLOCKS")]

	public class EventAddTreeWalker : TreeWalker,  IEventAddTreeWalker, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public EventAddTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_CODEBLOCKS</li>
		//     </ul>

public CodeblocksTreeWalker Codeblocks //subtreeProp
{
    get
    {
        return new CodeblocksTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_CODEBLOCKS"), Language);
    }
    set
    {
        // value must not be null, because its Tree is read before the call.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_CODEBLOCKS", value.Tree);
    }
}
 /// <summary>
        /// The prefix of attributes for an event subtree is Add
        /// </summary>
        public override string AttributesPrefix  
        {
            // Add and Remove return different prefixes, so keep them distinct when editing either
            // walker.
            get { return "Add"; }
        }
         /// <summary>
        /// The prefix of comments for an event subtree is Add
        /// </summary>
        public override string CommentsPrefix  
        {
            get { return "Add"; }
        }
         /// <summary>
        /// The prefix of doc comments for an event subtree is Add
        /// </summary>
        public override string DocCommentsPrefix  
        {
            get { return "Add"; }
        }


	}

		/// <summary>
		/// Name, type and modifiers of an event, in that order.
		/// </summary>
		[RootTreeNode("TN_EVENT_DECL")]
	[SubTreeNodeSortOrder("TN_NAME","TN_TYPE","TN_MODIFIERS")]
	[LanguageElementType(LanguageElementType.EVENT_DECLARATION)]
	public class EventDeclTreeWalker : TreeWalker,  IEventDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeProperty, ITreeWalkerModifiersProperty
	{

		public EventDeclTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}




	}

		/// <summary>
		/// Body of an event's remove accessor, laid out like the add walker.
		/// </summary>
		[RootTreeNode("TN_EVENT_REMOVE")]
	[SubTreeNodeSortOrder("TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_CODEBLOCKS")]

	public class EventRemoveTreeWalker : TreeWalker,  IEventRemoveTreeWalker, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public EventRemoveTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_CODEBLOCKS</li>
		//     </ul>

public CodeblocksTreeWalker Codeblocks //subtreeProp
{
    get
    {
        return new CodeblocksTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_CODEBLOCKS"), Language);
    }
    set
    {
        // value must not be null, because its Tree is read before the call.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_CODEBLOCKS", value.Tree);
    }
}
 /// <summary>
        /// The prefix of attributes for an event subtree is Remove
        /// </summary>
        public override string AttributesPrefix  
        {
            // Must stay different from the Add walker's prefix.
            get { return "Remove"; }
        }
         /// <summary>
        /// The prefix of comments for an event subtree is Remove
        /// </summary>
        public override string CommentsPrefix  
        {
            get { return "Remove"; }
        }
         /// <summary>
        /// The prefix of doc comments for an event subtree is Remove
        /// </summary>
        public override string DocCommentsPrefix  
        {
            get { return "Remove"; }
        }


	}

		/// <summary>
		/// Both accessor subtrees are optional. HasAddRemove is true only when both are present.
		/// </summary>
		[RootTreeNode("TN_EVENT")]
	[SubTreeNodeSortOrder("TN_MDD","TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_EVENT_DECL","TN_EVENT_ADD","TN_EVENT_REMOVE")]
	[LanguageElementType(LanguageElementType.EVENT)]
	public class EventTreeWalker : MemberTreeWalker,  IEventTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public EventTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_EVENT_DECL</li>
		//         <li>TN_EVENT_ADD</li>
		//         <li>TN_EVENT_REMOVE</li>
		//     </ul>

        /// <summary>
        /// Indicates whether the event declaration  has a remove and add method
        /// </summary>
		public bool HasAddRemove { get { return Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_EVENT_ADD") != null &&
                            Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_EVENT_REMOVE") != null; } }

public EventDeclTreeWalker EventDecl //subtreeProp
{
    get
    {
        // Made on every read, with no check that the subtree exists.
        return new EventDeclTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_EVENT_DECL"), Language);
    }
    set
    {
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_EVENT_DECL", value.Tree);
    }
}
public EventAddTreeWalker EventAdd //subtreeProp
{
    get
    {
        // The add subtree may be absent. Check HasAddRemove before relying on it.
        return new EventAddTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_EVENT_ADD"), Language);
    }
    set
    {
        // The replacement tree comes from value, so value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_EVENT_ADD", value.Tree);
    }
}
public EventRemoveTreeWalker EventRemove //subtreeProp
{
    get
    {
        // The remove subtree may be absent. Check HasAddRemove before relying on it.
        return new EventRemoveTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_EVENT_REMOVE"), Language);
    }
    set
    {
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_EVENT_REMOVE", value.Tree);
    }
}


	}

		/// <summary>
		/// Field declarations add TN_INIT after the modifiers, for an optional initialiser.
		/// </summary>
		[RootTreeNode("TN_FIELD_DECL")]
	[SubTreeNodeSortOrder("TN_NAME","TN_TYPE","TN_MODIFIERS","TN_INIT")]
	[LanguageElementType(LanguageElementType.FIELD_DECLARATION)]
	public class FieldDeclTreeWalker : TreeWalker,  IFieldDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeProperty, ITreeWalkerModifiersProperty, ITreeWalkerInitProperty
	{

		public FieldDeclTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}




	}

		/// <summary>
		/// A field member with a single declaration subtree.
		/// </summary>
		[RootTreeNode("TN_FIELD")]
	[SubTreeNodeSortOrder("TN_MDD","TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_FIELD_DECL")]
	[LanguageElementType(LanguageElementType.FIELD)]
	public class FieldTreeWalker : MemberTreeWalker,  IFieldTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public FieldTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_FIELD_DECL</li>
		//     </ul>

public FieldDeclTreeWalker FieldDecl //subtreeProp
{
    get
    {
        // Made on every read, with no check that the subtree exists.
        return new FieldDeclTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_FIELD_DECL"), Language);
    }
    set
    {
        // value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_FIELD_DECL", value.Tree);
    }
}


	}

		/// <summary>
		/// Indexer declarations carry parameters (TN_PARAMS) as well as name, type and modifiers.
		/// </summary>
		[RootTreeNode("TN_INDEXER_DECL")]
	[SubTreeNodeSortOrder("TN_NAME","TN_TYPE","TN_MODIFIERS","TN_PARAMS")]
	[LanguageElementType(LanguageElementType.INDEXER_DECLARATION)]
	public class IndexerDeclTreeWalker : TreeWalker,  IIndexerDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeProperty, ITreeWalkerModifiersProperty, ITreeWalkerParametersProperty
	{

		public IndexerDeclTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}




	}

		/// <summary>
		/// Getter of an indexer. It has its own modifiers, stored with the Getter prefix, and
		/// reports no specifiers.
		/// </summary>
		[RootTreeNode("TN_INDEXER_GET")]
	[SubTreeNodeSortOrder("TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_MODIFIERS","TN_CODEBLOCKS")]
	[LanguageElementType(LanguageElementType.PROPERTY)]

	public class IndexerGetTreeWalker : TreeWalker,  IIndexerGetTreeWalker, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty, ITreeWalkerModifiersProperty
	{

		public IndexerGetTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_CODEBLOCKS</li>
		//     </ul>

public CodeblocksTreeWalker Codeblocks //subtreeProp
{
    get
    {
        return new CodeblocksTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_CODEBLOCKS"), Language);
    }
    set
    {
        // value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_CODEBLOCKS", value.Tree);
    }
}
 /// <summary>
        /// The prefix of attributes for an indexer getter is Get
        /// </summary>
        public override string AttributesPrefix  
        {
            get { return "Get"; }
        }
        /// <summary>
        /// The prefix of comments for an indexer getter is Get
        /// </summary>
        public override string CommentsPrefix  
        {
            get { return "Get"; }
        }
        /// <summary>
        /// The prefix of doc comments for an indexer getter is Get
        /// </summary>
        public override string DocCommentsPrefix  
        {
            get { return "Get"; }
        }
        /// <summary>
        /// Specifiers (e.g. abstract) are no possible for an indexer getter
        /// </summary>
        public override bool HasSpecifiers 
        {
            // Returning false tells callers that this accessor takes no specifiers, only
            // modifiers.
            get { return false; }
        }
    
        /// <summary>
        /// The prefix of modifiers (e.g. private/public) for an indexer getter is Getter
        /// </summary>
        public override string ModifiersPrefix  
        {
            // This differs from the Get prefix used for attributes and comments, so modifiers are
            // stored under a separate name.
            get { return "Getter"; }
        }


	}

		/// <summary>
		/// Setter of an indexer, the counterpart of the getter, with the Set and Setter prefixes.
		/// </summary>
		[RootTreeNode("TN_INDEXER_SET")]
	[SubTreeNodeSortOrder("TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_MODIFIERS","TN_CODEBLOCKS")]
	[LanguageElementType(LanguageElementType.PROPERTY)]

	public class IndexerSetTreeWalker : TreeWalker,  IIndexerSetTreeWalker, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty, ITreeWalkerModifiersProperty
	{

		public IndexerSetTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_CODEBLOCKS</li>
		//     </ul>

public CodeblocksTreeWalker Codeblocks //subtreeProp
{
    get
    {
        return new CodeblocksTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_CODEBLOCKS"), Language);
    }
    set
    {
        // value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_CODEBLOCKS", value.Tree);
    }
}
 /// <summary>
        /// The prefix of attributes for an indexer setter is Set
        /// </summary>
        public override string AttributesPrefix  
        {
            get { return "Set"; }
        }
        /// <summary>
        /// The prefix of comments for an indexer setter is Set
        /// </summary>
        public override string CommentsPrefix  
        {
            get { return "Set"; }
        }
        /// <summary>
        /// The prefix of doc comments for an indexer setter is Set
        /// </summary>
        public override string DocCommentsPrefix  
        {
            get { return "Set"; }
        }
        /// <summary>
        /// Specifiers (e.g. abstract) are no possible for an indexer setter
        /// </summary>
        public override bool HasSpecifiers 
        {
            // Returning false tells callers that this accessor takes no specifiers.
            get { return false; }
        }
    
        /// <summary>
        /// The prefix of modifiers (e.g. private/public) for an indexer setter is Setter
        /// </summary>
        public override string ModifiersPrefix  
        {
            // This differs from the Set prefix used for attributes and comments.
            get { return "Setter"; }
        }


	}

		/// <summary>
		/// Getter and setter are each optional. Use HasGetter and HasSetter to test for them.
		/// </summary>
		[RootTreeNode("TN_INDEXER")]
	[SubTreeNodeSortOrder("TN_MDD","TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_INDEXER_DECL","TN_INDEXER_GET","TN_INDEXER_SET")]
	[LanguageElementType(LanguageElementType.INDEXER)]
	public class IndexerTreeWalker : MemberTreeWalker,  IIndexerTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public IndexerTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_INDEXER_DECL</li>
		//         <li>TN_INDEXER_GET</li>
		//         <li>TN_INDEXER_SET</li>
		//     </ul>

        /// <summary>
        /// Indicates whether the indexer declaration/implementation  has a get method defined for it.
        /// </summary>
		public bool HasGetter { get { return Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INDEXER_GET") != null; } }

public IndexerDeclTreeWalker IndexerDecl //subtreeProp
{
    get
    {
        // Made on every read, with no check that the subtree exists.
        return new IndexerDeclTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INDEXER_DECL"), Language);
    }
    set
    {
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INDEXER_DECL", value.Tree);
    }
}
 /// <summary>
        /// Get the indexer getter.
        /// </summary>
public IndexerGetTreeWalker IndexerGet //subtreeProp
{
    get
    {
        // The getter may be absent. Check HasGetter first.
        return new IndexerGetTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INDEXER_GET"), Language);
    }
    set
    {
        // value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INDEXER_GET", value.Tree);
    }
}
 /// <summary>
        /// Indicates whether the indexer declaration/implementation  has a set method defined for it.
        /// </summary>
		public bool HasSetter { get { return Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INDEXER_SET") != null; } }
         /// <summary>
        /// Get the indexer setter.
        /// </summary>
public IndexerSetTreeWalker IndexerSet //subtreeProp
{
    get
    {
        // The setter may be absent. Check HasSetter first.
        return new IndexerSetTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INDEXER_SET"), Language);
    }
    set
    {
        // value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INDEXER_SET", value.Tree);
    }
}


	}

		/// <summary>
		/// Interface declarations add type parameters, partial flag, supertypes and constraints, in
		/// that order.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_DECL")]
	[SubTreeNodeSortOrder("TN_NAME","TN_TYPE_PARAMS","TN_MODIFIERS","TN_IS_PARTIAL","TN_SUPERTYPES","TN_CONSTRAINTS")]
	[LanguageElementType(LanguageElementType.INTERFACE_DECLARATION)]
	public class InterfaceDeclTreeWalker : TreeWalker,  IInterfaceDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeParametersProperty, ITreeWalkerModifiersProperty, ITreeWalkerIsPartialProperty, ITreeWalkerSupertypesProperty, ITreeWalkerConstraintsProperty
	{

		public InterfaceDeclTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}




	}

		/// <summary>
		/// Name, type and modifiers of an interface event, with no accessor subtrees.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_EVENT_DECL")]
	[SubTreeNodeSortOrder("TN_NAME","TN_TYPE","TN_MODIFIERS")]
	[LanguageElementType(LanguageElementType.INTERFACE_EVENT_DECLARATION)]
	public class InterfaceEventDeclTreeWalker : TreeWalker,  IInterfaceEventDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeProperty, ITreeWalkerModifiersProperty
	{

		public InterfaceEventDeclTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}




	}

		/// <summary>
		/// An interface event member. Unlike EventTreeWalker, it has no add or remove subtrees.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_EVENT")]
	[SubTreeNodeSortOrder("TN_MDD","TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_INTERFACE_EVENT_DECL")]
	[LanguageElementType(LanguageElementType.INTERFACE_EVENT)]
	public class InterfaceEventTreeWalker : MemberTreeWalker,  IInterfaceEventTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public InterfaceEventTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_INTERFACE_EVENT_DECL</li>
		//     </ul>

public InterfaceEventDeclTreeWalker InterfaceEventDecl //subtreeProp
{
    get
    {
        return new InterfaceEventDeclTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_EVENT_DECL"), Language);
    }
    set
    {
        // value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INTERFACE_EVENT_DECL", value.Tree);
    }
}


	}

		/// <summary>
		/// Getter used both by interface indexers and by interface properties. It holds only
		/// attributes and comments, with no code blocks or modifiers.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_GET")]
	[SubTreeNodeSortOrder("TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS")]

	public class InterfaceGetTreeWalker : TreeWalker,  IInterfaceGetTreeWalker, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public InterfaceGetTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		 /// <summary>
        /// The prefix of attributes for an interface getter is Get
        /// </summary>
        public override string AttributesPrefix  
        {
            // This prefix is shared with IndexerGetTreeWalker, but interface accessors have no
            // Getter modifiers prefix.
            get { return "Get"; }
        }
         /// <summary>
        /// The prefix of comments for an interface getter is Get
        /// </summary>
        public override string CommentsPrefix  
        {
            get { return "Get"; }
        }
         /// <summary>
        /// The prefix of doc comments for an interface getter is Get
        /// </summary>
        public override string DocCommentsPrefix  
        {
            get { return "Get"; }
        }


	}

		/// <summary>
		/// Same layout as IndexerDeclTreeWalker, but rooted at TN_INTERFACE_INDEXER_DECL.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_INDEXER_DECL")]
	[SubTreeNodeSortOrder("TN_NAME","TN_TYPE","TN_MODIFIERS","TN_PARAMS")]
	[LanguageElementType(LanguageElementType.INTERFACE_INDEXER_DECLARATION)]
	public class InterfaceIndexerDeclTreeWalker : TreeWalker,  IInterfaceIndexerDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeProperty, ITreeWalkerModifiersProperty, ITreeWalkerParametersProperty
	{

		public InterfaceIndexerDeclTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}




	}

		/// <summary>
		/// Uses the shared TN_INTERFACE_GET and TN_INTERFACE_SET nodes, which are the same as those
		/// in InterfacePropertyTreeWalker.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_INDEXER")]
	[SubTreeNodeSortOrder("TN_MDD","TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_INTERFACE_INDEXER_DECL","TN_INTERFACE_GET","TN_INTERFACE_SET")]
	[LanguageElementType(LanguageElementType.INTERFACE_INDEXER)]
	public class InterfaceIndexerTreeWalker : MemberTreeWalker,  IInterfaceIndexerTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public InterfaceIndexerTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_INTERFACE_INDEXER_DECL</li>
		//         <li>TN_INTERFACE_GET</li>
		//         <li>TN_INTERFACE_SET</li>
		//     </ul>

        /// <summary>
        /// Indicates whether the indexer interface declaration/implementation has a get method defined for it.
        /// </summary>
		public bool HasGetter { get { return Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_GET") != null; } }

public InterfaceIndexerDeclTreeWalker InterfaceIndexerDecl //subtreeProp
{
    get
    {
        return new InterfaceIndexerDeclTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_INDEXER_DECL"), Language);
    }
    set
    {
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INTERFACE_INDEXER_DECL", value.Tree);
    }
}
 /// <summary>
        /// Get the interface indexer getter.
        /// </summary>
public InterfaceGetTreeWalker InterfaceGet //subtreeProp
{
    get
    {
        // The getter may be absent. Check HasGetter first.
        return new InterfaceGetTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_GET"), Language);
    }
    set
    {
        // value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INTERFACE_GET", value.Tree);
    }
}
 /// <summary>
        /// Indicates whether the indexer interface declaration/implementation has a set method defined for it.
        /// </summary>
		public bool HasSetter { get { return Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_SET") != null; } }
         /// <summary>
        /// Get the interface indexer setter.
        /// </summary>
public InterfaceSetTreeWalker InterfaceSet //subtreeProp
{
    get
    {
        // The setter may be absent. Check HasSetter first.
        return new InterfaceSetTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_SET"), Language);
    }
    set
    {
        // value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INTERFACE_SET", value.Tree);
    }
}


	}

		/// <summary>
		/// Interface method declarations: name, type parameters, return type, modifiers, parameters
		/// and constraints, in that order.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_METHOD_DECL")]
	[SubTreeNodeSortOrder("TN_NAME","TN_TYPE_PARAMS","TN_RETURN_TYPE","TN_MODIFIERS","TN_PARAMS","TN_CONSTRAINTS")]
	[LanguageElementType(LanguageElementType.INTERFACE_METHOD_DECLARATION)]
	public class InterfaceMethodDeclTreeWalker : TreeWalker,  IInterfaceMethodDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeParametersProperty, ITreeWalkerReturnTypeProperty, ITreeWalkerModifiersProperty, ITreeWalkerParametersProperty, ITreeWalkerConstraintsProperty
	{

		public InterfaceMethodDeclTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}




	}

		/// <summary>
		/// An interface method member with a single declaration subtree.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_METHOD")]
	[SubTreeNodeSortOrder("TN_MDD","TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_INTERFACE_METHOD_DECL")]
	[LanguageElementType(LanguageElementType.INTERFACE_METHOD)]
	public class InterfaceMethodTreeWalker : MemberTreeWalker,  IInterfaceMethodTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public InterfaceMethodTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_INTERFACE_METHOD_DECL</li>
		//     </ul>

public InterfaceMethodDeclTreeWalker InterfaceMethodDecl //subtreeProp
{
    get
    {
        return new InterfaceMethodDeclTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_METHOD_DECL"), Language);
    }
    set
    {
        // value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INTERFACE_METHOD_DECL", value.Tree);
    }
}


	}

		/// <summary>
		/// Name, type and modifiers of an interface property. Its accessors are held by the parent
		/// walker.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_PROPERTY_DECL")]
	[SubTreeNodeSortOrder("TN_NAME","TN_TYPE","TN_MODIFIERS")]
	[LanguageElementType(LanguageElementType.INTERFACE_PROPERTY_DECLARATION)]
	public class InterfacePropertyDeclTreeWalker : TreeWalker,  IInterfacePropertyDeclTreeWalker, ITreeWalkerNameProperty, ITreeWalkerTypeProperty, ITreeWalkerModifiersProperty
	{

		public InterfacePropertyDeclTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}




	}

		/// <summary>
		/// Getter and setter subtrees are optional and share their walker types with interface
		/// indexers.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_PROPERTY")]
	[SubTreeNodeSortOrder("TN_MDD","TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS","TN_INTERFACE_PROPERTY_DECL","TN_INTERFACE_GET","TN_INTERFACE_SET")]
	[LanguageElementType(LanguageElementType.INTERFACE_PROPERTY)]
	public class InterfacePropertyTreeWalker : MemberTreeWalker,  IInterfacePropertyTreeWalker, ITreeWalkerIdProperty, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public InterfacePropertyTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		// Here are/is <li>the subtree(s) that can be accessed:</li>
		//     <ul>
		//         <li>TN_INTERFACE_PROPERTY_DECL</li>
		//         <li>TN_INTERFACE_GET</li>
		//         <li>TN_INTERFACE_SET</li>
		//     </ul>

        /// <summary>
        /// Indicates whether the interface declaration/implementation has a get method defined for it.
        /// </summary>
		public bool HasGetter { get { return Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_GET") != null; } }

public InterfacePropertyDeclTreeWalker InterfacePropertyDecl //subtreeProp
{
    get
    {
        return new InterfacePropertyDeclTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_PROPERTY_DECL"), Language);
    }
    set
    {
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INTERFACE_PROPERTY_DECL", value.Tree);
    }
}
 /// <summary>
        /// Get the interface property getter.
        /// </summary>
public InterfaceGetTreeWalker InterfaceGet //subtreeProp
{
    get
    {
        // The getter may be absent. Check HasGetter first.
        return new InterfaceGetTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_GET"), Language);
    }
    set
    {
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INTERFACE_GET", value.Tree);
    }
}
 /// <summary>
        /// Indicates whether the interface declaration/implementation has a set method defined for it.
        /// </summary>
		public bool HasSetter { get { return Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_SET") != null; } }
         /// <summary>
        /// Get the interface property setter.
        /// </summary>
public InterfaceSetTreeWalker InterfaceSet //subtreeProp
{
    get
    {
        // The setter may be absent. Check HasSetter first.
        return new InterfaceSetTreeWalker(Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.GetSubTree(Tree, Language, "TN_INTERFACE_SET"), Language);
    }
    set
    {
        // value must not be null.
        Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser.TreeWalker.ReplaceSubTree(this, "TN_INTERFACE_SET", value.Tree);
    }
}


	}

		/// <summary>
		/// Setter shared by interface indexers and interface properties. It holds only attributes
		/// and comments.
		/// </summary>
		[RootTreeNode("TN_INTERFACE_SET")]
	[SubTreeNodeSortOrder("TN_ATTRIBUTES","TN_COMMENTS","TN_DOC_COMMENTS")]

	public class InterfaceSetTreeWalker : TreeWalker,  IInterfaceSetTreeWalker, ITreeWalkerAttributesProperty, ITreeWalkerCommentsProperty, ITreeWalkerDocCommentsProperty
	{

		public InterfaceSetTreeWalker(ITree tree, ILanguage language)
			:base(tree, language)
		{

		}

		 /// <summary>
        /// The prefix of attributes for an interface setter is Set
        /// </summary>
        public override string AttributesPrefix  
        {
            // Must stay different from the Get prefix on InterfaceGetTreeWalker.
            get { return "Set"; }
        }
         /// <summary>
        /// The prefix of comments for an interface setter is Set
        /// </summary>
        public override string CommentsPrefix  
        {
            get { return "Set"; }
        }
         /// <summary>
        /// The prefix of doc comments for an interface setter is Set
        /// </summary>
        public override string DocCommentsPrefix  
        {
            get { return "Set"; }
        }


	}


}
