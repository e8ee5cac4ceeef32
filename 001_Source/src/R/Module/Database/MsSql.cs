/*
 * Bundles a SqlConnection with a SqlCommand already bound to it. The reader is a public field for
 * callers to fill. Dispose releases all three.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace R.DB
{
    public class MsSql : IDisposable
    {
        public SqlConnection connection;
        public SqlCommand command;
        public SqlDataReader reader;

        public MsSql(string connectionString)
        {
            this.connection = new SqlConnection(connectionString);
            this.command = new SqlCommand();
            this.command.Connection = connection;
        }

        public void Open()
        {
            // The state checks let Open and Close be called when the connection is already in that
            // state without throwing.
            if (connection.State != ConnectionState.Open) connection.Open();
        }
        public void Close()
        {
            if (connection.State != ConnectionState.Closed) connection.Close();
        }
        public void Dispose()
        {
            this.connection.Dispose();
            this.command.Dispose();
            if (this.reader != null) this.reader.Dispose();

            GC.SuppressFinalize(this);
        }
    }
}
