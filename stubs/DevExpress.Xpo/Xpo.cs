// Stands in for DevExpress XPO (not served): the called members of its persistent-object layer. A
// persistent class maps to the table of its class name; its public settable properties and its
// public reference fields (the referenced object's key, column named by [Persistent] or the member)
// of column types are the columns; [Key] names the key, [NonPersistent] and collections are skipped, [Delayed]
// columns are read on first use, and [Association] collections list the objects whose reference
// points back. Rows are read and written through an IDataStore (SQLiteConnectionProvider: plain
// parameterised SQL over an ADO.NET connection), so the existing tables are used as they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;

namespace DevExpress.Xpo
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)] public sealed class KeyAttribute : Attribute { }
    /// <summary>
    /// The size is kept but used nowhere in this stub; XPO reads it for the column's length when it
    /// creates or updates the schema.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)] public sealed class SizeAttribute : Attribute { public SizeAttribute(int size) { Size = size; } public int Size { get; } }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)] public sealed class PersistentAttribute : Attribute { public PersistentAttribute(string mapTo) { MapTo = mapTo; } public string MapTo { get; } }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)] public sealed class NonPersistentAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)] public sealed class DelayedAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)] public sealed class AggregatedAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class AssociationAttribute : Attribute
    {
        public AssociationAttribute(string name) { Name = name; }
        public AssociationAttribute(string name, Type elementType) { Name = name; ElementType = elementType; }
        public string Name { get; }
        public Type ElementType { get; }
    }

    public interface IDataLayer { IDataStore DataStore { get; } }

    public class SimpleDataLayer : IDataLayer
    {
        public SimpleDataLayer(IDataStore provider) { DataStore = provider; }
        public IDataStore DataStore { get; }
    }

    public static class XpoDefault
    {
        public static IDataLayer DataLayer { get; set; }
        public static Session Session { get; set; }
    }

    /// <summary>One persistent member: its column and how to read and write it on an object.</summary>
    internal sealed class XPMember
    {
        public string Name, Column;
        public Type Type;
        public bool IsKey, IsDelayed, IsReference;
        public Func<object, object> Get;
        public Action<object, object> Set;
    }

    internal sealed class XPClassInfo
    {
        static readonly Dictionary<Type, XPClassInfo> s_Infos = new Dictionary<Type, XPClassInfo>();
        public readonly Type Type;
        public readonly string Table;
        public readonly List<XPMember> Members = new List<XPMember>();
        public XPMember Key;

        XPClassInfo(Type type)
        {
            Type = type;
            Table = type.Name;
            foreach (var p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanWrite || p.GetIndexParameters().Length > 0 || p.IsDefined(typeof(NonPersistentAttribute), true) || p.DeclaringType == typeof(XPLiteObject) || p.DeclaringType == typeof(XPObject) && p.Name != "Oid")
                    continue;
                Add(p, p.PropertyType, o => p.GetValue(o, null), (o, v) => p.SetValue(o, v, null));
            }
            foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.IsDefined(typeof(NonPersistentAttribute), true)) continue;
                Add(f, f.FieldType, f.GetValue, f.SetValue);
            }
            Key = Members.FirstOrDefault(m => m.IsKey);
        }

        void Add(MemberInfo member, Type type, Func<object, object> get, Action<object, object> set)
        {
            // Only values a column can hold and references to persistent objects are stored.
            Type plain = Nullable.GetUnderlyingType(type) ?? type;
            if (!(plain.IsPrimitive || plain.IsEnum || plain == typeof(string) || plain == typeof(DateTime) || plain == typeof(decimal)
                  || plain == typeof(Guid) || plain == typeof(byte[]) || typeof(XPLiteObject).IsAssignableFrom(plain)))
                return;
            var persistent = member.GetCustomAttribute<PersistentAttribute>(true);
            Members.Add(new XPMember
            {
                Name = member.Name,
                Column = persistent != null ? persistent.MapTo : member.Name,
                Type = type,
                IsKey = member.IsDefined(typeof(KeyAttribute), true) || (member.Name == "Oid" && member.DeclaringType == typeof(XPObject)),
                IsDelayed = member.IsDefined(typeof(DelayedAttribute), true),
                IsReference = typeof(XPLiteObject).IsAssignableFrom(type),
                Get = get,
                Set = set,
            });
        }

        public static XPClassInfo Get(Type type)
        {
            lock (s_Infos)
            {
                XPClassInfo info;
                if (!s_Infos.TryGetValue(type, out info)) s_Infos[type] = info = new XPClassInfo(type);
                return info;
            }
        }
    }

    public class Session : IDisposable, System.ComponentModel.ISupportInitialize
    {
        readonly Dictionary<Type, Dictionary<object, XPLiteObject>> m_IdentityMap = new Dictionary<Type, Dictionary<object, XPLiteObject>>();

        public Session() : this(XpoDefault.DataLayer) { }
        public Session(IDataLayer layer) { DataLayer = layer; }

        public IDataLayer DataLayer { get; set; }
        IDataStore Store { get { return (DataLayer ?? XpoDefault.DataLayer).DataStore; } }

        /// <summary>Forgets the loaded objects, so the next read loads them again.</summary>
        public void DropIdentityMap() { m_IdentityMap.Clear(); }

        /// <summary>Loads the objects of the class whose column equals the value (all objects when column is null).</summary>
        public IList<object> GetObjects(Type type, string column = null, object value = null)
        {
            var info = XPClassInfo.Get(type);
            var members = info.Members.Where(m => !m.IsDelayed).ToList();
            var data = Store.SelectData(new SelectStatement(info.Table, members.Select(m => m.Column).ToArray(), column, value));
            var result = new List<object>();
            foreach (var row in data.ResultSet[0].Rows)
            {
                object key = info.Key == null ? null : row[members.IndexOf(info.Key)];
                result.Add(Materialize(info, members, row, key));
            }
            return result;
        }

        public object GetObjectByKey(Type type, object key)
        {
            if (key == null || key is DBNull) return null;
            var map = MapOf(type);
            XPLiteObject known;
            if (map.TryGetValue(Convert.ToString(key), out known)) return known;
            var info = XPClassInfo.Get(type);
            return GetObjects(type, info.Key.Column, key).FirstOrDefault();
        }

        Dictionary<object, XPLiteObject> MapOf(Type type)
        {
            Dictionary<object, XPLiteObject> map;
            if (!m_IdentityMap.TryGetValue(type, out map)) m_IdentityMap[type] = map = new Dictionary<object, XPLiteObject>();
            return map;
        }

        object Materialize(XPClassInfo info, List<XPMember> members, object[] row, object key)
        {
            var map = MapOf(info.Type);
            XPLiteObject known;
            if (key != null && map.TryGetValue(Convert.ToString(key), out known)) return known;
            var obj = (XPLiteObject)Activator.CreateInstance(info.Type, this);
            if (key != null) map[Convert.ToString(key)] = obj;
            obj.Loading = true;
            try
            {
                for (int i = 0; i < members.Count; i++)
                {
                    var m = members[i];
                    object v = row[i];
                    if (m.IsReference) v = GetObjectByKey(m.Type, v);
                    else v = ToMemberType(v, m.Type);
                    m.Set(obj, v);
                }
            }
            finally { obj.Loading = false; }
            obj.IsNew = false;
            return obj;
        }

        internal static object ToMemberType(object v, Type type)
        {
            if (v == null || v is DBNull) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(v));
            if (type == typeof(DateTime) && v is string) return DateTime.Parse((string)v);
            return type.IsInstanceOfType(v) ? v : Convert.ChangeType(v, type);
        }

        internal object ReadDelayed(XPLiteObject obj, string member)
        {
            var info = XPClassInfo.Get(obj.GetType());
            var m = info.Members.First(x => x.Name == member);
            var data = Store.SelectData(new SelectStatement(info.Table, new[] { m.Column }, info.Key.Column, info.Key.Get(obj)));
            var rows = data.ResultSet[0].Rows;
            return rows.Length == 0 ? null : ToMemberType(rows[0][0], m.Type);
        }

        public void Save(XPLiteObject obj)
        {
            var info = XPClassInfo.Get(obj.GetType());
            var columns = new List<string>();
            var values = new List<object>();
            foreach (var m in info.Members)
            {
                if (m.IsKey && obj.IsNew) continue;
                if (m.IsDelayed && !obj.DelayedValues.ContainsKey(m.Name)) continue;
                object v = m.IsDelayed ? obj.DelayedValues[m.Name] : m.Get(obj);
                if (m.IsReference) v = v == null ? null : XPClassInfo.Get(v.GetType()).Key.Get(v);
                columns.Add(m.Column);
                values.Add(v);
            }
            if (obj.IsNew)
            {
                var result = Store.ModifyData(new InsertStatement(info.Table, columns.ToArray(), values.ToArray()));
                if (info.Key != null) info.Key.Set(obj, ToMemberType(result.Identities[0], info.Key.Type));
                obj.IsNew = false;
                MapOf(info.Type)[Convert.ToString(info.Key.Get(obj))] = obj;
            }
            else
            {
                Store.ModifyData(new UpdateStatement(info.Table, columns.ToArray(), values.ToArray(), info.Key.Column, info.Key.Get(obj)));
            }
        }

        public void Delete(XPLiteObject obj)
        {
            var info = XPClassInfo.Get(obj.GetType());
            foreach (var p in obj.GetType().GetProperties().Where(p => p.IsDefined(typeof(AggregatedAttribute), true) && typeof(XPCollection).IsAssignableFrom(p.PropertyType)))
            {
                foreach (XPLiteObject child in ((XPCollection)p.GetValue(obj, null)).Cast<XPLiteObject>().ToList()) Delete(child);
            }
            if (!obj.IsNew)
            {
                object key = info.Key.Get(obj);
                // The row is removed at once for every class in this stub, XPObject subclasses
                // included, whereas XPO by default only marks XPObject rows as deleted and purges
                // them later.
                Store.ModifyData(new DeleteStatement(info.Table, info.Key.Column, key));
                MapOf(info.Type).Remove(Convert.ToString(key));
            }
            obj.IsDeleted = true;
        }

        public void Dispose() { DropIdentityMap(); }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public abstract class XPLiteObject
    {
        internal bool Loading, IsNew = true;
        internal readonly Dictionary<string, object> DelayedValues = new Dictionary<string, object>();
        readonly Dictionary<string, XPCollection> m_Collections = new Dictionary<string, XPCollection>();

        protected XPLiteObject(Session session) { Session = session ?? XpoDefault.Session ?? new Session(); }

        public Session Session { get; }
        public bool IsDeleted { get; internal set; }

        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            // Only the field is assigned: no PropertyChanged event is raised and no change is
            // tracked, unlike XPO, whose SetPropertyValue also raises the change notification.
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
            propertyValueHolder = newValue;
            return true;
        }

        protected T GetDelayedPropertyValue<T>(string propertyName)
        {
            object value;
            if (!DelayedValues.TryGetValue(propertyName, out value))
            {
                value = IsNew ? default(T) : Session.ReadDelayed(this, propertyName);
                DelayedValues[propertyName] = value;
            }
            return (T)value;
        }

        protected void SetDelayedPropertyValue<T>(string propertyName, T value) { DelayedValues[propertyName] = value; }

        /// <summary>The objects of the association's element type whose reference points at this object.</summary>
        protected XPCollection GetCollection(string propertyName)
        {
            XPCollection collection;
            if (!m_Collections.TryGetValue(propertyName, out collection))
            {
                var association = GetType().GetProperty(propertyName).GetCustomAttribute<AssociationAttribute>(true);
                var elementInfo = XPClassInfo.Get(association.ElementType);
                var back = elementInfo.Members.First(m => m.IsReference && m.Type.IsInstanceOfType(this));
                var key = XPClassInfo.Get(GetType()).Key.Get(this);
                collection = new XPCollection(Session, association.ElementType, IsNew ? new List<object>() : Session.GetObjects(association.ElementType, back.Column, key));
                m_Collections[propertyName] = collection;
            }
            return collection;
        }

        public void Save() { Session.Save(this); }
        public void Delete() { Session.Delete(this); }
        /// <summary>
        /// Only the cached delayed values and association collections are dropped; the loaded
        /// property values stay as they are, whereas XPO's Reload reads the object's values from
        /// the database again.
        /// </summary>
        public void Reload() { DelayedValues.Clear(); m_Collections.Clear(); }
    }

    public abstract class XPObject : XPLiteObject
    {
        protected XPObject(Session session) : base(session) { }
        public int Oid { get; set; }
    }

    /// <summary>The persistent objects of one class, loaded on first use.</summary>
    public class XPCollection : IList, IEnumerable<object>, System.ComponentModel.ISupportInitialize
    {
        List<object> m_Items;

        public XPCollection() { }
        public XPCollection(Session session, Type objectType) { Session = session; ObjectType = objectType; }
        internal XPCollection(Session session, Type objectType, IList<object> items) : this(session, objectType) { m_Items = items.ToList(); }

        public Session Session { get; set; }
        public Type ObjectType { get; set; }

        List<object> Items { get { return m_Items ?? (m_Items = (Session ?? new Session()).GetObjects(ObjectType).ToList()); } }

        public void Reload() { m_Items = null; }
        /// <summary>Loads the objects now (they are otherwise loaded on first use).</summary>
        public void Load() { Items.GetType(); }
        /// <summary>The sort order asked for; the objects come in the store's order.</summary>
        public List<object> Sorting { get { return m_Sorting; } }
        readonly List<object> m_Sorting = new List<object>();
        public void BeginInit() { }
        public void EndInit() { }
        public object this[int index] { get { return Items[index]; } set { Items[index] = value; } }
        public int Count { get { return Items.Count; } }
        public bool IsReadOnly { get { return false; } }
        public bool IsFixedSize { get { return false; } }
        public object SyncRoot { get { return this; } }
        public bool IsSynchronized { get { return false; } }
        /// <summary>
        /// Add, Insert and Remove change only this list: nothing is saved and an association
        /// element's back reference is not set or cleared, unlike XPO, which updates that
        /// reference.
        /// </summary>
        public int Add(object value) { Items.Add(value); return Items.Count - 1; }
        public void Clear() { Items.Clear(); }
        public bool Contains(object value) { return Items.Contains(value); }
        public int IndexOf(object value) { return Items.IndexOf(value); }
        public void Insert(int index, object value) { Items.Insert(index, value); }
        public void Remove(object value) { Items.Remove(value); }
        public void RemoveAt(int index) { Items.RemoveAt(index); }
        public void CopyTo(Array array, int index) { ((ICollection)Items).CopyTo(array, index); }
        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
        IEnumerator<object> IEnumerable<object>.GetEnumerator() { return Items.GetEnumerator(); }
    }

    /// <summary>
    /// A grid's data source over the persistent objects of one class, loaded on first use; FixedFilterString
    /// takes the "[Member] = Value" form (joined by "And") and keeps only the objects whose member equals the value.
    /// </summary>
    public class XPServerCollectionSource : System.ComponentModel.Component, System.ComponentModel.IListSource, System.ComponentModel.ISupportInitialize
    {
        IList m_List;

        public XPServerCollectionSource() { }

        public Session Session { get; set; }
        public Type ObjectType { get; set; }

        /// <summary>A new filter reloads a list already handed out.</summary>
        public string FixedFilterString
        {
            get { return m_FixedFilterString; }
            set
            {
                m_FixedFilterString = value;
                Reload();
            }
        }

        string m_FixedFilterString;

        public void Reload()
        {
            if (m_List == null) return;
            m_List.Clear();
            foreach (var item in Load()) m_List.Add(item);
        }

        IEnumerable<object> Load()
        {
            if (ObjectType == null) return new object[0];
            IEnumerable<object> items = (Session ?? new Session()).GetObjects(ObjectType);
            if (!string.IsNullOrEmpty(FixedFilterString))
            {
                foreach (var part in System.Text.RegularExpressions.Regex.Split(FixedFilterString, @"\s+And\s+", System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    var m = System.Text.RegularExpressions.Regex.Match(part.Trim(), @"^\[(\w+)\]\s*=\s*'?([^']*)'?$");
                    // Any other criteria form, such as Or, comparisons other than equality or
                    // functions, is rejected in this stub, while XPO parses its full criteria
                    // language.
                    if (!m.Success) throw new ArgumentException("Unsupported filter: " + part);
                    var property = ObjectType.GetProperty(m.Groups[1].Value);
                    var value = Session.ToMemberType(m.Groups[2].Value, property.PropertyType);
                    items = items.Where(item => Equals(property.GetValue(item, null), value)).ToList();
                }
            }
            return items;
        }

        public bool ContainsListCollection { get { return false; } }

        public IList GetList()
        {
            // Typed by the object class, so a grid finds the class's properties as columns.
            if (m_List == null)
            {
                // The whole filtered set is loaded into memory here, whereas XPO's server-mode
                // source leaves filtering to the database and fetches rows as the grid needs them.
                m_List = (IList)Activator.CreateInstance(typeof(System.ComponentModel.BindingList<>).MakeGenericType(ObjectType ?? typeof(object)));
                foreach (var item in Load()) m_List.Add(item);
            }
            return m_List;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption { DatabaseAndSchema, SchemaOnly, None, SchemaAlreadyExists }
    public enum UpdateSchemaResult { SchemaExists, FirstTableNotExists }

    public class DBTable { public DBTable() { } public DBTable(string name) { Name = name; } public string Name { get; set; } }

    /// <summary>Reads the columns of one table, of the rows whose condition column equals the value (all rows when it is null).</summary>
    public class SelectStatement
    {
        public SelectStatement(string table, string[] columns, string conditionColumn, object conditionValue)
        { Table = table; Columns = columns; ConditionColumn = conditionColumn; ConditionValue = conditionValue; }
        public string Table { get; }
        public string[] Columns { get; }
        public string ConditionColumn { get; }
        public object ConditionValue { get; }
    }

    public class SelectStatementResult { public SelectStatementResult(object[][] rows) { Rows = rows; } public object[][] Rows { get; } }
    public class SelectedData { public SelectedData(params SelectStatementResult[] results) { ResultSet = results; } public SelectStatementResult[] ResultSet { get; } }

    public abstract class ModificationStatement { protected ModificationStatement(string table) { Table = table; } public string Table { get; } }
    public class InsertStatement : ModificationStatement
    {
        public InsertStatement(string table, string[] columns, object[] values) : base(table) { Columns = columns; Values = values; }
        public string[] Columns { get; }
        public object[] Values { get; }
    }
    public class UpdateStatement : InsertStatement
    {
        public UpdateStatement(string table, string[] columns, object[] values, string keyColumn, object key) : base(table, columns, values) { KeyColumn = keyColumn; Key = key; }
        public string KeyColumn { get; }
        public object Key { get; }
    }
    public class DeleteStatement : ModificationStatement
    {
        public DeleteStatement(string table, string keyColumn, object key) : base(table) { KeyColumn = keyColumn; Key = key; }
        public string KeyColumn { get; }
        public object Key { get; }
    }
    public class ModificationResult { public ModificationResult(object[] identities) { Identities = identities; } public object[] Identities { get; } }

    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
        ModificationResult ModifyData(params ModificationStatement[] dmlStatements);
        SelectedData SelectData(params SelectStatement[] selects);
        UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables);
    }

    /// <summary>Runs the statements as parameterised SQL on an ADO.NET connection to an SQLite file whose tables exist.</summary>
    public class SQLiteConnectionProvider : IDataStore
    {
        readonly IDbConnection m_Connection;

        /// <summary>Opens the connection (the provider keeps it open for the data layer and for callers that share it).</summary>
        public SQLiteConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption)
        {
            // The option is only stored: no database, table or column is created whatever its
            // value, unlike XPO, which creates a missing schema when the option allows it.
            m_Connection = connection; AutoCreateOption = autoCreateOption;
            if (m_Connection.State != ConnectionState.Open) m_Connection.Open();
        }

        public AutoCreateOption AutoCreateOption { get; }

        static string Quote(string name) { return "[" + name.Replace("]", "]]") + "]"; }

        IDbCommand Command(string sql, IEnumerable<object> values)
        {
            if (m_Connection.State != ConnectionState.Open) m_Connection.Open();
            var command = m_Connection.CreateCommand();
            command.CommandText = sql;
            int i = 0;
            foreach (var v in values)
            {
                var p = command.CreateParameter();
                p.ParameterName = "@p" + i++;
                p.Value = v ?? DBNull.Value;
                command.Parameters.Add(p);
            }
            return command;
        }

        public SelectedData SelectData(params SelectStatement[] selects)
        {
            var results = new List<SelectStatementResult>();
            foreach (var s in selects)
            {
                string sql = "SELECT " + string.Join(", ", s.Columns.Select(Quote)) + " FROM " + Quote(s.Table) + (s.ConditionColumn != null ? " WHERE " + Quote(s.ConditionColumn) + " = @p0" : "");
                var rows = new List<object[]>();
                using (var command = Command(sql, s.ConditionColumn != null ? new[] { s.ConditionValue } : new object[0]))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
                results.Add(new SelectStatementResult(rows.ToArray()));
            }
            return new SelectedData(results.ToArray());
        }

        public ModificationResult ModifyData(params ModificationStatement[] dmlStatements)
        {
            var identities = new List<object>();
            foreach (var statement in dmlStatements)
            {
                var update = statement as UpdateStatement;
                var insert = statement as InsertStatement;
                var delete = statement as DeleteStatement;
                if (update != null)
                {
                    string sql = "UPDATE " + Quote(update.Table) + " SET " + string.Join(", ", update.Columns.Select((c, i) => Quote(c) + " = @p" + i)) + " WHERE " + Quote(update.KeyColumn) + " = @p" + update.Columns.Length;
                    using (var command = Command(sql, update.Values.Concat(new[] { update.Key }))) command.ExecuteNonQuery();
                }
                else if (insert != null)
                {
                    string sql = "INSERT INTO " + Quote(insert.Table) + " (" + string.Join(", ", insert.Columns.Select(Quote)) + ") VALUES (" + string.Join(", ", insert.Columns.Select((c, i) => "@p" + i)) + ")";
                    using (var command = Command(sql, insert.Values)) command.ExecuteNonQuery();
                    using (var command = Command("SELECT last_insert_rowid()", new object[0])) identities.Add(command.ExecuteScalar());
                }
                else if (delete != null)
                {
                    using (var command = Command("DELETE FROM " + Quote(delete.Table) + " WHERE " + Quote(delete.KeyColumn) + " = @p0", new[] { delete.Key })) command.ExecuteNonQuery();
                }
            }
            return new ModificationResult(identities.ToArray());
        }

        /// <summary>The tables are created by the shipped schema; this only reports whether the first exists.</summary>
        public UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables)
        {
            if (tables.Length == 0) return UpdateSchemaResult.SchemaExists;
            using (var command = Command("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", new object[] { tables[0].Name }))
                return Convert.ToInt64(command.ExecuteScalar()) > 0 ? UpdateSchemaResult.SchemaExists : UpdateSchemaResult.FirstTableNotExists;
        }
    }
}
