/*
 * Represents a property or indexer declaration and converts between its source text and editable
 * parts using the language's parser and generator. Parse tries the property grammar first and the
 * indexer grammar second. IsIndexer records which one succeeded, and IsValid and InternalToString
 * use it to pick the matching element type again. Parsed modifiers are sorted into the
 * Visibilities and Specifiers selections. Type and name, plus parameters for indexers, are copied
 * into properties whose setters raise DeclarationAsString changes, and generation builds a fresh
 * tree walker from those values.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
    using System.Collections.Generic;
    using LanguageCommon;
    using LanguageCommon.Const;
    using LanguageCommon.Parser;

    public class DeclarationOfProperty : Declaration
    {

        #region Konstruktoren

        public DeclarationOfProperty(ILanguage language, IList<string> systemTypes) : base(LanguageElementType.INTERN_PROPERTY_DECLARATION, language, systemTypes) { }

        #endregion

        #region Properties

        /// <summary>
        /// Set only by a successful Parse; a failed parse keeps the earlier value.
        /// </summary>
        public bool IsIndexer { get; private set; }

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
        private string name = string.Empty;

        /// <summary>
        /// Used only for indexers. The property branch of Parse leaves it unchanged, and property
        /// generation ignores it.
        /// </summary>
        public IList<ParameterTreeWalker> Parameters
        {
            get { return parameters; }
            set
            {
                parameters = value;
                FirePropertyChanged("DeclarationAsString");
            }
        }
        private IList<ParameterTreeWalker> parameters = new List<ParameterTreeWalker>();

        #endregion

        #region Implementation of Declaration

        /// <summary>
        /// Needs a non-empty semantic name and visible text that parses under the property or
        /// indexer grammar chosen by IsIndexer. Parser exceptions make it false.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                try
                {
                    if (!IsIndexer)
                        return !string.IsNullOrEmpty(SemanticName) && Language.Parse(LanguageElementType, VisibleText?.Trim());
                    else
                        return !string.IsNullOrEmpty(SemanticName) && Language.Parse(LanguageElementType.INTERN_INDEXER_DECLARATION, VisibleText?.Trim());
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Renames only while Name equals the identifier form of the old semantic name, so a
        /// hand-edited name is kept. A null Name compares as empty.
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
            // Support is checked for PROPERTY_DECLARATION while the text is parsed as
            // INTERN_PROPERTY_DECLARATION, the type passed to the base.
            bool parsed = Language.KnowsElementsOfType(LanguageElementType.PROPERTY_DECLARATION) && ((ILanguageInternal)Language).Parse(LanguageElementType, declaration?.Trim(), out tree) && tree != null;
            if (parsed)
            {
                IsIndexer = false;
                PropertyDeclTreeWalker walker = new PropertyDeclTreeWalker(tree, Language);
                IList<string> visibilities = new List<string>();
                IList<string> specifiers = new List<string>();

                foreach (string modifier in walker.Modifiers)
                {
                    if (Visibilities.ContainsModifier(modifier))
                        visibilities.Add(modifier);
                    else if (Specifiers.ContainsModifier(modifier))
                        specifiers.Add(modifier);
                }
                // Selections are replaced, so modifiers from an earlier parse are cleared.
                // Modifiers neither set knows are dropped.
                Visibilities.SelectedBitmask = Visibilities.ToBitmask(visibilities);
                Specifiers.SelectedBitmask = Specifiers.ToBitmask(specifiers);

                Type = walker.Type;
                Name = walker.Name;
            }
            else if (Language.KnowsElementsOfType(LanguageElementType.INDEXER_DECLARATION))
            {
                // This fallback runs only if the language supports INDEXER_DECLARATION. The tree
                // is reset because the failed property attempt may have written to it. If this
                // also fails, all properties keep their values.
                tree = null;
                parsed = ((ILanguageInternal)Language).Parse(LanguageElementType.INTERN_INDEXER_DECLARATION, declaration?.Trim(), out tree) && tree != null;
                if (parsed)
                {
                    IsIndexer = true;
                    IndexerDeclTreeWalker walker = new IndexerDeclTreeWalker(tree, Language);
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
                    Parameters = walker.Parameters;
                }
            }

            return parsed;
        }

        protected override string InternalToString()
        {
            if (!IsIndexer)
            {
                PropertyDeclTreeWalker walker = new PropertyDeclTreeWalker(null, Language);
                // Modifier text joins visibility and specifiers with a space only when both are
                // non-empty. For example, "public" and "virtual" become "public virtual" and are
                // split back into two modifiers.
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
                string result = null;
                // Generation errors are swallowed, and a null result becomes an empty string.
                try { ((ILanguageInternal)Language).Generate(LanguageElementType, walker.Tree, out result); } catch { }
                return result ?? string.Empty;
            }
            else
            {
                IndexerDeclTreeWalker walker = new IndexerDeclTreeWalker(null, Language);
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
                // Only the indexer tree receives the parameter walkers.
                walker.Parameters = Parameters;
                string result = null;
                try { ((ILanguageInternal)Language).Generate(LanguageElementType.INTERN_INDEXER_DECLARATION, walker.Tree, out result); } catch { }
                return result ?? string.Empty;
            }
        }

        #endregion

    }
}
