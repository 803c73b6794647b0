/*
 * Wraps an XPO data store so the mouse pointer shows a wait cursor during every select, modify and
 * schema update. Each call is passed unchanged to the nested store. The finally blocks reset the
 * pointer to the default cursor even when the nested call throws.
 */
using System.Windows.Forms;

using DevExpress.Xpo.DB;

namespace Melmeto.Capabilities.MailRules.ImageAnalyzer.Persistance
{
	public class WaitCursorWrapper : IDataStore
	{
		public readonly IDataStore Nested;

		public WaitCursorWrapper(IDataStore nested)
		{
			Nested = nested;
		}

		/// <summary>
		/// AutoCreateOption is passed straight through, so schema creation behaves as in the nested
		/// store.
		/// </summary>
		public AutoCreateOption AutoCreateOption { get { return Nested.AutoCreateOption; } }

		public ModificationResult ModifyData(params ModificationStatement[] dmlStatements)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				return Nested.ModifyData(dmlStatements);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		public SelectedData SelectData(params SelectStatement[] selects)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				return Nested.SelectData(selects);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		public UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables)
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				return Nested.UpdateSchema(dontCreateIfFirstTableNotExist, tables);
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
	}
}
