/*
 * Builds an indented text log of deserialization events in a StringBuilder, which GetLog returns
 * at any time. Each overridden hook appends one line; the updating hooks raise the indent after
 * their line and the updated hooks lower it before theirs, so the work done while an object or
 * item is being updated appears one level deeper. The processed hooks are not overridden and so
 * leave no line.
 */
using System;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.SerializationListeners
{
    /// <summary>
    /// Creates a textual description of the deserialization process.
    /// </summary>
    public class LoggingDeserializationListener : DeserializationListenerBase
    {
        /// <summary>
        /// Spaces per nesting level: at level 2 a line gets 8 leading spaces.
        /// </summary>
        private const int IndentSpaceCount = 4;

        private readonly StringBuilder _log;
        /// <summary>
        /// Current nesting depth; it is never clamped, so every updating call must be matched by an
        /// updated call, otherwise a negative depth makes new string(' ', n) throw.
        /// </summary>
        private int _currentIndent;

        public LoggingDeserializationListener()
        {
            _log = new StringBuilder();
        }

        /// <summary>
        /// Returns everything logged so far without clearing it, so repeated calls return growing
        /// text.
        /// </summary>
        public string GetLog()
        {
            return _log.ToString();
        }

        private void WriteLine(string line, params object[] args)
        {
            // The message is formatted with string.Format and prefixed with the indent, then
            // AppendLine adds the newline: at depth 1, "Object updated." becomes four spaces
            // followed by that text.
            _log.AppendLine(new string(' ', IndentSpaceCount * _currentIndent) + string.Format(line, args));
        }

        public override void OnObjectCreating(ExtensionEntityHandler handler, Type objectType)
        {
            WriteLine("Creating object ...");
        }

        public override void OnObjectCreated(ExtensionEntityHandler handler, object newObject)
        {
            // Logs only the short type name; a null object would throw at GetType.
            WriteLine("Object of type '{0}' created.", newObject.GetType().Name);
        }

        public override void OnObjectAssigning(ExtensionEntityHandler handler, object target, string propertyName, object obj)
        {
            WriteLine("Assigning object to property named '{0}' ...", propertyName);
        }

        public override void OnObjectAssigned(ExtensionEntityHandler handler, object target, string propertyName, object obj)
        {
            WriteLine("Object assigned.");
        }

        public override void OnObjectUpdating(ExtensionEntityHandler handler, object obj)
        {
            WriteLine("Updating object ...");
            // Incrementing after writing keeps the "Updating" line at the outer level while the
            // nested lines go one deeper.
            _currentIndent++;
        }

        public override void OnObjectUpdated(ExtensionEntityHandler handler, object obj)
        {
            // Decrementing before writing puts "Object updated." at the same depth as its matching
            // "Updating object ..." line.
            _currentIndent--;
            WriteLine("Object updated.");
        }

        public override void OnEnumerableItemCreating(ExtensionEntityHandler handler, Type enumerableItemType)
        {
            WriteLine("Creating list item ...");
        }

        public override void OnEnumerableItemCreated(ExtensionEntityHandler handler, object createdItem)
        {
            WriteLine("List item of type '{0}' created.", createdItem.GetType().Name);
        }

        public override void OnEnumerableItemAssigning(ExtensionEntityHandler handler, object target, string propertyName, object newItem)
        {
            WriteLine("Assigning list item to property named '{0}' ...", propertyName);
        }

        public override void OnEnumerableItemAssigned(ExtensionEntityHandler handler, object target, string propertyName, object newItem)
        {
            WriteLine("List item assigned.");
        }

        public override void OnEnumerableItemUpdating(ExtensionEntityHandler handler, object enumerableItem)
        {
            WriteLine("Updating list item ...");
            // Same ordering as for objects, so item updates nest inside any enclosing object
            // update.
            _currentIndent++;
        }

        public override void OnEnumerableItemUpdated(ExtensionEntityHandler handler, object enumerableItem)
        {
            _currentIndent--;
            WriteLine("List item updated.");
        }
    }
}
