/*
 * Wraps one PostgreSQL connection and turns table names, column arrays and condition text into
 * INSERT, UPDATE, DELETE and SELECT statements built by string concatenation. The constructor
 * fixes the settings in an Access object and opens the shared conn at once. Every later command
 * runs on that connection until closeDBConnection closes it. returnValues, returnFieldsNames and
 * returnSetValues join arrays into SQL lists, with quoteLiteral escaping values, and each
 * statement is echoed to the console when enableMessages is set.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Odbc;
using System.Windows.Forms;
using System.Collections;
using Npgsql;

namespace FormPrincipal
{
    public class Database
    {
        private Access informationDB;
        private NpgsqlConnection conn;
        private bool enableMessages;

        public Database()
        {
            string porta = "5432";
            string nomeDB = "ExemploMDI";
            string senha = "YOUR_PASSWORD";
            string host = "localhost";
            string usuario = "postgres";


            informationDB = new Access(host, porta, usuario, senha, nomeDB);
	        enableMessages = true;
            connectionToDB();
        }


        /// <summary>
        /// Only an NpgsqlException is caught, and it is written to the console and not rethrown, so
        /// the constructor's caller learns of a failed open only from the console.
        /// </summary>
        public void connectionToDB()
        {
            try
            {
                conn = new NpgsqlConnection(informationDB.getNpgsqlStringDeConexao());
                conn.Open();

                if (enableMessages)
                    Console.WriteLine("Conexão Npgsql completada com sucesso.");
            }
            catch (NpgsqlException ex)
            {
                Console.WriteLine("Exceção ocorrida na conexão. Mensagem: " + ex.Message + "\n\nStackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Field names are double-quoted and every value goes through quoteLiteral. Table Pessoa,
        /// fields [nome, idade] and values [Ana, 30] give INSERT INTO "Pessoa" ("nome", "idade")
        /// VALUES('Ana', '30'), and PostgreSQL resolves such untyped literals to the column types.
        /// </summary>
        public void insertValues(String tableName, String[] fieldsNames, String[] fieldsValues)
        {
            NpgsqlCommand comm;
            String query;

            query = "INSERT INTO \"" + tableName + "\" (";
            query += returnFieldsNames(fieldsNames) + ")";
            query += " VALUES(";
            query += returnValues(fieldsValues, true) + ")";

            if (enableMessages)
                Console.WriteLine(query);

            comm = new NpgsqlCommand(query, conn);
            comm.ExecuteNonQuery();
            comm.Dispose();
            comm = null;
        }

        public void deleteValues(String tableName, String condition)
        {
            NpgsqlCommand comm;
            String query;

            query = "DELETE FROM \"" + tableName + "\"";

            // An empty condition deletes every row. The condition is appended as raw SQL and must
            // not be null, since Equals is called on it.
            if (!condition.Equals(""))
            {
                query += " WHERE " + condition;
            }

            if (enableMessages)
                Console.WriteLine(query);

            comm = new NpgsqlCommand(query, conn);
            comm.ExecuteNonQuery();
            comm.Dispose();
            comm = null;
        }

        /// <summary>
        /// fields and values pair by index and need equal length of at least one; the condition
        /// follows the same rules as in deleteValues.
        /// </summary>
        public void updateValues(String tableName, String[] fields, String[] values, String condition)
        {
            NpgsqlCommand comm;
            String query;

            query = "UPDATE \"" + tableName + "\" SET ";
            query += returnSetValues(fields, values);

            if (!condition.Equals(""))
            {
                query += " WHERE " + condition;
            }

            if (enableMessages)
                Console.WriteLine(query);

            comm = new NpgsqlCommand(query, conn);
            comm.ExecuteNonQuery();
            comm.Dispose();
            comm = null;
        }

        /// <summary>
        /// Returns each row as a string[] in column order, with every cell converted by ToString,
        /// so SQL NULLs become empty strings. With the flag false the fields are joined unquoted,
        /// so expressions such as count(*) pass through. The table is never quoted here, and a null
        /// condition is accepted.
        /// </summary>
        public ArrayList selection(String table, Boolean putQuotationMarksOnTheFields, String[] fields, String condition)
        {
            NpgsqlDataAdapter da = new NpgsqlDataAdapter();
            String query;

            query = "SELECT ";

            if (putQuotationMarksOnTheFields)
                query += returnFieldsNames(fields);
            else
                query += returnValues(fields, putQuotationMarksOnTheFields);

            query += " FROM " + table;

            if (condition != null && !condition.Equals(""))
            {
                query += " WHERE " + condition;
            }

            if (enableMessages)
                Console.WriteLine(query);

            da.SelectCommand = new NpgsqlCommand(query, conn);

            DataSet _DataSet = new DataSet();

            da.Fill(_DataSet);
            ArrayList records = new ArrayList();

            // Fill puts the single SELECT's result in Tables[0], and the row and column counts are
            // read once before the loop.
            for (int i = 0, len = _DataSet.Tables[0].Rows.Count, len2 = _DataSet.Tables[0].Columns.Count; i < len; i++)
            {
                String[] record = new String[len2];

                for (int j = 0; j < len2; j++)
                {
                    record[j] = _DataSet.Tables[0].Rows[i][j].ToString();
                }

                records.Add(record);
            }

            da.Dispose();
            da = null;

            return records;
        }

        /// <summary>
        /// Builds the query like the ArrayList overload, but the flag also double-quotes the table
        /// name; condition must be non-null.
        /// </summary>
        public DataSet selection(String table, String[] fields, Boolean putQuotationMarksOnTheFields, String condition)
        {
            String query = "SELECT ";
            NpgsqlDataAdapter da = new NpgsqlDataAdapter();

            if (putQuotationMarksOnTheFields)
                query += returnFieldsNames(fields);
            else
                query += returnValues(fields, putQuotationMarksOnTheFields);

            if (putQuotationMarksOnTheFields)
                query += " FROM \"" + table + "\" ";
            else
                query += " FROM " + table + " ";

            if (!condition.Equals(""))
            {
                query += " WHERE " + condition;
            }

            if (enableMessages)
                Console.WriteLine(query);

            da.SelectCommand = new NpgsqlCommand(query, conn);
            DataSet _DataSet = new DataSet();
            da.Fill(_DataSet);
            da.Dispose();
            da = null;
            return _DataSet;
        }

        public DataSet selection(String query)
        {
            NpgsqlDataAdapter da = new NpgsqlDataAdapter();
            da.SelectCommand = new NpgsqlCommand(query, conn);
            DataSet _DataSet = new DataSet();
            da.Fill(_DataSet);
            da.Dispose();
            da = null;
            return _DataSet;
        }

        /// <summary>
        /// Writes the last value after the loop so no trailing separator appears; quoted, [a,
        /// O'Brien] gives 'a', 'O''Brien'. An empty array throws IndexOutOfRangeException at
        /// values[-1].
        /// </summary>
        public String returnValues(String[] values, bool putQuotationMarks)
        {
            String text = "";

            if (putQuotationMarks)
            {
                for (int i = 0; i < values.Length - 1; i++)
                {
                    text += quoteLiteral(values[i]) + ", ";
                }

                text += quoteLiteral(values[values.Length - 1]);
            }
            else
            {
                for (int i = 0; i < values.Length - 1; i++)
                {
                    text += values[i] + ", ";
                }
                text += values[values.Length - 1];
            }

            return text;
        }

        /// <summary>
        /// Opens a quote, closes and reopens it between names and closes after the last, so [id,
        /// nome] gives "id", "nome".
        /// </summary>
        public String returnFieldsNames(String[] values)
        {
            String text = "\"";

            for (int i = 0; i < values.Length - 1; i++)
            {
                text += values[i] + "\", \"";
            }

            text += values[values.Length - 1] + "\"";

            return text;
        }

        /// <summary>
        /// The loop counts by values, but the last pair is read from the end of each array
        /// separately; [nome, idade] with [Ana, ""] gives "nome" = 'Ana', "idade" = ''.
        /// </summary>
        public String returnSetValues(String[] fields, String[] values)
        {
            String text = "";
            int i = 0;

            for (; i < values.Length - 1; i++)
            {
                text += "\"" + fields[i] + "\" = " + (values[i].Equals("") ? "''" : quoteLiteral(values[i])) + ", ";
            }

            text += "\"" + fields[fields.Length - 1] + "\" = " + (values[values.Length - 1].Equals("") ? "''" : quoteLiteral(values[values.Length - 1]));

            return text;
        }

        /// <summary>
        /// Null becomes the empty literal and each single quote is doubled, so it's becomes
        /// 'it''s'.
        /// </summary>
        private static String quoteLiteral(String value)
        {
            if (value == null)
                return "''";

            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// After closing, the command methods need connectionToDB, which creates and opens a new
        /// connection.
        /// </summary>
        public void closeDBConnection()
        {
            conn.Close();
        }

    }

}
