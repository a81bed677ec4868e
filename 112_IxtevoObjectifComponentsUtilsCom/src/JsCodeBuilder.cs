using System;
using System.Text;

namespace Ixtevo.Objectif.Components.UtilsComponent.WebUtil
{
    /// <summary>
    /// JsCodeBuilder permet de produire un code JavaScript
    /// à partir d'instructions successives.
    /// </summary>
    public class JsCodeBuilder
    {
        #region Membres
        private short         _indentLevel;
        private string        _indent;
        private StringBuilder _content;
        private bool          _fieldIsNew;
        private bool          _isEmpty = true;
        private bool          _useSunStyle;
        private const string  CRLF = "\r\n";
        #endregion /Membres

        #region Propriétés
        /// <summary>
        /// Obtient le code produit sous la forme d'un texte.
        /// </summary>
        public string Content
        {
            get { return _content.ToString(); }
        }

        /// <summary>
        /// Indique si le code produit est vide à ce stade.
        /// </summary>
        public bool IsEmpty
        {
            get { return _isEmpty; }
        }

        public bool FieldIsNew
        {
            get { return _fieldIsNew; }
        }

        /// <summary>
        /// Détermine l'utilisation du style "{" en bout de ligne
        /// et non au début de la suivante lors de l'appel à OpenBlock.
        /// </summary>
        public bool SunStyle
        {
            get { return _useSunStyle; }
            set {_useSunStyle = value;}
        }
        #endregion /Propriétés

        #region Opérations publiques
        /// <summary>
        /// Permet de remettre à blanc le JSCodeBuilder.
        /// </summary>
        /// <remarks>IndentLevel = 0.</remarks>
        public void Init()
        {
            _indentLevel = 0;
            _indent = "";
            // The buffer only exists after Init, so Content and the add methods need Init called
            // first.
            _content = new StringBuilder(500);
            _isEmpty = true;
            _fieldIsNew = true;
            // Init always turns the end-of-line brace style back on, overriding any earlier
            // SunStyle setting.
            _useSunStyle = true;
        }

        /// <summary>
        /// Augmente le niveau d'identation.
        /// </summary>
        public void IncrIndent()
        {
            ++_indentLevel;
            _indent += "\t";
        }

        /// <summary>
        /// Diminue le niveau d'identation.
        /// </summary>
        public void DecrIndent()
        {
            // Closing more blocks than were opened leaves the level at 0 and adds no extra
            // indentation.
            if (_indentLevel > 0)
            {
                --_indentLevel;
                // Keeps the indent string in step with the level: one tab per level, so a level of
                // 2 gives "\t\t".
                _indent = _indent.Substring(0, _indentLevel);
            }
        }

        /// <summary>
        /// Ajoute une ligne de code.
        /// </summary>
        public void AddLine(string line)
        {
            // Line breaks go between lines, never after the last one, so Content has no trailing
            // CRLF.
            if (!_isEmpty)
            {
                _content.Append(CRLF);
            }
            else
            {
                _isEmpty = false;
            }
            _content.Append(String.Concat(_indent, line));
        }

        /// <summary>
        /// Ajoute une ligne vide de code dans le JsCodeBuilder.
        /// </summary>
        public void AddEmptyLine()
        {
            // On an empty builder this only clears the empty flag, so the next line gets a CRLF in
            // front, which produces the blank line.
            if (!_isEmpty)
            {
                _content.Append(CRLF);
            } else {
                _isEmpty = false;
            }
        }

        /// <summary>
        /// Ouvre un bloc de code.
        /// </summary>
        public void OpenBlock()
        {
            if (_useSunStyle)
            {
                // In this style the brace goes on the end of the previous line, so no line break
                // is added and the empty flag is not touched; on an empty builder the text then
                // starts with " {".
                _content.Append(" {");
            }
            else
            {
                if (!_isEmpty)
                {
                    _content.Append(CRLF);
                }
                else
                {
                    _isEmpty = false;
                }
                _content.Append(String.Concat(this._indent, "{"));
            }
            IncrIndent();
        }

        /// <summary>
        /// Ferme un bloc de code.
        /// </summary>
        public void CloseBlock()
        {
            if (!_isEmpty)
            {
                _content.Append(CRLF);
            }
            else
            {
                _isEmpty = false;
            }
            // The level is lowered before the brace is written, so the closing brace lines up with
            // the line that opened the block.
            DecrIndent();
            _content.Append(String.Concat(_indent, "}"));
        }
        #endregion /Opérations publiques
    }
}
