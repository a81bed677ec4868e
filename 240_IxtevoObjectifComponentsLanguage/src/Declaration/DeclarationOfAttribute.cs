/*
 * Represents a field or constant declaration as editable parts and converts between those parts
 * and source text using the language's parser and generator. Parse tries the field grammar first
 * and the constant grammar second. IsConstant records which grammar succeeded, and IsValid and
 * InternalToString use it to pick that element type again. Parsed modifiers are sorted into the
 * Visibilities and Specifiers selections. Type, name and initializer are copied into properties
 * whose setters raise DeclarationAsString changes, and generation builds a fresh tree walker from
 * those values.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
    using System.Collections.Generic;
    using LanguageCommon;
    using LanguageCommon.Const;
    using LanguageCommon.Parser;

    public class DeclarationOfAttribute : Declaration
    {

        #region Konstruktoren

        public DeclarationOfAttribute(ILanguage language, IList<string> systemTypes) : base(LanguageElementType.FIELD_DECLARATION, language, systemTypes) { }

        #endregion

        #region Properties

        /// <summary>
        /// Set only by Parse: false after a field parse, true after a constant parse. A failed
        /// parse leaves it unchanged.
        /// </summary>
        public bool IsConstant { get; private set; }

        /// <summary>
        /// Changing the type raises notifications for both Type and the rendered
        /// DeclarationAsString.
        /// </summary>
        public TypeTreeWalker Type
        {
            get { return type; }
            set
            {
                type = value;
                FirePropertyChanged("Type");
                FirePropertyChanged("DeclarationAsString");
            }
        }
        private TypeTreeWalker type;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                FirePropertyChanged("DeclarationAsString");
            }
        }
        /// <summary>
        /// Starts empty so that SemanticNameChanged has a value to compare against before any
        /// parse.
        /// </summary>
        private string name = string.Empty;

        public string Init
        {
            get { return init; }
            set
            {
                init = value;
                FirePropertyChanged("DeclarationAsString");
            }
        }
        private string init = string.Empty;

        #endregion

        #region Implementation of Declaration

        /// <summary>
        /// Valid only with a non-empty semantic name and when the trimmed visible text parses under
        /// the grammar chosen by the last successful Parse.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                if (!IsConstant)
                {
                    return !string.IsNullOrEmpty(SemanticName) && Language.Parse(LanguageElementType, VisibleText?.Trim());
                }

                return !string.IsNullOrEmpty(SemanticName) && Language.Parse(LanguageElementType.INTERN_CONSTANT_DECLARATION, VisibleText?.Trim());
            }
        }

        /// <summary>
        /// Follows a semantic rename only while Name still equals the identifier form of the old
        /// semantic name, so a name edited by hand is kept. A null Name compares as empty.
        /// </summary>
        protected override void SemanticNameChanged(string oldName, string newName)
        {
            if (Language.ToIdentifier(LanguageElementType, oldName).Equals(Name ?? string.Empty))
            {
                Name = Language.ToIdentifier(LanguageElementType, newName);
            }
        }

        protected override bool Parse(string declaration)
        {
            Antlr.Runtime.Tree.ITree tree = null;
            // Succeeds only when the language supports the element type, the parser accepts the
            // trimmed text and a tree comes back. Short-circuiting skips parsing when the type is
            // unsupported.
            bool parsed = Language.KnowsElementsOfType(LanguageElementType) && ((ILanguageInternal)Language).Parse(LanguageElementType, declaration?.Trim(), out tree) && tree != null;

            if (parsed)
            {
                IsConstant = false;
                FieldDeclTreeWalker walker = new FieldDeclTreeWalker(tree, Language);
                IList<string> visibilities = new List<string>();
                IList<string> specifiers = new List<string>();

                // Each modifier goes to Visibilities if that set knows it, otherwise to Specifiers
                // if that set knows it; a modifier neither set knows is dropped.
                foreach (string modifier in walker.Modifiers)
                {
                    if (Visibilities.ContainsModifier(modifier))
                        visibilities.Add(modifier);
                    else if (Specifiers.ContainsModifier(modifier))
                        specifiers.Add(modifier);
                }
                // Selections are replaced, not merged, so modifiers from an earlier parse do not
                // survive.
                Visibilities.SelectedBitmask = Visibilities.ToBitmask(visibilities);
                Specifiers.SelectedBitmask = Specifiers.ToBitmask(specifiers);

                Type = walker.Type;
                Name = walker.Name;
                Init = walker.Init;
            }
            else
            {
                // Reset because the failed field attempt may have written to the out variable.
                tree = null;
                // Support is checked for CONSTANT_DECLARATION while the text is parsed as
                // INTERN_CONSTANT_DECLARATION. If this also fails, every property keeps its
                // previous value.
                parsed = Language.KnowsElementsOfType(LanguageElementType.CONSTANT_DECLARATION) && ((ILanguageInternal)Language).Parse(LanguageElementType.INTERN_CONSTANT_DECLARATION, declaration?.Trim(), out tree) && tree != null;
                if (parsed)
                {
                    IsConstant = true;
                    ConstantDeclTreeWalker walker = new ConstantDeclTreeWalker(tree, Language);
                    IList<string> visibilities = new List<string>();
                    IList<string> specifiers = new List<string>();

                    foreach (string modifier in walker.Modifiers)
                    {
                        if (Visibilities.ContainsModifier(modifier))
                            visibilities.Add(modifier);
                        else if (Specifiers.ContainsModifier(modifier))
                            specifiers.Add(modifier);
                    }
                    Visibilities.SelectedBitmask = Visibilities.ToBitmask(visibilities);
                    Specifiers.SelectedBitmask = Specifiers.ToBitmask(specifiers);

                    Type = walker.Type;
                    Name = walker.Name;
                    Init = walker.Init;
                }
            }

            return parsed;
        }

        protected override string InternalToString()
        {
            if (!IsConstant)
            {
                FieldDeclTreeWalker walker = new FieldDeclTreeWalker(null, Language);
                // Modifier text is the visibility, then a space only when both parts are
                // non-empty, then the specifiers. For example, "public" and "static" give "public
                // static", which the split turns back into two modifiers.
                string modifiers = string.Empty;
                modifiers += Visibilities;
                if (Specifiers.ToString() != string.Empty)
                {
                    if (modifiers != string.Empty)
                        modifiers += " ";
                    modifiers += Specifiers;
                }

                walker.Name = Name;
                walker.Type = Type;
                walker.Modifiers = modifiers.Split(' ');
                walker.Init = Init;
                string result = null;
                // Generation errors are swallowed, so a declaration that cannot be generated
                // renders as an empty string instead of throwing.
                try { ((ILanguageInternal)Language).Generate(LanguageElementType, walker.Tree, out result); } catch { }
                return result ?? string.Empty;
            }
            else
            {
                ConstantDeclTreeWalker walker = new ConstantDeclTreeWalker(null, Language);
                string modifiers = string.Empty;
                modifiers += Visibilities;
                if (Specifiers.ToString() != string.Empty)
                {
                    if (modifiers != string.Empty)
                        modifiers += " ";
                    modifiers += Specifiers;
                }
                walker.Name = Name;
                walker.Type = Type;
                walker.Modifiers = modifiers.Split(' ');
                walker.Init = Init;
                string result = null;
                try { ((ILanguageInternal)Language).Generate(LanguageElementType.INTERN_CONSTANT_DECLARATION, walker.Tree, out result); } catch { }
                return result ?? string.Empty;
            }
        }

        #endregion

    }
}
