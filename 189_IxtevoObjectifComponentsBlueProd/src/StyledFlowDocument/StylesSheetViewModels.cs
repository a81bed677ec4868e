/*
 * Models a catalog of named text style sheets for WPF with change notification. Each sheet stores
 * only its own overrides and inherits the rest through a BasedOn chain that ends at the shared,
 * locked BaseStyleSheet. ViewModel supplies the notification plumbing, with setters that skip
 * equal values and can reject a value through a validation function. The catalog creates sheets
 * with unique names, finds them by name or by either caption, and detaches removed ones. A sheet
 * listens to its parent's PropertyChanged and raises the inheritable names again, so bindings on a
 * child follow changes in an ancestor; switching a sheet to the character type clears all its
 * overrides.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.StyledFlowDocument
{
    public abstract class ViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A value equal to the current one (by Equals, so null to null as well) returns without
        /// raising PropertyChanged.
        /// </summary>
        protected virtual void SetPropertyValue<T>(string propertyName, ref T backingField, T value)
        {
            if (Equals(backingField, value))
            {
                return;
            }

            backingField = value;
            NotifyPropertyChanged(propertyName);
        }

        /// <summary>
        /// Equality is tested before validation, so assigning the current value never reaches the
        /// validator. For example, setting Name to its own name passes, although that name is
        /// already in the catalog.
        /// </summary>
        protected virtual void SetPropertyValue<T>(string propertyName, ref T backingField, T value, Func<T, string> validationFunc)
        {
            if (Equals(backingField, value))
            {
                return;
            }

            // A non-null string from the validator is the error message and aborts the change;
            // null accepts the value.
            string result = validationFunc(value);
            if (result != null)
            {
                throw new InvalidOperationException(result);
            }

            // This calls the virtual overload, so an override such as the base-sheet guard in
            // StyleSheetViewModel also applies to validated setters.
            SetPropertyValue(propertyName, ref backingField, value);
        }

        protected void NotifyPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
    }


    public class StyleSheetCatalogViewModel : ViewModel
    {
        private readonly ObservableCollection<StyleSheetViewModel> _stylesSheets = new ObservableCollection<StyleSheetViewModel>();
        private ReadOnlyObservableCollection<StyleSheetViewModel> _stylesSheetsAsReadOnly;

        public ReadOnlyObservableCollection<StyleSheetViewModel> StyleSheets
        {
            // The wrapper is made once, on first access, and shows later additions and removals in
            // the inner collection.
            get { return _stylesSheetsAsReadOnly ?? (_stylesSheetsAsReadOnly = new ReadOnlyObservableCollection<StyleSheetViewModel>(_stylesSheets)); }
        }

        public StyleSheetViewModel DefaultStyleSheet
        {
            // The first sheet created, or null while the catalog is empty.
            get { return _stylesSheets.FirstOrDefault(); }
        }

        public StyleSheetViewModel CreateStyleSheet(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // String == is ordinal and case-sensitive, so "Title" and "title" can both exist.
            if (_stylesSheets.Any(s => s.Name == name))
            {
                throw new ArgumentException("Es gibt bereits eine Vorlage mit diesem Namen.", "name");
            }

            // The new sheet gets this catalog as owner, which ValidateName and ValidateSameCatalog
            // depend on.
            var newStyleSheet = new StyleSheetViewModel(this, name);
            _stylesSheets.Add(newStyleSheet);
            return newStyleSheet;
        }

        public void Remove(StyleSheetViewModel styleSheet)
        {
            if (!_stylesSheets.Remove(styleSheet))
            {
                throw new ArgumentException("Die Vorlage ist nicht im Katalog enthalten.", "styleSheet");
            }

            // The sheet is detached only after a successful removal. A sheet that is not in the
            // catalog throws and keeps its Catalog.
            styleSheet.Catalog = null;
        }

        public StyleSheetViewModel GetStyle(string name)
        {
            StyleSheetViewModel stylesheet;
            if (!TryGetStyle(name, out stylesheet))
            {
                throw new ArgumentException("Es gibt keine Vorlage mit diesem Namen.", "name");
            }

            return stylesheet;
        }

        /// <summary>
        /// The search runs in three passes: an exact Name match beats a German caption match, which
        /// beats a US caption match. Within a pass, the earliest created sheet wins.
        /// </summary>
        public bool TryGetStyle(string nameOrCaption, out StyleSheetViewModel stylesheet)
        {
            stylesheet = StyleSheets.FirstOrDefault(cur => cur.Name == nameOrCaption);
            if (stylesheet == null)
            {
                stylesheet = StyleSheets.FirstOrDefault(cur => cur.CaptionDE == nameOrCaption);
            }
            if (stylesheet == null)
            {
                stylesheet = StyleSheets.FirstOrDefault(cur => cur.CaptionUS == nameOrCaption);
            }

            return stylesheet != null;
        }
    }

    public class StyleSheetViewModel : ViewModel
    {
        /// <summary>
        /// Each nullable or reference field holds only this sheet's own override; null means the
        /// value is inherited from BasedOn.
        /// </summary>
        private System.Windows.Media.FontFamily _fontFamily;
        private double? _fontSize;
        private System.Windows.FontStyle? _fontStyle;
        private Brush _background;
        private Brush _foreground;
        private System.Windows.FontWeight? _fontWeight;
        private System.Windows.FontStretch? _fontStretch;
        private StyleSheetViewModel _basedOn;
        private StyleSheetViewModel _nextParagraphStyle;
        private System.Windows.TextAlignment? _textAlignment;
        private double? _lineHeight;
        private List<System.Windows.TextDecoration> _textDecorations;
        private System.Windows.TextDecorationCollection _externalTextDecorations;

        /// <summary>
        /// A new sheet starts with the base sheet's name and the Character type until these are
        /// changed.
        /// </summary>
        private string _name = "(Base)";
        private StyleSheetType _styleSheetType = StyleSheetType.Character;

        internal string CaptionDE { get; private set; }
        internal string CaptionUS { get; private set; }

        public string Name
        {
            get { return _name; }
            set { SetPropertyValue("Name", ref _name, value, ValidateName); }
        }

        public string Caption
        {
            get { return GetLocalizedCaption(); }
        }

        private string GetLocalizedCaption()
        {
            // The US caption is used first, and Name replaces it only when that caption is exactly
            // the empty string, not null. When the current culture's language is German and the
            // German caption is not the empty string, that caption replaces both.
            string result = CaptionUS;
            if (result == string.Empty)
            {
                result = Name;
            }

            if (Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName.Equals("de", StringComparison.InvariantCultureIgnoreCase) && CaptionDE != string.Empty)
            {
                result = CaptionDE;
            }

            return result;
        }

        public void SetLocalizedCaptions(string captionDE, string captionUS)
        {
            CaptionDE = captionDE;
            CaptionUS = captionUS;
        }

        private string ValidateName(string name)
        {
            string result = null;
            // Rejects any name that is already used in this sheet's catalog.
            if (Catalog.StyleSheets.Any(s => s.Name == name))
            {
                result = "Es gibt bereits eine Vorlage mit diesem Namen.";
            }
            return result;
        }

        /// <summary>
        /// Root of every inheritance chain. Its initializer can use the setters because the static
        /// field is still null while the initializer runs, so the guard in the SetPropertyValue
        /// override does not fire.
        /// </summary>
        public static readonly StyleSheetViewModel BaseStyleSheet = new StyleSheetViewModel(null, "(Base)")
        {
            StyleSheetType = StyleSheetType.Character,
            NextParagraphStyle = null,
            TextAlignment = TextAlignment.Left,
            Background = System.Windows.Media.Brushes.Transparent,
            Foreground = System.Windows.Media.Brushes.Black,
            FontFamily = new System.Windows.Media.FontFamily("Times New Roman"),
            FontSize = 12,
            FontStretch = System.Windows.FontStretches.Normal,
            FontStyle = System.Windows.FontStyles.Normal,
            FontWeight = System.Windows.FontWeights.Normal,
            LineHeight = double.NaN,
            TextDecorations = new System.Windows.TextDecorationCollection(),
        };

        /// <summary>
        /// Names whose notifications are forwarded from the parent and raised on a BasedOn change.
        /// LineHeight, TextDecorations and NextParagraphStyle are not among them.
        /// </summary>
        private static readonly string[] InheritableProperties = 
            new [] { "FontSize", "Foreground", "FontFamily", "FontStyle", "Background", "FontWeight", "FontStretch", "TextAlignment"};

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.Media.FontFamily FontFamily
        {
            // Returns the local override, or else asks the parent, walking up until a sheet has a
            // value. BaseStyleSheet sets all of these, so the walk ends there.
            get { return _fontFamily ?? BasedOn.FontFamily; }
            set { SetPropertyValue("FontFamily", ref _fontFamily, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double FontSize
        {
            get { return _fontSize ?? BasedOn.FontSize; }
            // Any assigned value becomes a local override, even one equal to the inherited value,
            // so later parent changes no longer reach this property.
            set { SetPropertyValue("FontSize", ref _fontSize, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.FontStyle FontStyle
        {
            get { return _fontStyle ?? BasedOn.FontStyle; }
            set { SetPropertyValue("FontStyle", ref _fontStyle, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush Background
        {
            get { return _background ?? BasedOn.Background; }
            set { SetPropertyValue("Background", ref _background, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Brush Foreground
        {
            get { return _foreground ?? BasedOn.Foreground; }
            set { SetPropertyValue("Foreground", ref _foreground, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.FontWeight FontWeight
        {
            get { return _fontWeight ?? BasedOn.FontWeight; }
            set { SetPropertyValue("FontWeight", ref _fontWeight, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.FontStretch FontStretch
        {
            get { return _fontStretch ?? BasedOn.FontStretch; }
            set { SetPropertyValue("FontStretch", ref _fontStretch, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StyleSheetViewModel BasedOn
        {
            // Null only for BaseStyleSheet, marking the chain's end. Any other sheet without an
            // explicit parent inherits from BaseStyleSheet.
            private get { return this == BaseStyleSheet ? null : _basedOn ?? BaseStyleSheet; }
            set 
            {
                // Reference comparison: assigning the same parent again does nothing and
                // subscribes no second time.
                if (_basedOn != value)
                {
                    StyleSheetViewModel oldBasedOn = _basedOn;
                    // A parent from another catalog throws here, before any handler is moved.
                    SetPropertyValue("BasedOn", ref _basedOn, value, ValidateSameCatalog);
                    if (_basedOn != null)
                    {
                        _basedOn.PropertyChanged += OnInheritedPropertyChanged;
                    }
                    if (oldBasedOn != null)
                    {
                        oldBasedOn.PropertyChanged -= OnInheritedPropertyChanged;
                    }

                    // Every inheritable property may now resolve to a different value, so all of
                    // them are announced whether or not they changed.
                    foreach (string inheritableProperty in InheritableProperties)
                    {
                        NotifyPropertyChanged(inheritableProperty);
                    }
                }
            }
        }

        private void OnInheritedPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raises the parent's notification again under the same name, so a change at the top
            // reaches each descendant level by level. A child that overrides the property is
            // notified too.
            if (InheritableProperties.Contains(e.PropertyName))
            {
                NotifyPropertyChanged(e.PropertyName);
            }
        }

        private string ValidateSameCatalog(StyleSheetViewModel stylesheet)
        {
            string result = null;
            // Null and BaseStyleSheet are accepted from anywhere; any other sheet must share this
            // sheet's Catalog reference.
            if (stylesheet != null && stylesheet != BaseStyleSheet && stylesheet.Catalog != Catalog)
            {
                result = "Different Catalog";
            }
            return result;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StyleSheetViewModel NextParagraphStyle
        {
            // Unlike the other inherited values, this one can end as null, since BaseStyleSheet
            // sets none.
            get { return _nextParagraphStyle ?? (BasedOn == null ? null : BasedOn.NextParagraphStyle); }
            set { SetPropertyValue("NextParagraphStyle", ref _nextParagraphStyle, value, ValidateSameCatalog); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.TextAlignment TextAlignment
        {
            get { return _textAlignment ?? BasedOn.TextAlignment; }
            set { SetPropertyValue("TextAlignment", ref _textAlignment, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StyleSheetType StyleSheetType
        {
            get { return _styleSheetType; }
            set 
            { 
                if (_styleSheetType != value)
                {
                    _styleSheetType = value;
                    // Switching to Character wipes all overrides; switching to any other type
                    // keeps them.
                    if (_styleSheetType == StyleSheetType.Character)
                    {
                        ResetToEmptyCharacterStyleSheet();
                    }

                    NotifyPropertyChanged("StyleSheetType"); 
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double LineHeight
        {
            get { return _lineHeight ?? BasedOn.LineHeight; }
            private set { SetPropertyValue("LineHeight", ref _lineHeight, value); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Windows.TextDecorationCollection TextDecorations
        {
            get 
            {
                // Built on the first read from the local list or, if there is none, from the
                // parent's decorations. Later edits to the returned collection are copied into the
                // local list by the Changed handler, which makes them a local override.
                if (_externalTextDecorations == null)
                {
                    _externalTextDecorations = new System.Windows.TextDecorationCollection((IEnumerable<System.Windows.TextDecoration>) _textDecorations ?? BasedOn.TextDecorations);
                    _externalTextDecorations.Changed += (s, e) => SetTextDecorations((System.Windows.TextDecorationCollection) s);
                }
                return _externalTextDecorations;
            }
            set 
            {
                if (value != null)
                {
                    // Stores a copy as the local override, then refills an already returned,
                    // different collection so that code holding it sees the new values.
                    SetTextDecorations(value);
                    if (_externalTextDecorations != null && value != _externalTextDecorations)
                    {
                        var localTextDecorations = _textDecorations.ToList();
                        _externalTextDecorations.Clear();
                        foreach (var textDecoration in localTextDecorations)
                        {
                            _externalTextDecorations.Add(textDecoration);
                        }
                    }
                    return;
                }

                // Null drops the local list and refills an already returned collection from the
                // parent's decorations.
                if (_textDecorations != null)
                {
                    _textDecorations = null;
                    if (_externalTextDecorations != null)
                    {
                        _externalTextDecorations.Clear();
                        foreach (var textDecoration in BasedOn.TextDecorations)
                        {
                            _externalTextDecorations.Add(textDecoration);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reuses the existing list instance when there is one, so its reference does not change.
        /// </summary>
        private void SetTextDecorations(System.Windows.TextDecorationCollection textDecorations)
        {
            var newTextDecorations = textDecorations;
            if (_textDecorations == null)
            {
                _textDecorations = new List<System.Windows.TextDecoration>(newTextDecorations);
            }
            else
            {
                _textDecorations.Clear();
                _textDecorations.AddRange(newTextDecorations);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static System.Windows.Thickness Margin
        {
            // Static, and a new zero thickness on each read.
            get { return new System.Windows.Thickness(); }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StyleSheetCatalogViewModel Catalog { get; set; }

        /// <summary>
        /// A sheet made this way gets its own empty catalog and is not added to it.
        /// </summary>
        public StyleSheetViewModel()
        {
            Catalog = new StyleSheetCatalogViewModel();
        }

        /// <summary>
        /// Used by CreateStyleSheet and for BaseStyleSheet, which has no catalog. The name goes
        /// straight to the field, without validation.
        /// </summary>
        internal StyleSheetViewModel(StyleSheetCatalogViewModel catalog, string name)
        {
            Catalog = catalog;
            _name = name;
        }

        public bool IsBasedOn(StyleSheetViewModel selectedStyle)
        {
            if (selectedStyle == null)
            {
                throw new ArgumentNullException("selectedStyle");
            }

            bool result = false;
            // Walks from this sheet up the parent chain, testing each sheet before moving on, and
            // stops at a match or after BaseStyleSheet. With A based on B, A.IsBasedOn(A) is true
            // on the first step and A.IsBasedOn(B) on the second; every sheet is based on
            // BaseStyleSheet.
            for (StyleSheetViewModel cur = this; result == false && cur != null; result = cur == selectedStyle, cur = cur.BasedOn)
            {
            }

            return result;
        }

        private void ResetToEmptyCharacterStyleSheet()
        {
            // If the type differs from the base sheet's, it is set through the property, whose
            // setter calls back into this method; if the type already matches, every override is
            // cleared.
            if (_styleSheetType != BaseStyleSheet.StyleSheetType)
            {
                StyleSheetType = BaseStyleSheet.StyleSheetType;
            }
            else
            {
                // Makes BaseStyleSheet an explicit parent, which also subscribes to its
                // notifications.
                BasedOn = BaseStyleSheet;
                NextParagraphStyle = null;
                // These nullable fields are cleared through SetPropertyValue directly, because
                // their public setters take non-nullable values.
                SetPropertyValue("TextAlignment", ref _textAlignment, null);
                Background = null;
                Foreground = null;
                FontFamily = null;
                SetPropertyValue("FontSize", ref _fontSize, null);
                SetPropertyValue("FontStretch", ref _fontStretch, null);
                SetPropertyValue("FontStyle", ref _fontStyle, null);
                SetPropertyValue("FontWeight", ref _fontWeight, null);
                SetPropertyValue("LineHeight", ref _lineHeight, null);
                // An empty collection leaves an empty local list, not inherited decorations.
                TextDecorations = new System.Windows.TextDecorationCollection();
            }
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", Name, StyleSheetType);
        }

        protected override void SetPropertyValue<T>(string propertyName, ref T backingField, T value)
        {
            // Tested before the equality check, so any change on BaseStyleSheet throws, even one
            // with its current value.
            if (this == BaseStyleSheet)
            {
                throw new InvalidOperationException("Can't change base style sheet.");
            }

            base.SetPropertyValue(propertyName, ref backingField, value);
        }
    }
}
