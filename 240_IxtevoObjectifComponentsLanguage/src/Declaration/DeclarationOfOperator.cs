/*
 * Keeps an operator declaration as type, name, parameters and modifier selections, and converts it
 * to and from source text. Parse reads these parts from the operator grammar's tree walker.
 * InternalToString builds a new walker from the current values and asks the language to generate
 * text from it. Each property setter raises a DeclarationAsString change so that views showing the
 * rendered text update.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
    using System.Collections.Generic;
    using LanguageCommon;
    using LanguageCommon.Const;
    using LanguageCommon.Parser;

    public class DeclarationOfOperator : Declaration
    {

        #region Konstruktoren

        public DeclarationOfOperator(ILanguage language, IList<string> systemTypes) : base(LanguageElementType.OPERATOR_DECLARATION, language, systemTypes) { }

        #endregion

        #region Properties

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
        /// Follows a semantic rename only while Name equals the old semantic name, with null
        /// treated as empty. A null new name becomes empty.
        /// </summary>
        protected override void SemanticNameChanged(string oldName, string newName)
        {
            if (string.Equals(oldName ?? string.Empty, Name ?? string.Empty))
                Name = newName ?? string.Empty;
        }

        protected override bool Parse(string declaration)
        {
            Antlr.Runtime.Tree.ITree tree = null;
            // Only the operator grammar is tried. When parsing fails or the type is unsupported,
            // every property keeps its previous value.
            bool parsed = Language.KnowsElementsOfType(LanguageElementType) && ((ILanguageInternal)Language).Parse(LanguageElementType, declaration?.Trim(), out tree) && tree != null;

            if (parsed)
            {
                OperatorDeclTreeWalker walker = new OperatorDeclTreeWalker(tree, Language);
                IList<string> visibilities = new List<string>();
                IList<string> specifiers = new List<string>();

                foreach (string modifier in walker.Modifiers)
                {
                    if (Visibilities.ContainsModifier(modifier))
                        visibilities.Add(modifier);
                    else if (Specifiers.ContainsModifier(modifier))
                        specifiers.Add(modifier);
                }
                // Selections are replaced with the visibilities and specifiers recognised among
                // the parsed modifiers, and all other modifiers are dropped.
                Visibilities.SelectedBitmask = Visibilities.ToBitmask(visibilities);
                Specifiers.SelectedBitmask = Specifiers.ToBitmask(specifiers);

                Type = walker.Type;
                Name = walker.Name;
                Parameters = walker.Parameters;
            }

            return parsed;
        }

        protected override string InternalToString()
        {
            OperatorDeclTreeWalker walker = new OperatorDeclTreeWalker(null, Language);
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
            // Trimming removes surrounding whitespace before splitting. For example, "public" and
            // "static" become "public static" and then the two modifiers public and static.
            walker.Modifiers = modifiers.Trim().Split(' ');
            walker.Parameters = Parameters;
            string result = string.Empty;
            // Generation errors are swallowed, and whatever text result holds is trimmed and
            // returned.
            try { ((ILanguageInternal)Language).Generate(LanguageElementType, walker.Tree, out result); } catch { }
            return result.Trim();
        }

        #endregion

    }
}
