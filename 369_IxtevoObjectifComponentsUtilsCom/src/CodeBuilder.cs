/*
 * Accumulates generated source text for one named code field of a model code object and writes it
 * back on FlushCode. Init selects or creates the field and must run before any other member.
 * AddLine, AddEmptyLine, OpenBlock, CloseBlock and OpenEditableCodeBlock share one rule: a CRLF is
 * written before an entry only when the buffer already holds something, so the text never starts
 * with a line break. Indentation is one tab per open block.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text;

using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Assert = Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert;

namespace Ixtevo.Objectif.Components.UtilsComponent.ModelTransformationUtils
{
  public class CodeBuilder
  {
    private short _indentLevel;
    private string _indent;
    private StringBuilder _content;
    /// <summary>
    /// True until the first entry; decides whether a CRLF separator precedes the next line.
    /// </summary>
    private bool _isEmpty = true;
    private Entities.INamedCode _namedCode;
    private Entities.ICode _code;
    private bool _fieldIsNew;
    /// <summary>
    /// When set, OpenBlock puts the opening brace at the end of the current line instead of on its
    /// own line.
    /// </summary>
    private bool _useSunStyle;
    private const string CRLF = "\r\n";

    public string Content
    {
      get
      {
        return _content.ToString();
      }
    }
    public Entities.INamedCode NamedCode
    {
      get
      {
        return _namedCode;
      }
    }
    public bool IsEmpty
    {
      get
      {
        return _isEmpty;
      }
    }
    /// <summary>
    /// True only for non-empty content whose first non-whitespace text is the "//$$$(replacable)"
    /// marker; TrimStart(null) trims whitespace.
    /// </summary>
    public bool IsReplacable
    {
      get
      {
        if (IsEmpty)
        {
          return false;
        }
        else
        {
          return (Content.TrimStart(null).StartsWith("//$$$(replacable)"));
        }
      }
    }
    public bool FieldIsNew
    {
      get
      {
        return _fieldIsNew;
      }
    }
    public bool SunStyle
    {
      get
      {
        return _useSunStyle;
      }
      set
      {
        _useSunStyle = value;
      }
    }

    public void Init(Entities.ICode codeObject, string codeFieldName)
    {
      Init(codeObject, codeFieldName, false);
    }

    /// <summary>
    /// The field is matched by exact name, first match wins. Existing text is loaded into the
    /// buffer only when keepContentIfExists is set and the text is non-empty; otherwise the builder
    /// starts empty and the next FlushCode overwrites the field. FieldIsNew is true only when the
    /// field had to be created.
    /// </summary>
    public void Init(Entities.ICode codeObject, string codeFieldName, bool keepContentIfExists)
    {
      // Init settings
      _code = codeObject;
      _indentLevel = 0;
      _indent = "";

      // Look through list of named code fields to find the requested one.
      _namedCode = codeObject.NamedCodes.FirstOrDefault(code => code.Name == codeFieldName);
      if (_namedCode == null)
      {
        // no such field, create an empty one and an empty buffer
        _namedCode = codeObject.CreateNamedCode(codeFieldName, false);
        _content = new StringBuilder(500);
        _isEmpty = true;
        _fieldIsNew = true;
      }
      else
      {
        // got the existing code field
        // initialize content buffer with existing code field content
        if (keepContentIfExists)
        {
          if ((_namedCode.String).Length > 0)
          {
            _content = new StringBuilder(_namedCode.String);
            _isEmpty = false;
          }
          else
          {
            _content = new StringBuilder(500);
            _isEmpty = true;
          }
        }
        else
        {
          _content = new StringBuilder(500);
          _isEmpty = true;
        }
        _fieldIsNew = false;
      }
    }

    public void IncrIndent()
    {
      _indentLevel++;
      _indent += "\t";
    }

    /// <summary>
    /// Never goes below zero; since the indent is all tabs, its prefix of length _indentLevel is
    /// the new indent.
    /// </summary>
    public void DecrIndent()
    {
      if (_indentLevel > 0)
      {
        _indentLevel--;
        _indent = _indent.Substring(0, _indentLevel);
      }
    }

    public void AddLine(string line)
    {
      if (!_isEmpty)
        _content.Append(CRLF);
      else
        _isEmpty = false;
      _content.Append(_indent + line);
    }

    /// <summary>
    /// Appends raw text with no separator or indent; null or empty input leaves the empty flag
    /// unchanged.
    /// </summary>
    public void AddCode(string code)
    {
      if (code == null) return;
      if (code.Length == 0) return;
      _content.Append(code);
      if (_isEmpty)
      {
        _isEmpty = false;
      }
    }

    public void AddEmptyLine()
    {
      if (!_isEmpty)
        _content.Append(CRLF);
      else
        _isEmpty = false;
    }

    /// <summary>
    /// Default style at level 1 after a line: CRLF, one tab and "{", then the level becomes 2. In
    /// Sun style " {" is appended to the current line with no line break.
    /// </summary>
    public void OpenBlock()
    {
      if (_useSunStyle)
      {
        _content.Append(" {");
      }
      else
      {
        if (!_isEmpty)
          _content.Append(CRLF);
        else
          _isEmpty = false;
        _content.Append(_indent + "{");
      }
      IncrIndent();
    }

    /// <summary>
    /// Outdents before writing, so the brace lines up with its matching OpenBlock.
    /// </summary>
    public void CloseBlock()
    {
      if (!_isEmpty)
        _content.Append(CRLF);
      else
        _isEmpty = false;
      DecrIndent();
      _content.Append(_indent + "}");
    }

    /// <summary>
    /// Writes the whole buffer into the field, replacing its text, then clears the buffer.
    /// </summary>
    public void FlushCode()
    {
      _namedCode.String = _content.ToString();
      _content.Length = 0;
    }

    /// <summary>
    /// Emits only the line separator, so the following text starts without indent.
    /// </summary>
    public void OpenEditableCodeBlock()
    {
      if (!_isEmpty)
        _content.Append(CRLF);
      else
        _isEmpty = false;
    }

    /// <summary>
    /// Both arguments are required; removes the first named code with that name and does nothing
    /// when none exists.
    /// </summary>
    public static void RemoveCodeField(Entities.ICode code, string codeFieldName)
    {
      Assert.RejectWithException.IfNull(code, "Parameter code must not be null.");
      Assert.RejectWithException.IfNull(codeFieldName, "Parameter codeFieldName must not be null");

      Entities.INamedCode toBeRemoved = code.NamedCodes.FirstOrDefault(nc => (nc.Name == codeFieldName));
      if (toBeRemoved != null)
      {
        toBeRemoved.Remove();
      }
    }
  }
}
