using System;
using System.ComponentModel;

namespace Melmeto.Diagnostics
{
	public static class Extensions
	{
		/// <summary>
		/// Writes the exception with an optional custom message.
		/// </summary>
		/// <param name="exception">The exception.</param>
		/// <param name="message">The message.</param>
		public static void Log(this Exception exception, string message = null)
		{
			// A null message makes the entry start with two line breaks, followed by the exception
			// text.
			Operation.WriteException(message, exception);
		}

		/// <summary>
		/// Writes an error entry to the event log.
		/// </summary>
		/// <param name="string">The string.</param>
		/// <param name="eventCode">The event code.</param>
		public static void Error(this string @string, int? eventCode = null)
		{
			// A null eventCode falls back to the library's default error event ID.
			Operation.WriteError(@string, eventCode);
		}

		/// <summary>
		/// Writes an warning entry to the event log.
		/// </summary>
		/// <param name="string">The string.</param>
		/// <param name="eventCode">The event code.</param>
		public static void Warn(this string @string, int? eventCode = null)
		{
			Operation.WriteWarning(@string, eventCode);
		}

		/// <summary>
		/// Log the string to the event log as an Information entry.
		/// </summary>
		/// <param name="string"></param>
		public static void Log(this string @string)
		{
			Operation.WriteInfo(@string);
		}

		/// <summary>
		/// Logs the property names and values of the object into the event log.
		/// </summary>
		/// <param name="object">The object.</param>
		/// <param name="source">The source.</param>
		public static void LogProps(this object @object, string source = null)
		{
			// A null object writes no entry at all.
			if (@object == null) return;
			var className = TypeDescriptor.GetClassName(@object); 
			var hashCode = @object.GetHashCode(); 
			// The caption reads like "{ className = Foo, hashCode = 42 }". Disposing writes all
			// properties as one Information entry.
			using (var op = new Operation(new { className, hashCode }.ToString()))
			{
				foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(@object)) 
				{ 
					var name = descriptor.Name; 
					var value = string.Empty; 
					try 
					{ 
						var objValue = descriptor.GetValue(@object); 
						if (objValue != null) 
							value = objValue.ToString(); 
					} 
					catch (Exception ex) 
					{ 
						// A throwing getter records its message as the value instead of aborting
						// the listing.
						value = ex.Message; 
					}
					op.Info("\t" + new { name, value });
				}
			}
		}
	}
}
