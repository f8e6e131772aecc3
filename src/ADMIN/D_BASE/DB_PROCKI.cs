using System;
using System.Data.SqlClient;

namespace ADMIN
{
    /// <summary>
    /// Jedno polecenie SQL z parametrami (@p1 dla DB_Add_Param("p1", ..)). Błąd trafia do
    /// lastError ("" gdy wszystko poszło dobrze) i do logu.
    /// </summary>
    public class DB_PROCKI : IDisposable
    {
        public SqlDataReader myReader;
        public string lastError = "";
        private SqlConnection connection;
        private SqlCommand command;

        public DB_PROCKI(string query) : this(query, ConnectionString.ConnString()) { }

        public DB_PROCKI(string query, string cs)
        {
            connection = new SqlConnection(cs);
            command = new SqlCommand(query, connection);
        }

        public void DB_Add_Param(string name, object value)
        {
            command.Parameters.AddWithValue("@" + name, value ?? DBNull.Value);
        }

        /// <summary>
        /// Otwiera połączenie i wykonuje polecenie; przy błędzie zapisuje lastError i daje null.
        /// </summary>
        private object run(Func<object> execute)
        {
            lastError = "";
            try
            {
                if (connection.State != System.Data.ConnectionState.Open) connection.Open();
                return execute();
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                Log.Add("DB_PROCKI: " + ex.Message + " [" + command.CommandText + "]");
            }
            return null;
        }

        /// <summary>
        /// true, gdy zapytanie zwróciło wiersze; odczyt przez myReader.
        /// </summary>
        public bool DB_READ()
        {
            myReader = (SqlDataReader)run(command.ExecuteReader);
            return myReader != null && myReader.HasRows;
        }

        public object DB_ExecuteNonQuery()
        {
            return run(() => command.ExecuteNonQuery());
        }

        public object DB_ExecuteScalar()
        {
            return run(command.ExecuteScalar);
        }

        public void Dispose()
        {
            if (myReader != null) myReader.Dispose();
            command.Dispose();
            connection.Dispose();
        }
    }
}
