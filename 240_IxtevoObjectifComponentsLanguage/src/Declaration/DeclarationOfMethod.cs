/*
 * Holds a method or operator declaration as a parsed tree walker and regenerates its text from
 * that walker. Parse tries the method grammar first and the operator grammar second, storing the
 * matching walker in Walker. The walker's runtime type then decides IsMethod, IsOperator and
 * IsPartial, and which element type IsValid and InternalToString use. The parsed tree is kept, and
 * only its modifiers are rewritten before generation. Semantic renames are written straight into
 * the walker.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageClient.Declaration
{
    using System.Collections.Generic;
    using LanguageCommon;
    using LanguageCommon.Const;
    using LanguageCommon.Parser;

    public class DeclarationOfMethod : Declaration
    {

        #region Konstruktoren

        public DeclarationOfMethod(ILanguage language, IList<string> systemTypes) : base(LanguageElementType.INTERN_METHOD_DECLARATION, language, systemTypes) { }

        #endregion

        #region Properties

        /// <summary>
        /// Both are false while Walker is null.
        /// </summary>
        public bool IsMethod => Walker is MethodDeclTreeWalker;

        public bool IsOperator => Walker is OperatorDeclTreeWalker;

        #endregion

        #region Implementation of Declaration

        /// <summary>
        /// Without a walker IsMethod is false, so the operator grammar is used. Any exception from
        /// parsing reports the declaration as invalid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                try
                {
                    if (IsMethod)
                        return !string.IsNullOrEmpty(SemanticName) && Language.Parse(LanguageElementType, VisibleText?.Trim());
                    else
                        return !string.IsNullOrEmpty(SemanticName) && Language.Parse(LanguageElementType.INTERN_OPERATOR_DECLARATION, VisibleText?.Trim());
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Renames the walker only while its current name equals the old semantic name, with null
        /// treated as empty; any other name is left alone.
        /// </summary>
        protected override void SemanticNameChanged(string oldName, string newName)
        {
            if (Walker == null)
                return;
            if (string.Equals(oldName ?? string.Empty, ((ITreeWalkerNameProperty)Walker).Name ?? string.Empty))
                ((ITreeWalkerNameProperty)Walker).Name = newName;
        }

        protected override bool Parse(string declaration)
        {
            Antlr.Runtime.Tree.ITree tree = null;
            // Method parsing is attempted only if the language supports METHOD_DECLARATION. The
            // text itself is parsed as INTERN_METHOD_DECLARATION, the element type given to the
            // base.
            bool parsed = Language.KnowsElementsOfType(LanguageElementType.METHOD_DECLARATION) && ((ILanguageInternal)Language).Parse(LanguageElementType, declaration?.Trim(), out tree) && tree != null;

            if (parsed)
            {
                Walker = new MethodDeclTreeWalker(tree, Language);
                IList<string> visibilities = new List<string>();
                IList<string> specifiers = new List<string>();

                foreach (string modifier in ((ITreeWalkerModifiersProperty)Walker).Modifiers)
                {
                    if (Visibilities.ContainsModifier(modifier))
                        visibilities.Add(modifier);
                    else if (Specifiers.ContainsModifier(modifier))
                        specifiers.Add(modifier);
                }
                // Both selections are replaced by the modifiers recognised in the parse, and
                // modifiers neither set knows are dropped.
                Visibilities.SelectedBitmask = Visibilities.ToBitmask(visibilities);
                Specifiers.SelectedBitmask = Specifiers.ToBitmask(specifiers);
            }
            else if (Language.KnowsElementsOfType(LanguageElementType.OPERATOR_DECLARATION))
            {
                // This fallback runs only when the language supports OPERATOR_DECLARATION. If it
                // is skipped or fails, parsed stays false and Walker keeps its previous value.
                tree = null;
                parsed = ((ILanguageInternal)Language).Parse(LanguageElementType.INTERN_OPERATOR_DECLARATION, declaration?.Trim(), out tree) && tree != null;
                if (parsed)
                {
                    Walker = new OperatorDeclTreeWalker(tree, Language);
                    IList<string> visibilities = new List<string>();
                    IList<string> specifiers = new List<string>();

                    foreach (string modifier in ((ITreeWalkerModifiersProperty)Walker).Modifiers)
                    {
                        if (Visibilities.ContainsModifier(modifier))
                            visibilities.Add(modifier);
                        else if (Specifiers.ContainsModifier(modifier))
                            specifiers.Add(modifier);
                    }
                    Visibilities.SelectedBitmask = Visibilities.ToBitmask(visibilities);
                    Specifiers.SelectedBitmask = Specifiers.ToBitmask(specifiers);
                }
            }

            return parsed;
        }

        protected override string InternalToString()
        {
            // Starts empty so that a declaration without a walker renders as an empty string.
            string result = string.Empty;
            if (Walker != null)
            {
                string modifiers = string.Empty;
                modifiers += Visibilities;
                if (Specifiers.ToString() != string.Empty)
                {
                    if (modifiers != string.Empty)
                        modifiers += " ";
                    modifiers += Specifiers;
                }

                ((ITreeWalkerModifiersProperty)Walker).Modifiers = modifiers.Split(' ');
                // Modifiers are written into the stored walker before generation, so its tree is
                // changed in place. Generation errors are swallowed.
                try { ((ILanguageInternal)Language).Generate(IsMethod ? LanguageElementType : LanguageElementType.INTERN_OPERATOR_DECLARATION, Walker.Tree, out result); } catch { }
            }

            return result.Trim();
        }

        #endregion

        #region Properties
        /// <summary>
        /// True only for a method walker that reports itself partial; an operator walker always
        /// gives false.
        /// </summary>
        public bool IsPartial => Walker != null && Walker is MethodDeclTreeWalker && ((MethodDeclTreeWalker)Walker).IsPartial;

        #endregion

    }
}
