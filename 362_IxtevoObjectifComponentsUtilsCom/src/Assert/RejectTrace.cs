/*
 * Checks pre- and postconditions with the same overloads as RejectWithException, but a failed
 * check only writes to System.Diagnostics.Trace, and the caller then carries on with its next
 * statement. Every overload evaluates one comparison and, on failure, passes the message to the
 * private WriteLine. WriteLine emits a fixed prefix with the message, then a description of a
 * stack frame. Overloads without a message pass an empty string, so their first trace line is just
 * the prefix. Trace.WriteLine is compiled only when the TRACE symbol is defined, so builds without
 * it still evaluate every check but write nothing.
 */
using System.Diagnostics;

namespace Ixtevo.Objectif.Components.UtilsComponent.CommonUtils.Assert
{
	/// <summary>
	/// Reject class that provides methods to assert pre-/post-conditions.
	/// Violations do not result in exceptions but only write a message to the
	/// standard trace output stream.
	/// </summary>
	public class RejectTrace
	{
		/// <summary>
		/// Writes a line to the Trace stream.
		/// If you use the Trace class' Listeners field to 
		/// specify additional trace output streams, you must call Flush yourself.
		/// </summary>
		private static void WriteLine(string s)
		{
			// StackFrame(true) asks for the file name and line number as well. These are filled in
			// only when debug symbols are available; otherwise the frame text has no location.
			StackFrame sf = new StackFrame(true);
			// String concatenation treats a null message as empty text, so a null message writes
			// the bare prefix and never throws here.
			Trace.WriteLine("Assertion failed: " + s);
			// The frame is written as a separate trace line after the message, so listeners
			// receive two entries per violation.
			Trace.WriteLine(sf.ToString());
		}


		/// <summary>
		/// Always rejects the method.
		/// </summary>
		public static void Always()
		{
			// No condition is involved, so every call produces trace output.
			WriteLine("");
		}


		/// <summary>
		/// Always rejects the method.
		/// </summary>
		public static void Always(string message)
		{
			WriteLine(message);
		}


		/// <summary>
		/// Rejects the method if the condition is 'true'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		public static void IfTrue(bool condition)
		{
			if (condition)
			{
				// With no message the output is the line "Assertion failed: " followed by the
				// frame line.
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the condition is 'true'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		/// <param name="message">An exception message.</param>
		public static void IfTrue(bool condition, string message)
		{
			if (condition)
			{
				// Writes only when the forbidden condition holds. For example, IfTrue(index >=
				// count, "out of range") traces for index 5 and count 5.
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the condition is 'false'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		public static void IfFalse(bool condition)
		{
			// This is the inverse of IfTrue: a false value is the failure. For example,
			// IfFalse(count > 0) traces when count is 0.
			if (!condition)
			{
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the condition is 'false'.
		/// </summary>
		/// <param name="condition">A boolean condition.</param>
		/// <param name="message">An exception message.</param>
		public static void IfFalse(bool condition, string message)
		{
			if (!condition)
			{
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the object instance is 'null'.
		/// </summary>
		/// <param name="o">An object to check for null.</param>
		public static void IfNull(object o)
		{
			// This is a reference comparison with null. A non-nullable value type argument is
			// boxed into an instance, so such calls never trace.
			if (o == null)
			{
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the object instance is 'null'.
		/// </summary>
		/// <param name="o">An object to check for null.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNull(object o, string message)
		{
			if (o == null)
			{
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the object instance is 'NOT null'.
		/// </summary>
		/// <param name="o">An object to check for not null.</param>
		public static void IfNotNull(object o)
		{
			// Traces for any instance passed in, including an empty string or a boxed zero.
			if (o != null)
			{
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the object instance is 'NOT null'.
		/// </summary>
		/// <param name="o">An object to check for not null.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNotNull(object o, string message)
		{
			if (o != null)
			{
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the integer is '0'.
		/// </summary>
		/// <param name="i">An integer to check for zero.</param>
		public static void IfZero(int i)
		{
			// Only exactly zero traces; negative and positive values pass silently.
			if (i == 0)
			{
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the integer is '0'.
		/// </summary>
		/// <param name="i">An integer to check for zero.</param>
		/// <param name="message">An exception message.</param>
		public static void IfZero(int i, string message)
		{
			if (i == 0)
			{
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the long integer is '0'.
		/// </summary>
		/// <param name="l">A long integer to check for zero.</param>
		public static void IfZero(long l)
		{
			// The long overload is chosen when the argument's compile-time type is long. An int
			// argument binds to the int overload instead.
			if (l == 0)
			{
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the long integer is '0'.
		/// </summary>
		/// <param name="l">An long integer to check for zero.</param>
		/// <param name="message">An exception message.</param>
		public static void IfZero(long l, string message)
		{
			if (l == 0)
			{
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the integer is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		public static void IfNotPositive(int i)
		{
			// Uses <= so that zero fails as well as negatives. For example, 0 and -5 trace while 1
			// passes.
			if (i <= 0)
			{
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the integer is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNotPositive(int i, string message)
		{
			if (i <= 0)
			{
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the long integer is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="l">An long integer to check for negativeness.</param>
		public static void IfNotPositive(long l)
		{
			// Same boundary as the int version: 0L traces and 1L passes.
			if (l <= 0)
			{
				WriteLine("");
			}
		}
	

		/// <summary>
		/// Rejects the method if the long integer is not positive (i.e. less than 0^+).
		/// </summary>
		/// <param name="l">An long integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNotPositive(long l, string message)
		{
			if (l <= 0)
			{
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the integer is negative.
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		public static void IfNegative(int i)
		{
			// The comparison is strictly less than zero, so 0 passes and -1 traces.
			if (i < 0)
			{
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the integer is negative.
		/// </summary>
		/// <param name="i">An integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNegative(int i, string message)
		{
			if (i < 0)
			{
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the long integer is negative.
		/// </summary>
		/// <param name="l">A long integer to check for negativeness.</param>
		public static void IfNegative(long l)
		{
			// For a long argument the int literal 0 is promoted to 0L before the comparison.
			if (l < 0)
			{
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the long integer is negative.
		/// </summary>
		/// <param name="l">An long integer to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNegative(long l, string message)
		{
			if (l < 0)
			{
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the floating point number is negative.
		/// </summary>
		/// <param name="f">A floating point number to check for negativeness.</param>
		public static void IfNegative(float f)
		{
			// NaN compares false against 0, and negative zero is not less than 0, so both pass
			// without output; -0.5f traces.
			if (f < 0)
			{
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the floating point number is negative.
		/// </summary>
		/// <param name="f">A floating point number to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNegative(float f, string message)
		{
			if (f < 0)
			{
				WriteLine(message);
			}
		}


		/// <summary>
		/// Rejects the method if the double precision floating point number is negative.
		/// </summary>
		/// <param name="d">A double precision floating point number to check for negativeness.</param>
		public static void IfNegative(double d)
		{
			// Follows the same floating point rules as the float overload: NaN and -0.0 pass,
			// while -1e-300 traces.
			if (d < 0)
			{
				WriteLine("");
			}
		}


		/// <summary>
		/// Rejects the method if the double precision floating point number is negative.
		/// </summary>
		/// <param name="d">A double precision floating point number to check for negativeness.</param>
		/// <param name="message">An exception message.</param>
		public static void IfNegative(double d, string message)
		{
			if (d < 0)
			{
				WriteLine(message);
			}
		}
	}
}
