/*
 * Works out which syntax tokens may be offered at the caret, from the text typed so far and a set
 * of grouped token definitions. Setup runs between BeginUpdate and EndUpdate: categories, groups,
 * stacks and word lists can be changed only in that mode, and the change callbacks handed to
 * groups and stacks throw outside it. Setting StringBeforeCaret, or closing the outermost update,
 * runs CreateNewAllowedSyntaxTokens. That method picks a group stack, maps the complete words to
 * groups, skips groups ruled out by a prohibition, and collects tokens from the rest. Listeners
 * learn of a changed result through PropertyChanged for AllowedSyntaxTokens.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;


namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    public class SyntaxTokens : INotifyPropertyChanged
    {
        /// <summary>
        /// Nesting depth of BeginUpdate calls. Update mode means a value above zero, and only the
        /// call that brings it back to zero recomputes the result.
        /// </summary>
        private short inUpdate;
        
        /// <summary>
        /// Used when neither a keyword nor a trigger character selects one of the additional
        /// stacks; it is built with no triggers.
        /// </summary>
        public SyntaxTokenGroupStack DefaultGroupStack { get; private set; }
        /// <summary>
        /// Ordered pairs (first, second): once a word from first is entered, second contributes no
        /// tokens. Entries are not deduplicated and can be added outside update mode.
        /// </summary>
        private IList<KeyValuePair<SyntaxTokenGroup, SyntaxTokenGroup>> ProhibitionList { get; set; }

        private IList<SyntaxTokenCategory> categories = new List<SyntaxTokenCategory>();
        private IList<SyntaxTokenGroup>    groups     = new List<SyntaxTokenGroup>();

        /// <summary>
        /// Checked in insertion order, so when two stacks share a keyword or a trigger character,
        /// the one added first wins.
        /// </summary>
        private IList<SyntaxTokenGroupStack> additionalGroupStacks = new List<SyntaxTokenGroupStack>();
                                                     
        private IList<SyntaxToken> allowedSyntaxTokens = new List<SyntaxToken>();
        private IList<string>      keywords            = new List<string>();
        private IList<string>      typeNames           = new List<string>();

        private string splitCharacters = string.Empty;

        private string stringBeforeCaret = string.Empty;

        public SyntaxTokens()
        {
            ProhibitionList    = new List<KeyValuePair<SyntaxTokenGroup, SyntaxTokenGroup>>();
            DefaultGroupStack  = new SyntaxTokenGroupStack("Default", (char[])null, OnGroupStackChanging);
        }

      
        //
        // === Property methods ================================================
        //

        public void BeginUpdate()
        {
            inUpdate++;
        }

        /// <summary>
        /// Throws on an unmatched call. Only the outermost EndUpdate rebuilds, so nested updates
        /// cost a single rebuild.
        /// </summary>
        public void EndUpdate()
        {
            if (inUpdate <= 0)
                throw new Exception("Call to EndUpdate() without corresponding call to BeginUpdate().");

            inUpdate--;
            if (inUpdate == 0)
            {
                // Clearing the cached token text defeats the early return in
                // CreateNewAllowedSyntaxTokens. Groups changed during the update are then applied
                // even when the caret text is unchanged.
                _relevantTokens = null;
                CreateNewAllowedSyntaxTokens();
            }
        }

        /// <summary>
        /// Handed to every group made by AddGroup as its change callback; throws when invoked
        /// outside update mode.
        /// </summary>
        protected void OnGroupChanging()
        {
            if (inUpdate <= 0)
                throw new Exception("Cannot change group while not in update mode.");
        }

        /// <summary>
        /// Change callback for DefaultGroupStack and for every added stack, with the same
        /// update-mode rule.
        /// </summary>
        protected void OnGroupStackChanging()
        {
            if (inUpdate <= 0)
                throw new Exception("Cannot change group stack while not in update mode.");
        }
        
        public IEnumerable<string> Keywords
        {
            get { return keywords; }
            set
            {
                if (inUpdate <= 0)
                    throw new Exception("Cannot exchange keyword list while not in update mode.");

                // A null list becomes an empty one. Otherwise the items are copied, so later
                // changes to the caller's collection do not reach this object.
                if (null == value)
                    keywords = new List<string>();
                else
                    keywords = new List<string>(value);
            }
        }

        public IEnumerable<string> TypeNames
        {
            get { return typeNames; }
            set
            {
                if (inUpdate <= 0)
                    throw new Exception("Cannot exchange type name list while not in update mode.");

                if (null == value)
                    typeNames = new List<string>();
                else
                    typeNames = new List<string>(value);
            }
        }

        public string SplitCharacters
        {
            get { return splitCharacters; }
            set
            {
                if (inUpdate <= 0)
                    throw new Exception("Cannot exchange split chars while not in update mode.");

                // Null is stored as an empty string, so the getter never returns null.
                if (null == value)
                    splitCharacters = string.Empty;
                else
                    splitCharacters = value;
            }
        }

        public SyntaxTokenCategory AddCategory(string name, int priority)
        {
            if (inUpdate <= 0)
                throw new Exception("Cannot add category while not in update mode.");

            var stc = new SyntaxTokenCategory(name, priority);
            // Duplicate detection relies on SyntaxTokenCategory's equality; an equal category
            // already present makes the call throw, and the new object is discarded.
            if (categories.Contains(stc))
                throw new Exception(string.Format("Category '{0}' already exists.", name));

            categories.Add(stc);
            return stc;
        }

        /// <summary>
        /// Works like AddCategory: the group receives OnGroupChanging as its callback, and a group
        /// equal to an existing one is refused with an exception.
        /// </summary>
        public SyntaxTokenGroup AddGroup(string groupName, SyntaxTokenCategory category)
        {
            if (inUpdate <= 0)
                throw new Exception("Cannot add group while not in update mode.");

            var g = new SyntaxTokenGroup(groupName, category, OnGroupChanging);
            if (groups.Contains(g))
                throw new Exception(string.Format("Group '{0}' already exists.", groupName));

            groups.Add(g);
            return g;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name. Returns the first match, or null when
        /// nothing matches, and does not need update mode.
        /// </summary>
        public SyntaxTokenGroup FindGroup(string groupName)
        {
            SyntaxTokenGroup result = null;
            foreach (SyntaxTokenGroup group in groups)
            {
                if (group.Name.Equals(groupName))
                {
                    result = group;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// CreateNewAllowedSyntaxTokens looks at every stack's Keyword first and at its Triggers
        /// only when no keyword matched. Both overloads refuse a stack equal to one already added.
        /// </summary>
        public SyntaxTokenGroupStack AddGroupStack(string stackName, params char[] triggers)
        {
            if (inUpdate <= 0)
                throw new Exception("Cannot add group stack while not in update mode.");

            var gs = new SyntaxTokenGroupStack(stackName, triggers, OnGroupStackChanging);
            if (additionalGroupStacks.Contains(gs))
                throw new Exception(string.Format("Group stack '{0}' already exists.", stackName));

            additionalGroupStacks.Add(gs);
            return gs;
        }

        public SyntaxTokenGroupStack AddGroupStack(string stackName, string keyword)
        {
            if (inUpdate <= 0)
                throw new Exception("Cannot add group stack while not in update mode.");

            var gs = new SyntaxTokenGroupStack(stackName, keyword, OnGroupStackChanging);
            if (additionalGroupStacks.Contains(gs))
                throw new Exception(string.Format("Group stack '{0}' already exists.", stackName));

            additionalGroupStacks.Add(gs);
            return gs;
        }

        /// <summary>
        /// Not guarded by update mode and does not trigger a rebuild. It returns this so that calls
        /// can be chained.
        /// </summary>
        public SyntaxTokens AddUnidirectionalProhibition(SyntaxTokenGroup group1, SyntaxTokenGroup group2)
        {
            ProhibitionList.Add(new KeyValuePair<SyntaxTokenGroup, SyntaxTokenGroup>(group1, group2));
            return this;
        }

        /// <summary>
        /// Adds both ordered pairs, so a word from either group excludes the other group.
        /// </summary>
        public SyntaxTokens AddBidirectionalProhibition(SyntaxTokenGroup group1, SyntaxTokenGroup group2)
        {
            AddUnidirectionalProhibition(group1, group2);
            AddUnidirectionalProhibition(group2, group1);
            return this;
        }



        #region Results

        /// <summary>
        /// Returns the current list object. A rebuild swaps in a new list rather than changing this
        /// one, so a reference already held keeps its old contents.
        /// </summary>
        public IList<SyntaxToken> AllowedSyntaxTokens
        {
            get { return allowedSyntaxTokens; }
        }

        public string StringBeforeCaret
        {
            private get
            {
                return stringBeforeCaret;
            }
            set
            {
                // Only a different value triggers a rebuild, even during update mode. Null is
                // stored as an empty string, and the getter is private, so the text is read back
                // only inside this class.
                if (stringBeforeCaret != value)
                {
                    stringBeforeCaret = value;
                    if (null == stringBeforeCaret)
                        stringBeforeCaret = string.Empty;

                    CreateNewAllowedSyntaxTokens();
                }
            }
        }

        string _relevantTokens;
        string _prevToken;
        SyntaxTokenGroupStack _prevGroupStack;
        private void CreateNewAllowedSyntaxTokens()
        {
            // The text after the last space is the word being typed, and it is dropped; the word
            // before it becomes stack. Example: "public static vo" splits into public, static, vo,
            // so stack is "static". "public " gives "public", and an empty string leaves no words,
            // so stack is null.
            var strBeforeCaretTokens = StringBeforeCaret.Split(' ').ToList();
            strBeforeCaretTokens.RemoveAt(strBeforeCaretTokens.Count - 1);
            var stack = strBeforeCaretTokens.LastOrDefault();

            SyntaxTokenGroupStack activeGroupStack = null;
            var strEnclosingGroupStack = StringBeforeCaret;
            foreach (var sgs in additionalGroupStacks)
            {
                if (!string.IsNullOrEmpty(sgs.Keyword) && sgs.Keyword == stack)
                {
                    // Keeps only the text after the last occurrence of the keyword plus a space.
                    // Example: with keyword "where" and text "x where Ba", the match starts at 2,
                    // and 2 + 5 + 1 = 8 leaves "Ba", so no complete words remain for that stack.
                    strEnclosingGroupStack = strEnclosingGroupStack.Substring(strEnclosingGroupStack.LastIndexOf(stack + " ") + stack.Length + 1);
                    activeGroupStack = sgs;
                    break;
                }
            }

            if (activeGroupStack == null)
            {
                // Otherwise the text is scanned from the end. The rightmost character that is a
                // trigger of any stack picks that stack, and only the text after that character is
                // kept. Example: with '(' as a trigger, "foo(int a" keeps "int a". At a single
                // character, stacks are tried in insertion order.
                for (var i = strEnclosingGroupStack.Length - 1; i >= 0 && activeGroupStack == null; i--)
                {
                    foreach (var sgs in additionalGroupStacks)
                    {
                        if (sgs.Triggers.Contains(strEnclosingGroupStack[i]))
                        {
                            strEnclosingGroupStack = strEnclosingGroupStack.Substring(i + 1);
                            activeGroupStack = sgs;
                            break;
                        }
                    }
                }
            }

            // Without a keyword or trigger match, the whole text is checked against the default
            // stack.
            if (activeGroupStack == null)
                activeGroupStack = DefaultGroupStack;

            IList<string> enteredTokenNames;
            IList<SyntaxTokenGroup> usedGroups;
            bool unknownToken;
            // The returned word-to-group list is not used here; only the out values matter.
            CreateEnteredTokenList(strEnclosingGroupStack, activeGroupStack, out enteredTokenNames, out usedGroups, out unknownToken);

            // Joins the complete words, each followed by a space (for example "public static "),
            // for comparison with the cached state.
            var currentStateText = enteredTokenNames.Aggregate(string.Empty, (aggr, token) => aggr + token + " ");
            // Skips the rebuild when the entered tokens and the last complete word are the same as
            // last time in the same group stack, so typing within a word costs nothing.
            if (currentStateText == _relevantTokens && stack == _prevToken && activeGroupStack == _prevGroupStack)
                return;

            _relevantTokens = currentStateText;
            _prevToken = stack;
            _prevGroupStack = activeGroupStack;

            var newList = new List<SyntaxToken>();
            // One unrecognised word empties the result, so nothing is offered after text that no
            // group of the active stack knows.
            if (!unknownToken)
            {
                foreach (var g in activeGroupStack.Groups)
                {
                    if (GroupIsProhibited(g, usedGroups))
                        continue;

                    // Groups are visited in the stack's order. Each one receives the entered words
                    // and newList to add its tokens to.
                    g.IncludeAllowedItems(enteredTokenNames, newList);
                }
            }

            // When the new allowed tokens are not identical with the current ...
            if (newList.Count != allowedSyntaxTokens.Count || newList.Except(allowedSyntaxTokens).Count() > 0)
            {
                // The comparison ignores order and duplicates. Example: old [a, b] and new [b, a]
                // have equal counts and an empty Except, so the old list and its order stay and no
                // event fires.
                allowedSyntaxTokens = newList;
                FirePropertyChanged("AllowedSyntaxTokens");
            }
        }                                                                                             

        #endregion


        #region Helper methods

        /// <summary>
        /// Splits the active text on single spaces. It reports the complete words, the group each
        /// was found in, and whether any word matched no group.
        /// </summary>
        private IList<KeyValuePair<string, SyntaxTokenGroup>> CreateEnteredTokenList(string activeString, SyntaxTokenGroupStack activeGroupStack, 
                                                                            out IList<string> enteredTokenNames, out IList<SyntaxTokenGroup> usedGroups, out bool unknownToken)
        {
            var enteredTokenList = activeString.Split(' ').ToList();
            // A non-empty last piece is the word still being typed and is dropped. An empty last
            // piece, from text ending in a space, stays here and is removed by the filter below,
            // as are the pieces from repeated spaces. Example: "public  static vo" gives public
            // and static.
            if (!string.IsNullOrEmpty(enteredTokenList[enteredTokenList.Count - 1]))
                enteredTokenList.RemoveAt(enteredTokenList.Count - 1);
            enteredTokenNames = new List<string>(enteredTokenList.Where(s => !string.IsNullOrEmpty(s)));

            usedGroups = new List<SyntaxTokenGroup>();
            unknownToken = false;

            IList<KeyValuePair<string, SyntaxTokenGroup>> enteredTokenToGroup = new List<KeyValuePair<string, SyntaxTokenGroup>>();
            foreach (var token in enteredTokenNames)
            {
                var foundGroup = false;
                foreach (var g in activeGroupStack.Groups)
                {
                    // Each word goes to the first group of the stack that contains it, and later
                    // groups are not checked. A group is added to usedGroups once per matching
                    // word.
                    if (g.Contains(token))
                    {
                        enteredTokenToGroup.Add(new KeyValuePair<string, SyntaxTokenGroup>(token, g));
                        usedGroups.Add(g);
                        foundGroup = true;
                        break;
                    }
                }

                if (!foundGroup)
                {
                    // The loop still runs to the end, so earlier and later known words are mapped
                    // as well.
                    unknownToken = true;
                }
            }
            return enteredTokenToGroup;
        }


        private bool GroupIsProhibited(SyntaxTokenGroup currentGroup, IList<SyntaxTokenGroup> usedGroups)
        {
            foreach (var g in usedGroups)
            {
                // True when some used group has a prohibition pair pointing at currentGroup.
                // KeyValuePair equality compares both members, so the direction of the pair
                // matters.
                if (ProhibitionList.Contains(new KeyValuePair<SyntaxTokenGroup, SyntaxTokenGroup>(g, currentGroup)))
                    return true;
            }
            return false;
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        public void FirePropertyChanged(String changedPropertyName)
        {
            // Copying the delegate first keeps the null check and the call on the same value, even
            // if a handler is removed in between.
            PropertyChangedEventHandler fireEventCopy = PropertyChanged;
            if (null != fireEventCopy)
                fireEventCopy(this, new PropertyChangedEventArgs(changedPropertyName));         
        }

    }
}
