/*
 * Holds the outcome of a run: a success flag plus result and error lines, exposed both as
 * read-only lists and as newline-joined strings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Melmeto.Common.Extensions;

namespace Melmeto.Common
{
	public sealed class ExecutionResult
	{
		private readonly IList<string> m_Errors;
		private readonly IList<string> m_Results;

		public ExecutionResult(bool success, IList<string> result, IList<string> errors)
		{
			Success = success;
			// ReadOnlyCollection wraps the passed lists without copying them, so later changes by
			// the caller still show, and a null list throws ArgumentNullException.
			m_Results = new ReadOnlyCollection<string>(result);
			m_Errors = new ReadOnlyCollection<string>(errors);
		}

		public IList<string> ErrorList
		{
			get
			{
				return m_Errors;
			}
		}

		public string Errors
		{
			get
			{
				return m_Errors.Join(Environment.NewLine);
			}
		}

		public string Result
		{
			get
			{
				return m_Results.Join(Environment.NewLine);
			}
		}

		public IList<string> Results
		{
			get
			{
				return m_Results;
			}
		}

		public bool Success
		{
			get;
			private set;
		}
	}
}
