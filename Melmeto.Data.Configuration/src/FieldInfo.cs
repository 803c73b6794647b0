/*
 * Splits a dotted field reference into table and column parts and keeps the untouched text in
 * Field. HasValue and Value are left for callers to set.
 */
namespace Melmeto.Data.Configuration
{
    public class FieldInfo
    {
        [ReSharper.PublicAPI]
        public FieldInfo() { }

        [ReSharper.PublicAPI]
        public FieldInfo(string key)
        {
            Field = key;
            // Only the first two parts are used, and each is trimmed. "Orders . Id" gives Table
            // "Orders" and Column "Id", "Id" gives a null Table, and "a.b.c" drops "c".
            var parts = key.Split('.');

            switch (parts.Length)
            {
                case 0:
                    Table = null;
                    Column = null;
                    break;
                case 1:
                    Table = null;
                    Column = parts[0].Trim();
                    break;
                default: 
                    Table = parts[0].Trim();
                    Column = parts[1].Trim();
                    break;
            }
        }

        [ReSharper.PublicAPI]
        public string Column { get; set; }

        [ReSharper.PublicAPI]
        public string Field { get; set; }

        [ReSharper.PublicAPI]
        public bool HasValue { get; set; }

        [ReSharper.PublicAPI]
        public string Table { get; set; }

        [ReSharper.PublicAPI]
        public string Value { get; set; }
    }
}
