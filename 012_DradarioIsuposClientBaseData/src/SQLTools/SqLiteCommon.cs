/*
 * SQLite helpers: a reflection-based converter from a list to a DataTable, a small builder for
 * parameterised WHERE clauses, and an Open extension that registers a SQL lowercase function.
 * QueryPart collects clause lines and their QueryValue parameters, nesting other parts inside
 * indented parentheses. QueryBuilder then copies the values into a command's parameter collection
 * and puts WHERE before the lines. QueryValue names each parameter from a shared counter, so each
 * placeholder in a clause text becomes a distinct name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Dradario.Isupos.Client.Base.Data.SQLTools
{
    public class DataTableHelper
    {
        /// <summary>
        /// Columns come from T's public instance properties and are added by name only, so each
        /// column has the default string type and values are stored as text. Columns and values
        /// follow the same Props array, so they stay aligned. An empty list gives a table with
        /// columns but no rows.
        /// </summary>
        public static DataTable Convert<T>(List<T> items)
        {
            DataTable dataTable = new DataTable(typeof(T).Name);
            //Get all the properties
            PropertyInfo[] Props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (PropertyInfo prop in Props)
            {
                //Setting column names as Property names
                dataTable.Columns.Add(prop.Name);
            }
            foreach (T item in items)
            {
                var values = new object[Props.Length];
                for (var i = 0; i < Props.Length; i++)
                {
                    //inserting property values to datatable rows
                    values[i] = Props[i].GetValue(item, null);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }
    }

    public class QueryBuilder
    {
        public QueryBuilder(QueryPart query)
        {
            part = query;
        }

        /// <summary>
        /// Adds every collected value to sqlParams before building the text, so each placeholder in
        /// the returned clause has a parameter. With no parts the result is an empty string, not a
        /// bare WHERE.
        /// </summary>
        public string Build(SQLiteParameterCollection sqlParams)
        {
            foreach (var val in part.Values)
            {
                sqlParams.AddWithValue(val.Name, val.Value);
            }

            var sb = new StringBuilder();
            if (part.Parts.Count > 0)
            {
                sb.AppendLine("WHERE");
                foreach (var t in part.Parts)
                {
                    sb.AppendLine(t);
                }
            }

            return sb.ToString();
        }
        private QueryPart part;
    }

    public class QueryPart
    {
        public int Level
        {
            get { return level; }
            set
            {
                level = value;
                // Four spaces per level, so Level 2 gives an eight-space prefix.
                indent = new String(' ', Level * 4);
            }
        }

        public List<QueryValue> Values
        {
            get { return values; }
        }

        /// <summary>
        /// Returns a new list with the current indent put before each stored line; changing that
        /// list does not change the part.
        /// </summary>
        public List<String> Parts
        {
            get
            {
                var tmp = new List<string>();
                foreach (var part in parts)
                {
                    tmp.Add(indent + part);
                }
                return tmp;
            }
        }

        public QueryPart And(string clause, object value, bool append = true)
        {
            if (!append)
            {
                return this;
            }
            
            var val = new QueryValue(clause, value);
            values.Add(val);
            parts.Add(_and + val.Clause);
            return this;
        }

        public QueryPart Or(string clause, object value, bool append = true)
        {
            if (!append)
            {
                return this;
            }
            
            var val = new QueryValue(clause, value);
            values.Add(val);
            parts.Add(_or + val.Clause);
            return this;
        }

        public QueryPart And(QueryPart part, bool append = true)
        {
            if (!append)
            {
                return this;
            }
            return Add(_and, part);
        }

        public QueryPart Or(QueryPart part, bool append = true)
        {
            if (!append)
            {
                return this;
            }
            return Add(_or, part);
        }

        private string _and
        {
            get { return parts.Count <= 0 ? "" : "AND "; }
        }

        private string _or
        {
            get { return parts.Count <= 0 ? "" : "OR "; }
        }

        /// <summary>
        /// Sets the nested part's level before reading its Parts, so its lines come out one level
        /// deeper. The result is the operator line, "(", the nested lines and ")". The nested
        /// values are appended so that Build also adds their parameters.
        /// </summary>
        private QueryPart Add(string op, QueryPart part)
        {
            part.Level = Level + 1;
            
            if (op != "")
            {
                parts.Add(op);
            }
            
            parts.Add("(");
            parts.AddRange(part.Parts);
            parts.Add(")");
            values.AddRange(part.Values);
            return this;
        }

        private List<String> parts = new List<string>();
        private List<QueryValue> values = new List<QueryValue>();
        /// <summary>
        /// Starts empty even though level starts at 1, so an indent appears only once Level is
        /// assigned, as Add does for nested parts.
        /// </summary>
        private string indent = "";
        private int level = 1;
    }

    public class QueryValue
    {
        public QueryValue(string clause, object value)
        {
            // Every "@value" in the clause is replaced by this value's generated name.
            Name = NextFieldName;
            Clause = clause.Replace("@value", Name);
            Value = value;
        }

        public string Name { get; set; }
        public string Clause { get; set; }
        public object Value { get; set; }

        private static string NextFieldName
        {
            get
            {
                lock (Kraken)
                {
                    // The counter wraps modulo 1000, so names run from @field1 to @field999, then
                    // @field0, and repeat after 1000 values; the lock serializes increments from
                    // several threads.
                    fieldNumber = (fieldNumber + 1)%1000;
                    return String.Format("@field{0}", fieldNumber);
                }
            }
        }

        private static int fieldNumber = 0;
        private static Object Kraken = new Object();
    }

    public static class SQLiteConnectionExternsion
    {
        /// <summary>
        /// SQLiteConnection has its own parameterless Open, so a call without arguments binds to
        /// that instance method; this extension runs only when BindFunc is passed explicitly.
        /// </summary>
        public static void Open(this SQLiteConnection con, Boolean BindFunc = true)
        {
            con.Open();
            
            // Registers a one-argument scalar function named utf8tolower on this connection. Its
            // callback takes the first element of args[1] as a string and lowercases it with
            // String.ToLower, which uses the current culture.
            if (BindFunc)
            {
                con.BindFunction(new SQLiteFunctionAttribute("utf8tolower", 1, FunctionType.Scalar), new Func<object[], object>(args => ((string)((object[])args[1])[0]).ToLower()), null); //Default Utf8 Collating seems to fail with scandinavic chars in entire group, so lock collate to lower with proper utf8 caseing instead
            }
        }
    }
}
