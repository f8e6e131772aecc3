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

        private bool open()
        {
            try
            {
                lastError = "";
                if (connection.State != System.Data.ConnectionState.Open) connection.Open();
                return true;
            }
            catch (Exception ex) { error(ex); }
            return false;
        }

        private void error(Exception ex)
        {
            lastError = ex.Message;
            Log.Add("DB_PROCKI: " + ex.Message + " [" + command.CommandText + "]");
        }

        /// <summary>
        /// true, gdy zapytanie zwróciło wiersze; odczyt przez myReader.
        /// </summary>
        public bool DB_READ()
        {
            if (!open()) return false;
            try
            {
                myReader = command.ExecuteReader();
                return myReader.HasRows;
            }
            catch (Exception ex) { error(ex); }
            return false;
        }

        public object DB_ExecuteNonQuery()
        {
            if (!open()) return null;
            try
            {
                return command.ExecuteNonQuery();
            }
            catch (Exception ex) { error(ex); }
            return null;
        }

        public object DB_ExecuteScalar()
        {
            if (!open()) return null;
            try
            {
                return command.ExecuteScalar();
            }
            catch (Exception ex) { error(ex); }
            return null;
        }

        public void Dispose()
        {
            if (myReader != null) myReader.Dispose();
            command.Dispose();
            connection.Dispose();
        }
    }
}
