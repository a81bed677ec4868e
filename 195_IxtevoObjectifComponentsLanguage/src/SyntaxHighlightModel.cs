/*
 * Models syntax-highlighting vocabulary: named categories with a priority, tokens tagged with a
 * category, groups of item strings with permissions saying which item may follow which, and stacks
 * of groups keyed by trigger characters or a keyword. Categories, tokens and groups compare equal
 * by Name alone. Groups and stacks call the change callback supplied at construction before each
 * add, and their Add methods return the instance for chaining. IncludeAllowedItems is the query
 * side: given the token names already present, it appends the tokens a group permits next.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    /// <summary>
    /// Equality and hash use Name only, so two categories with the same name but different Priority
    /// count as equal.
    /// </summary>
    public class SyntaxTokenCategory
    {
        public string Name { get; private set; }
        public int Priority { get; private set; }

        public SyntaxTokenCategory(string name, int priority) {
            this.Name = name;
            this.Priority = priority;
        }

        public override bool Equals(object obj) {
            var otherItem = obj as SyntaxTokenCategory;
            if (otherItem == null) return false;
            return string.Equals(this.Name, otherItem.Name);
        }

        public override int GetHashCode() {
            if (Name == null) return base.GetHashCode();
            return Name.GetHashCode();
        }
    }

    /// <summary>
    /// Equal by Name alone, so list lookups treat tokens with the same name in different categories
    /// as the same token.
    /// </summary>
    public class SyntaxToken
    {
        public string Name { get; set; }
        public SyntaxTokenCategory Category { get; set; }

        public SyntaxToken(string name, SyntaxTokenCategory category) {
            this.Name = name;
            this.Category = category;
        }

        public override bool Equals(object obj) {
            var otherItem = obj as SyntaxToken;
            if (otherItem == null) return false;
            return string.Equals(this.Name, otherItem.Name);
        }

        public override int GetHashCode() {
            if (Name == null) return base.GetHashCode();
            return Name.GetHashCode();
        }
        
        public override string ToString() {
            return this.Name;
        }
    }

    /// <summary>
    /// A stack has either trigger characters with an empty Keyword or a Keyword with no triggers,
    /// depending on which constructor was used.
    /// </summary>
    public class SyntaxTokenGroupStack
    {
        private IList<SyntaxTokenGroup> groups;

        public delegate void OnGroupStackChangingFunc();
        protected OnGroupStackChangingFunc OnGroupStackChanging;

        public string Name { get; private set; }
        public char[] Triggers { get; private set; }
        public string Keyword { get; private set; }
        internal IList<SyntaxTokenGroup> Groups { get { return groups; } set { groups = value; } }

        public SyntaxTokenGroupStack(string name, char[] triggers, OnGroupStackChangingFunc onGroupStackChanging) {
            this.Name = name;
            this.Triggers = triggers;
            this.Keyword = string.Empty;
            this.Groups = new List<SyntaxTokenGroup>();
            this.OnGroupStackChanging += onGroupStackChanging;
        }

        public SyntaxTokenGroupStack(string name, string keyword, OnGroupStackChangingFunc onGroupStackChanging) {
            this.Name = name;
            this.Triggers = new char[0];
            this.Keyword = keyword;
            this.Groups = new List<SyntaxTokenGroup>();
            this.OnGroupStackChanging += onGroupStackChanging;
        }

        /// <summary>
        /// The change callback runs before the group is added; the method returns this for
        /// chaining.
        /// </summary>
        public SyntaxTokenGroupStack AddGroup(SyntaxTokenGroup group) {
            if (this.OnGroupStackChanging != null) {
                this.OnGroupStackChanging();
            }

            this.Groups.Add(group);
            return this;
        }
    }

    public class SyntaxTokenGroup
    {
        public delegate void OnGroupChangingFunc();
        protected OnGroupChangingFunc OnGroupChanging;

        private IList<string> itemList;

        /// <summary>
        /// Pairs (from, to) mean that item to may follow item from; an empty from marks an item
        /// that is allowed with no preceding item of this group.
        /// </summary>
        private IList<KeyValuePair<string, string>> permissionList;

        public string Name { get; private set; }
        public SyntaxTokenCategory Category { get; private set; }
        private IList<string> Items { get { return itemList; } set { itemList = value; } }
        private IList<KeyValuePair<string, string>> PermissionList { get { return permissionList; } set { permissionList = value; } }

        public SyntaxTokenGroup(string name, SyntaxTokenCategory category, OnGroupChangingFunc onGroupChanging) {
            this.Name = name;
            this.Category = category;
            this.Items = new List<string>();
            this.PermissionList = new List<KeyValuePair<string, string>>();
            this.OnGroupChanging += onGroupChanging;
        }

        public SyntaxTokenGroup AddItem(string item) {
            return AddItem(item, true);
        }

        /// <summary>
        /// A standalone item also gets the (empty, item) permission, so the change callback fires
        /// twice for it.
        /// </summary>
        public SyntaxTokenGroup AddItem(string item, bool standaloneItem) {
            if (OnGroupChanging != null) {
                this.OnGroupChanging();
            }
            this.Items.Add(item);
            if (standaloneItem) {
                AddUnidirectionalPermission(string.Empty, item);
            }
            return this;
        }

        public SyntaxTokenGroup AddItems(IList<string> items) {
            foreach (var item in items) {
                AddItem(item);
            }
            return this;
        }

        public bool Contains(string item) {
            return Items.Contains(item);
        }

        public SyntaxTokenGroup AddUnidirectionalPermission(string item1, string item2) {
            if (this.OnGroupChanging != null) {
                this.OnGroupChanging();
            }
            this.PermissionList.Add(new KeyValuePair<string, string>(item1, item2));
            return this;
        }

        /// <summary>
        /// Adds both directions as two separate pairs, firing the change callback twice.
        /// </summary>
        public SyntaxTokenGroup AddBidirectionalPermission(string item1, string item2) {
            AddUnidirectionalPermission(item1, item2);
            AddUnidirectionalPermission(item2, item1);
            return this;
        }

        /// <summary>
        /// If none of tokenNames belongs to this group, appends every item allowed standalone.
        /// Otherwise, for each present item, appends the items not yet present that are permitted
        /// to follow it. For example, after AddItem(static), AddItem(void, false) and permission
        /// (static, void), empty tokenNames yields static and [static] yields void. An item
        /// permitted by several present items is appended once per permitting item.
        /// </summary>
        public void IncludeAllowedItems(IList<string> tokenNames, IList<SyntaxToken> newList) {
            var commonList = new List<string>(tokenNames.Intersect(this.Items));

            if (commonList.Count() == 0) {
                foreach (var item in this.Items) {
                    // KeyValuePair compares both key and value, so only an exact (from, to) pair
                    // matches.
                    if (this.PermissionList.Contains(new KeyValuePair<string, string>(string.Empty, item))) {
                        newList.Add(new SyntaxToken(item, this.Category));
                    }
                }
            }
            else {
                foreach (var commonItem in commonList) {
                    foreach (var item in this.Items) {
                        if (!tokenNames.Contains(item) && this.PermissionList.Contains(new KeyValuePair<string, string>(commonItem, item))) {
                            newList.Add(new SyntaxToken(item, this.Category));
                        }
                    }
                }
            }
        }

        public override bool Equals(object obj) {
            var otherItem = obj as SyntaxTokenGroup;
            if (otherItem == null) return false;
            return string.Equals(this.Name, otherItem.Name);
        }

        public override int GetHashCode() {
            if (Name == null) return base.GetHashCode();
            return Name.GetHashCode();
        }

    }
}
