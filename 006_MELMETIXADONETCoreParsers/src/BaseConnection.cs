/*
 * Turns a connection string into a case-insensitive key/value dictionary that subclasses read
 * through Settings, and creates commands of type TCommand bound to this connection. Open and Close
 * only switch the reported state and do no I/O. Changing the database or starting a transaction
 * throws NotSupportedException. Disposing closes the connection, then disposes Logger if one is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MELMETIX.ADONET.Shared.Utilities;

namespace MELMETIX.ADONET.Core
{
    /// <summary>
    /// A connection to a data service. It holds no network connection of its own: the connection
    /// string is read into Settings (key=value pairs separated by ';', keys in any case) and the
    /// commands it creates do the work.
    /// </summary>
    public abstract class BaseConnection<TCommand> : DbConnection where TCommand : DbCommand, new()
    {
        /// <summary>
        /// The string exactly as it was last given, null included; it is not rebuilt from Settings.
        /// </summary>
        private string _connectionString;
        private ConnectionState _state = ConnectionState.Closed;

        /// <summary>
        /// Starts with an empty dictionary so Settings is not null before a connection string is
        /// set; _connectionString stays null.
        /// </summary>
        protected BaseConnection()
        {
            Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        protected BaseConnection(string connectionString)
        {
            ApplyConnectionString(connectionString);
        }

        protected Dictionary<string, string> Settings { get; private set; }

        protected ILogger Logger { get; set; }

        /// <summary>
        /// Setting it reads the pairs into a new Settings dictionary; a repeated key keeps its last
        /// value.
        /// </summary>
        public override string ConnectionString
        {
            get { return _connectionString; }
            set { ApplyConnectionString(value); }
        }

        /// <summary>
        /// Builds the whole dictionary before assigning either field, so a part without '=' throws
        /// ArgumentException and keeps the previous string and Settings. Null is read as empty and
        /// gives empty Settings. Example: "Host = a ; ;Key=b=c" gives Host -&gt; "a" and Key -&gt;
        /// "b=c", because only the first '=' splits and blank parts are skipped.
        /// </summary>
        private void ApplyConnectionString(string connectionString)
        {
            var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in (connectionString ?? string.Empty).Split(';'))
            {
                if (string.IsNullOrWhiteSpace(pair))
                    continue;
                var separator = pair.IndexOf('=');
                if (separator < 0)
                    throw new ArgumentException($"Connection string part '{pair}' is not in the form key=value.");
                // Both key and value are trimmed; "=x" is accepted and gives an empty key.
                settings[pair.Substring(0, separator).Trim()] = pair.Substring(separator + 1).Trim();
            }

            _connectionString = connectionString;
            Settings = settings;
        }

        public override string Database => string.Empty;

        public override string DataSource => string.Empty;

        public override string ServerVersion => string.Empty;

        public override ConnectionState State => _state;

        /// <summary>
        /// Nothing in Settings is checked here, so a wrong setting only shows up when a command
        /// runs.
        /// </summary>
        public override void Open()
        {
            _state = ConnectionState.Open;
        }

        public override void Close()
        {
            _state = ConnectionState.Closed;
        }

        /// <summary>
        /// The new modifier hides DbConnection.CreateCommand so that callers get TCommand;
        /// base-typed calls reach it through CreateDbCommand.
        /// </summary>
        public new TCommand CreateCommand()
        {
            var command = new TCommand();
            command.Connection = this;
            return command;
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The state is set to Closed before base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            Logger?.Dispose(disposing);
            base.Dispose(disposing);
        }
    }
}
