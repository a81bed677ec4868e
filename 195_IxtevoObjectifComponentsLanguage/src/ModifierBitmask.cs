/*
 * Manages named modifiers, each with a bitmask, and one selected bitmask that must pass a
 * combination check: a whitelist of exact allowed bitmasks or a blacklist of forbidden ones.
 * ModifierCombination passes its own GetCanBeSelected, GetIsSelected and SetIsSelected to each
 * ModifierBitmaskItem it creates, so a UI bound to an item reads and writes the shared selection,
 * and items get PropertyChanged after each change. Reading AllModifierCombinations switches from
 * toggling single modifiers to picking whole whitelisted combinations. Two adapter classes
 * subscribe to OnSelectionChanged to persist the selection as one bitmask or as one boolean per
 * modifier name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon
{
    /// <summary>
    /// One selectable modifier or combination whose selection state lives in the owner and is
    /// reached through the three callbacks; a null callback makes the getter read false or the
    /// setter do nothing.
    /// </summary>
    public class ModifierBitmaskItem : System.ComponentModel.INotifyPropertyChanged
    {
        private string modifier;
        private long bitmask;
        private Func<long, bool> getCanBeSelected;
        private Func<long, bool> getIsSelected;
        private Func<long, bool, bool> setIsSelected;

        public ModifierBitmaskItem(string modifier, long bitmask, Func<long, bool> getCanBeSelected, Func<long, bool> getIsSelected, Func<long, bool, bool> setIsSelected) {
            this.modifier = modifier;
            this.bitmask = bitmask;
            this.getCanBeSelected = getCanBeSelected;
            this.getIsSelected = getIsSelected;
            this.setIsSelected = setIsSelected;
        }

        public string Modifier { get { return modifier; } set { modifier = value; } }
        public long Bitmask { get { return bitmask; } set { bitmask = value; } }
        public bool CanBeSelected { get { return getCanBeSelected == null ? false : getCanBeSelected(bitmask); } }
        public bool IsSelected {
            get {
                return getIsSelected == null ? false : getIsSelected(bitmask);
            }
            set {
                if (setIsSelected != null) setIsSelected(bitmask, value);
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called by the owning combination rather than by the item's own setters, because one
        /// selection change can alter every item's IsSelected and CanBeSelected.
        /// </summary>
        public void FirePropertyChanged(string changedPropertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(changedPropertyName));
            }
        }
    }

    public class ModifierBitmaskList : List<ModifierBitmaskItem>
    {
    }

    public class ModifierCombination
    {
        private ModifierBitmaskList modifiers;
        private IList<long> whitelist;
        private IList<long> blacklist;
        private ModifierCombinationCheck modifierCombinationCheck;
        /// <summary>
        /// Built lazily by AllModifierCombinations; once it is non-null, selection works on whole
        /// combinations instead of single bits.
        /// </summary>
        private ModifierBitmaskList allModifierCombinations;

        /// <summary>
        /// Null means nothing is selected; SelectedBitmask reads it as 0.
        /// </summary>
        private long? selectedBitmask;
        public delegate void OnSelectionChangedFunc();
        public OnSelectionChangedFunc OnSelectionChanged;

        private enum Event
        {
            OnSelectionChanged,
        }

        /// <summary>
        /// In whitelist modes every initial modifier's own bitmask is whitelisted, so each can be
        /// selected alone; items in the passed list keep whatever callbacks they were built with.
        /// </summary>
        public ModifierCombination(ModifierBitmaskList listOfModifiersAndBitmasks, ModifierCombinationCheck modifierCombinationCheck) {
            modifiers = listOfModifiersAndBitmasks;
            if (modifiers == null) modifiers = new ModifierBitmaskList();

            whitelist = new List<long>();
            if (modifierCombinationCheck == ModifierCombinationCheck.UseWhitelist || modifierCombinationCheck == ModifierCombinationCheck.All) {
                foreach (var m in modifiers) {
                    whitelist.Add(m.Bitmask);
                }
            }

            blacklist = new List<long>();
            this.modifierCombinationCheck = modifierCombinationCheck;
        }

        private bool UsesWhitelist => modifierCombinationCheck == ModifierCombinationCheck.UseWhitelist || modifierCombinationCheck == ModifierCombinationCheck.All;

        public void AddModifier(ModifierBitmaskItem modifierAndBitmask) {
            // Contains compares references, so the same item object is not added twice, but a new
            // item with the same values is.
            if (!modifiers.Contains(modifierAndBitmask)) {
                modifiers.Add(modifierAndBitmask);
            }

            if (UsesWhitelist) {
                if (!whitelist.Contains(modifierAndBitmask.Bitmask)) {
                    whitelist.Add(modifierAndBitmask.Bitmask);
                }
            }
        }

        public void AddModifier(string modifier, long bitmask) {
            AddModifier(modifier, bitmask, true);
        }

        /// <summary>
        /// Unlike the overload above, this adds without a duplicate check and binds the new item to
        /// this combination's callbacks. With addToCombinations false, the bitmask stays off the
        /// whitelist, or goes onto the blacklist in blacklist mode, so the modifier cannot be
        /// selected on its own.
        /// </summary>
        public void AddModifier(string modifier, long bitmask, bool addToCombinations) {
            modifiers.Add(new ModifierBitmaskItem(modifier, bitmask, GetCanBeSelected, GetIsSelected, SetIsSelected));

            if (UsesWhitelist && addToCombinations) {
                whitelist.Add(bitmask);
            } else if (modifierCombinationCheck == ModifierCombinationCheck.UseBlacklist && !addToCombinations) {
                blacklist.Add(bitmask);
            }
        }

        /// <summary>
        /// Throws unless the check mode is UseWhitelist or All; this allows multi-bit combinations,
        /// for example 3 for two modifiers with bits 1 and 2.
        /// </summary>
        public void AddCombinationToWhitelist(long bitmask) {
            if (!UsesWhitelist) {
                throw new Exception("Modifier combinations are not checked by whitelist.");
            }

            if (!whitelist.Contains(bitmask)) {
                whitelist.Add(bitmask);
            }
        }

        public void AddCombinationToBlacklist(long bitmask) {
            if (modifierCombinationCheck != ModifierCombinationCheck.UseBlacklist) {
                throw new Exception("Modifier combinations are not checked by blacklist.");
            }

            if (!blacklist.Contains(bitmask)) {
                blacklist.Add(bitmask);
            }
        }

        public ModifierBitmaskList Modifiers {
            get {
                return modifiers;
            }
        }

        /// <summary>
        /// Built once on first read and cached, so whitelist entries added later don't appear. Each
        /// whitelisted bitmask gets a name joining, in list order, every modifier that shares a bit
        /// with it (or zero with zero). With public=1, static=2 and whitelist {1,3}, the entries
        /// are public and public static. Bitmasks whose joined name is empty are left out.
        /// </summary>
        public ModifierBitmaskList AllModifierCombinations {
            get {
                if (!UsesWhitelist) {
                    throw new Exception("Cannot get all modifier combinations if whitelist is not used.");
                }

                if (allModifierCombinations == null) {
                    allModifierCombinations = new ModifierBitmaskList();
                    foreach (var bitmask in this.whitelist) {
                        string modifier = string.Empty;
                        foreach (var m in modifiers) {
                            if ((m.Bitmask & bitmask) != 0 || (m.Bitmask == 0 && bitmask == 0)) {
                                if (!string.IsNullOrEmpty(modifier)) modifier += " ";
                                modifier += m.Modifier;
                            }
                        }
                        modifier = modifier.Trim();
                        var newCombination = new ModifierBitmaskItem(modifier, bitmask, GetCanBeSelected, GetIsSelected, SetIsSelected);
                        if (!string.IsNullOrEmpty(modifier) && !allModifierCombinations.Contains(newCombination)) {
                            allModifierCombinations.Add(newCombination);
                        }
                    }
                }

                return allModifierCombinations;
            }
        }

        public long SelectedBitmask {
            get {
                // Null reads as 0, so callers cannot tell no selection from a selected zero
                // bitmask.
                if (!selectedBitmask.HasValue) return 0;
                return selectedBitmask.Value;
            }
            set {
                // Equal values do nothing and raise no events. A value that fails
                // IsPossibleCombination is stored as null, so setting 2 with whitelist {1,3}
                // clears the selection.
                if (selectedBitmask != value) {
                    selectedBitmask = value;
                    if (selectedBitmask.HasValue && !IsPossibleCombination(selectedBitmask.Value)) {
                        selectedBitmask = null;
                    }

                    // Raised even when validation cleared the value; afterwards every item of the
                    // active list is told to refresh.
                    FireEvents(Event.OnSelectionChanged);
                    NotifyModifierList();
                }
            }
        }

        /// <summary>
        /// In whitelist modes, single-modifier mode accepts a bit only if OR-ing it into the
        /// selection gives an exact whitelist entry. With selection 1 and whitelist {1,3}, item 2
        /// gives 3 and is allowed, while item 4 gives 5 and is not. A selected zero excludes
        /// nonzero items, and a nonzero selection excludes a zero item. In blacklist mode an item
        /// is refused if the combined bits contain every bit of any blacklist entry. Falling
        /// through returns !UsesWhitelist.
        /// </summary>
        private bool GetCanBeSelected(long bitmask) {
            switch (this.modifierCombinationCheck) {
                case ModifierCombinationCheck.All:
                case ModifierCombinationCheck.UseWhitelist:
                    // In combination mode every whitelisted combination stays pickable, because
                    // picking one replaces the selection.
                    if (this.allModifierCombinations != null) {
                        return true;
                    }

                    if (selectedBitmask == 0 && bitmask != 0) {
                        return false;
                    } else if (selectedBitmask.GetValueOrDefault() != 0 && bitmask == 0) {
                        return false;
                    }

                    foreach (var w in this.whitelist) {

                        if ((bitmask | selectedBitmask.GetValueOrDefault()) == w)
                            return true;
                    }
                    break;

                case ModifierCombinationCheck.UseBlacklist:
                    foreach (var b in this.blacklist) {
                        if (((bitmask | selectedBitmask.GetValueOrDefault()) & b) == b)
                            return false;
                    }
                    break;
            }

            return !UsesWhitelist;
        }

        /// <summary>
        /// Combination mode needs an exact match, while single-modifier mode needs only a shared
        /// bit, so selection 3 marks items 1 and 2 as selected.
        /// </summary>
        private bool GetIsSelected(long bitmask) {
            if (this.allModifierCombinations != null) {
                return selectedBitmask == bitmask;
            } else {
                if (!selectedBitmask.HasValue) return false;

                return (selectedBitmask & bitmask) != 0;
            }
        }

        /// <summary>
        /// Backs every item's IsSelected setter; the returned bool is always false and the setter
        /// ignores it.
        /// </summary>
        private bool SetIsSelected(long bitmask, bool isSelected) {
            IList<ModifierBitmaskItem> listWhichHasChanged = null;

            if (this.allModifierCombinations != null) {
                if (isSelected) {
                    this.SelectedBitmask = bitmask;
                }
                else {
                    // Assigns the field directly and raises OnSelectionChanged for this
                    // deselection.
                    this.selectedBitmask = null;
                    FireEvents(Event.OnSelectionChanged);
                }
                listWhichHasChanged = this.allModifierCombinations;
            } else {
                if (isSelected) {
                    // Goes through the property so the widened bitmask is validated; an invalid
                    // result clears the whole selection rather than leaving it as it was.
                    this.SelectedBitmask = selectedBitmask.GetValueOrDefault() | bitmask;
                } else {
                    // Clears the bits directly, so selection 3 minus item 2 gives 1, which is kept
                    // only if it is possible and nonzero and otherwise becomes null.
                    var newBitmask = selectedBitmask.GetValueOrDefault() & ~bitmask;
                    selectedBitmask = newBitmask;
                    if (!IsPossibleCombination(selectedBitmask.GetValueOrDefault())) {
                        selectedBitmask = null;
                    }
                    if (selectedBitmask == 0) {
                        selectedBitmask = null;
                    }

                    FireEvents(Event.OnSelectionChanged);
                }
                listWhichHasChanged = this.modifiers;
            }

            // Refreshes items whose bitmask differs from the new selection; on the select paths
            // the property setter has already notified every item.
            if (listWhichHasChanged != null) {
                foreach (var modifier in listWhichHasChanged) {
                    if (modifier.Bitmask != selectedBitmask) {
                        modifier.FirePropertyChanged("IsSelected");
                        modifier.FirePropertyChanged("CanBeSelected");
                    }
                }
            }

            return false;
        }

        private void FireEvents(params Event[] events) {
            // Handler exceptions are caught and dropped, so they never reach the code that changed
            // the selection.
            if (events.Contains(Event.OnSelectionChanged)) {
                if (this.OnSelectionChanged != null) {
                    try {
                        this.OnSelectionChanged();
                    } catch {
                    }
                }
            }
        }

        private void NotifyModifierList() {
            ModifierBitmaskList list = null;
            if (this.allModifierCombinations != null) {
                list = this.allModifierCombinations;
            } else {
                list = this.modifiers;
            }
            if (list != null) {
                foreach (var modifier in list) {
                    modifier.FirePropertyChanged("IsSelected");
                    modifier.FirePropertyChanged("CanBeSelected");
                }
            }
        }

        /// <summary>
        /// Both modes use exact matching here, whereas GetCanBeSelected tests the blacklist for
        /// contained bits; any other mode gives false.
        /// </summary>
        private bool IsPossibleCombination(long bitmask) {
            switch (modifierCombinationCheck) {
                case ModifierCombinationCheck.All:
                case ModifierCombinationCheck.UseWhitelist:
                    return whitelist.Contains(bitmask);
                case ModifierCombinationCheck.UseBlacklist:
                    return !blacklist.Contains(bitmask);
            }
            return false;
        }

        public bool ContainsModifier(string modifier) {
            foreach (var m in this.modifiers) {
                if (m.Modifier.Equals(modifier, StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive and first match wins; an unknown name gives 0.
        /// </summary>
        public long BitmaskOfModifier(string modifier) {
            foreach (var m in this.modifiers) {
                if (m.Modifier.Equals(modifier, StringComparison.OrdinalIgnoreCase)) {
                    return m.Bitmask;
                }
            }
            return 0;
        }

        /// <summary>
        /// Exact bitmask match, so a combined bitmask resolves only if some item carries it; no
        /// match gives null.
        /// </summary>
        public string ModifierOfBitmask(long bitmask) {
            foreach (var m in this.modifiers) {
                if (m.Bitmask.Equals(bitmask)) {
                    return m.Modifier;
                }
            }
            return null;
        }

        /// <summary>
        /// Unknown names are skipped, so [Public, static] with public=1 and static=2 gives 3.
        /// </summary>
        public long ToBitmask(IList<string> modifiers) {
            long bitmask = 0;
            foreach (var modifier in modifiers) {
                if (ContainsModifier(modifier)) {
                    bitmask |= BitmaskOfModifier(modifier);
                }
            }
            return bitmask;
        }

        public override string ToString() {
            string modifier = string.Empty;
            if (!selectedBitmask.HasValue) return modifier;

            // Visits each of the 64 single bits from 1 upward until the shift overflows to 0, so
            // names appear in bit order; 5 with public=1 and abstract=4 gives public abstract.
            for (long bitmask = 1; bitmask != 0; bitmask <<= 1) {
                if ((bitmask & selectedBitmask) != 0) {
                    if (modifier != string.Empty) modifier += " ";
                    modifier += ModifierOfBitmask(bitmask);
                }
            }
            return modifier;
        }
    }

    /// <summary>
    /// Persists the selection as one bitmask. The constructor applies the stored value before
    /// subscribing, so loading it doesn't call back into onSetBitmask; after that, each change
    /// passes SelectedBitmask, which is 0 when the selection is cleared.
    /// </summary>
    public class ModifierToPersistenceAdapterForBitmask
    {

        public delegate void OnSetBitmaskFunc(long bitmask);

        private ModifierCombination modifierCombination;
        private OnSetBitmaskFunc OnSetBitmask;

        public ModifierToPersistenceAdapterForBitmask(ModifierCombination modifierCombination, long selectedBitmask, OnSetBitmaskFunc onSetBitmask) {
            this.modifierCombination = modifierCombination;
            this.modifierCombination.SelectedBitmask = selectedBitmask;
            this.OnSetBitmask = onSetBitmask;

            this.modifierCombination.OnSelectionChanged += OnSelectionChanged;
        }

        private void OnSelectionChanged() {
            if (this.OnSetBitmask != null) {
                this.OnSetBitmask(this.modifierCombination.SelectedBitmask);
            }
        }
    }

    /// <summary>
    /// Persists the selection as one boolean property per modifier name.
    /// </summary>
    public class ModifierToPersistenceAdapterForProperties
    {
        public delegate bool OnGetPropertyValueFunc(string modifier);
        public delegate void OnSetPropertyValueFunc(string modifier, bool value);

        private ModifierCombination modifierCombination;

        private OnGetPropertyValueFunc OnGetPropertyValue;
        private OnSetPropertyValueFunc OnSetPropertyValue;

        private long previousBitmask;

        public ModifierToPersistenceAdapterForProperties(ModifierCombination modifierCombination, OnGetPropertyValueFunc onGetPropertyValue, OnSetPropertyValueFunc onSetPropertyValue) {
            this.modifierCombination = modifierCombination;
            this.OnGetPropertyValue = onGetPropertyValue;
            this.OnSetPropertyValue = onSetPropertyValue;

            var bitmask = 0L;
            // Builds the initial bitmask from every modifier whose getter returns true; a getter
            // that throws is logged and treated as false.
            foreach (var m in modifierCombination.Modifiers) {
                try {
                    if (OnGetPropertyValue(m.Modifier)) {
                        bitmask |= m.Bitmask;
                    }
                } catch (Exception e) {
                    Console.WriteLine(e.Message);
                }
            }
            modifierCombination.SelectedBitmask = bitmask;
            this.previousBitmask = bitmask;

            // Subscribed after the initial assignment so that loading doesn't write the properties
            // back.
            this.modifierCombination.OnSelectionChanged += OnSelectionChanged;
        }

        private void OnSelectionChanged() {
            var newBitmask = this.modifierCombination.SelectedBitmask;
            // Diffs against the last seen bitmask: previous 3 and new 5 give XOR 6, so bits to
            // turn on are 6&5=4 and bits to turn off are 6&3=2.
            var modifiersToTurnOn = ((previousBitmask ^ newBitmask) & newBitmask);
            var modifiersToTurnOff = ((previousBitmask ^ newBitmask) & previousBitmask);
            // Each changed bit is mapped back to a name through ModifierOfBitmask; a failing
            // setter is ignored so the remaining bits still get written.
            for (long bitmask = 1; bitmask != 0; bitmask <<= 1) {
                if ((modifiersToTurnOn & bitmask) != 0) {
                    try {
                        this.OnSetPropertyValue(this.modifierCombination.ModifierOfBitmask(bitmask), true);
                    } catch {
                        // do nothing
                    }
                }

                if ((modifiersToTurnOff & bitmask) != 0) {
                    try {
                        this.OnSetPropertyValue(this.modifierCombination.ModifierOfBitmask(bitmask), false);
                    } catch {
                        // do nothing
                    }
                }
            }

            this.previousBitmask = newBitmask;
        }
    }
}
