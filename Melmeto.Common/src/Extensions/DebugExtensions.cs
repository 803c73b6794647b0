/*
 * Reads each property that TypeDescriptor reports for an object as a string, and uses the
 * exception message instead when a getter throws. Because of Conditional("DEBUG"), the compiler
 * leaves out calls to it from any code built without the DEBUG symbol.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Melmeto.Common.Extensions
{
	public static class DebugExtensions
	{
		[Conditional("DEBUG")]
		[Obsolete("Replace with Melmeto.Diagnostics extension method 'LogProps' on 'object'")]
		public static void DebugPrintProperties(this object o)
		{
			string className = TypeDescriptor.GetClassName(o);
			int hashCode = o.GetHashCode();

			foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(o))
			{
				string propName = descriptor.Name;
				var value = string.Empty;

				try
				{
					object obj = descriptor.GetValue(o);

					if (obj != null)
					{
						value = obj.ToString();
					}
				}
				catch (Exception exception)
				{
					value = exception.Message;
				}
			}
		}
	}
}
