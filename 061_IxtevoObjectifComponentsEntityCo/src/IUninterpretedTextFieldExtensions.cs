using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	public static class IUninterpretedTextFieldExtensions
	{
		/// <summary>
		/// Gets the text from a UninterpretedTextField.
		/// </summary>
		/// <param name="uninterpretedTextField">The UninterpretedTextField.</param>
		/// <returns>The text object or empty string if no text is set.</returns>
		public static String GetText(this IUninterpretedTextField uninterpretedTextField)
		{
			// A field without Code reads as an empty string rather than throwing.
			if (uninterpretedTextField.Code == null)
			{
				return "";
			}
			INamedCode namedCode = uninterpretedTextField.Code.GetNamedCode("Body");
			return (namedCode != null ? namedCode.String : "");
		}

		/// <summary>
		/// Sets the text from a UninterpretedTextField.
		/// </summary>
		/// <param name="uninterpretedTextField">The UninterpretedTextField.</param>
		/// <param name="text">Text of the UninterpretedTextField.</param>
		/// <exception cref="ArgumentException">
		/// If text is null.
		/// </exception>
		public static void SetText(this IUninterpretedTextField uninterpretedTextField, String text)
		{
			if (text == null)
			{
				throw new ArgumentException("text must not be null when setting text value.");
			}

			// Creates the visible "Body" code on first write. A null text is rejected, while an
			// empty string is stored.
			INamedCode namedCode = uninterpretedTextField.GetNamedCode("Body");
			if (namedCode == null)
			{
				namedCode = uninterpretedTextField.CreateNamedCode("Body", false);
			}
			namedCode.String = text;
		}
	}
}
