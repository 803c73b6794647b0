/*
 * Builds and caches, for one source, the INSERT and UPDATE statements and DbCommands that write
 * its rows into the destination table. Command text is cached per table name, and the two text
 * caches share one _table field, while each DbCommand is created once and then returned whatever
 * connection or table is passed later. The UPDATE path numbers its parameters on demand through
 * FindParameterIndex, so UpdateCommandText must run before ParameterIndex is read, which
 * UpdateCommand ensures. INSERT parameters are positional, @p1 to @pN matching the destination
 * columns in order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Melmeto.Data.Configuration.ReSharper;

namespace Melmeto.Data.Configuration
{
    public class UpdateQuery
    {
        [PublicAPI]
        public UpdateQuery(Destination destination, Source source)
        {
            Destination = destination;
            Source = source;
        }

        /// <summary>
        /// Maps source column names to their 1-based UPDATE parameter numbers; stays null until
        /// FindParameterIndex first runs during UpdateCommandText.
        /// </summary>
        [PublicAPI]
        public Dictionary<string, int> ParameterIndex
        {
            get { return _parameterIndex; }
        }

        private Destination Destination { get; set; }
        private Source Source { get; set; }

        [PublicAPI]
        public string InsertCommandText(string table)
        {
            // this part is written in no assumptions about the destination columns order and the parameter index of each column

            if (!string.IsNullOrEmpty(_insertCommandText) &&
                _table.Equals(table, StringComparison.OrdinalIgnoreCase))
                return _insertCommandText;

            // Reached when nothing is cached or the cached text was built for another table name,
            // compared ignoring case; _table is shared with UpdateCommandText, so switching tables
            // there also forces a rebuild here. Example: table Out with two destination columns
            // gives INSERT INTO Out ([x],[y]) VALUES (@p1,@p2); where x and y are each column's
            // first source reference.
            _insertCommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2});", table,
                                               BuildInsertColumns(Destination),
                                               BuildInsertParameterIndex(Destination));
            _table = table;

            return _insertCommandText;
        }

        [PublicAPI]
        public DbCommand InsertCommmand(DbConnection connection, string tableName)
        {
            // this part is written in no assumptions about the destination columns order and the parameter index of each column

            if (_insertCommand != null)
                return _insertCommand;

            // Built only on the first call; later calls return this command even for another
            // connection or table name.
            _insertCommand = connection.CreateCommand();
            _insertCommand.CommandText = InsertCommandText(tableName);
            // One parameter per destination column, named to match BuildInsertParameterIndex,
            // typed from the column's CLR type and sized by DefaultTypeLength.
            for (int i = 0; i < Destination.Columns.Count; i++)
            {
                DbType type = SqlConstants.ToSqlDbType(Destination.Columns[i].Type);
                DbParameter parameter = _insertCommand.CreateParameter();
                parameter.ParameterName = string.Format("@p{0}", 1 + i);
                parameter.DbType = type;
                parameter.Size = DefaultTypeLength(type);
                _insertCommand.Parameters.Add(parameter);
            }

            return _insertCommand;
        }

        [PublicAPI]
        public Dictionary<int, int> InsertDestinationToSourceMapping(Destination destination, Source source)
        {
            // this part is written in the assumption that the query is like below
            // SELECT table.column ...

            if (_insertDestinationToSourceMapping != null)
                return _insertDestinationToSourceMapping;

            // Cached on first call, so later arguments are ignored. A destination index maps to a
            // source index when one of that destination column's references parses to a Table
            // equal to this source's Name and a Column equal to the source column, both compared
            // case-sensitively; e.g. Columns [id, total] with destination column 0 referencing
            // this source's total gives {0: 1}. Two matches for one destination index make Add
            // throw ArgumentException.
            _insertDestinationToSourceMapping = new Dictionary<int, int>();
            for (int sourceIndex = 0; sourceIndex < source.Columns.Length; sourceIndex++)
            {
                for (int destinationIndex = 0; destinationIndex < destination.Columns.Count; destinationIndex++)
                {
                    IEnumerable<FieldInfo> matches = destination.Columns[destinationIndex].Sources.Select(destinationSource => new FieldInfo(destinationSource))
                        .Where(fieldInfo => source.Name.Equals(fieldInfo.Table))
                        .Where(fieldInfo => fieldInfo.Column.Equals(source.Columns[sourceIndex]));
                    foreach (FieldInfo unused in matches)
                    {
                        _insertDestinationToSourceMapping.Add(destinationIndex, sourceIndex);
                    }
                }
            }

            return _insertDestinationToSourceMapping;
        }

        [PublicAPI]
        public DbCommand UpdateCommand(DbConnection connection, string tableName)
        {
            if (_updateCommand != null)
                return _updateCommand;

            _updateCommand = connection.CreateCommand();
            _updateCommand.CommandText = UpdateCommandText(tableName);

            // The parameter count comes from the numbering that UpdateCommandText has just
            // produced, which is why the text is set first; with no numbered columns the command
            // has no parameters.
            var keys = ParameterIndex == null ? new List<string>() : ParameterIndex.Keys.ToList();
            for (int i = 0; i < keys.Count; i++)
            {
                DbParameter parameter = _updateCommand.CreateParameter();
                parameter.ParameterName = string.Format("@p{0}", 1 + i);
                // Every UPDATE parameter is a 4000-character string regardless of the destination
                // column type.
                parameter.DbType = DbType.String;
                parameter.Size = 4000;
                _updateCommand.Parameters.Add(parameter);
            }

            return _updateCommand;
        }

        [PublicAPI]
        public string UpdateCommandText(string table)
        {
            // this part is written in the assumption that the query is like below
            // SELECT table.column ...
            if (!string.IsNullOrEmpty(_updateCommandText) &&
                _table.Equals(table, StringComparison.OrdinalIgnoreCase))
                return _updateCommandText;

            // Arguments are evaluated left to right, so the SET columns take the lowest parameter
            // numbers and the WHERE clause reuses or follows them; one column fed by source column
            // total plus a condition on source column id give SET [...] = COALESCE(@p1, [...])
            // WHERE [...] = @p2.
            _updateCommandText = string.Format("UPDATE {0} SET {1} {2};", table,
                                               BuildUpdateColumns(Destination, Source.Name),
                                               BuildCondition(Source));
            _table = table;

            return _updateCommandText;
        }

        private static string BuildInsertColumns(Destination destination)
        {
            // Each destination column is named by its first source reference, bracketed as a
            // whole.
            return string.Join(",",
                               destination.Columns.Select(column => SqlConstants.EscapeSqlColumnName(column.Sources[0])).ToArray());
        }

        private static string BuildInsertParameterIndex(Destination destination)
        {
            var parameters = new string[destination.Columns.Count];
            for (int i = 0; i < parameters.Length; i++)
            {
                parameters[i] = string.Format("@p{0}", 1 + i);
            }

            return string.Join(",", parameters);
        }

        private static int DefaultTypeLength(DbType type)
        {
            if (type == DbType.Binary)
                return 1048576;
            if (type == DbType.String)
                return 4000;
            return 0;
        }

        private string BuildCondition(Source source)
        {
            // Without a condition the UPDATE has no WHERE clause and so applies to every row of
            // the table.
            if (string.IsNullOrEmpty(source.Condition))
                return string.Empty;

            var where = new WhereCondition(source.Condition);

            // Compares the destination side's field with the parameter bound to the source side's
            // column; a condition without exactly one '=' leaves both infos null, and this line
            // then throws NullReferenceException.
            return string.Format("WHERE {0} = @p{1}", SqlConstants.EscapeSqlColumnName(where.DestinationFieldInfo.Field),
                                 FindParameterIndex(where.SourceFieldInfo.Column));
        }

        private string BuildUpdateColumns(Destination destination, string sourceTable)
        {
            var columns = new List<string>();

            foreach (DestinationColumn destinationColumn in destination.Columns)
            {
                bool found = false;
                FieldInfo field = null;

                // Takes the first reference whose table matches the source name ignoring case;
                // columns fed only by other sources are left out of the SET list.
                foreach (string source in destinationColumn.Sources)
                {
                    field = new FieldInfo(source);
                    
                    if (!field.Table.Equals(sourceTable, StringComparison.OrdinalIgnoreCase)) 
                        continue;
                    
                    found = true;
                    break;
                }

                if (found)
                    columns.Add(string.Format("{0} = COALESCE(@p{1}, {0})", SqlConstants.EscapeSqlColumnName(destinationColumn.Sources[0]),
                                              FindParameterIndex(field.Column)));
            }

            return string.Join(",", columns.ToArray());
        }

        private int FindParameterIndex(string name)
        {
            if (_parameterIndex == null)
            {
                _parameterIndex = new Dictionary<string, int>();
            }

            if (!_parameterIndex.ContainsKey(name))
            {
                // Numbers are 1-based and assigned in first-request order; a repeated name gets
                // its existing number, so one parameter can feed several columns and the WHERE
                // clause.
                _parameterIndex.Add(name, 1 + _parameterIndex.Count);
            }

            return _parameterIndex[name];
        }

        // ReSharper disable InconsistentNaming
        private DbCommand _insertCommand;
        private string _insertCommandText;
        private Dictionary<int, int> _insertDestinationToSourceMapping;
        private Dictionary<string, int> _parameterIndex;
        private string _table;
        private DbCommand _updateCommand;
        private string _updateCommandText;
        // ReSharper restore InconsistentNaming
    }
}
