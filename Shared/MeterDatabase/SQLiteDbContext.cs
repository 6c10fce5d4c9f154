/*
 * Builds an Entity Framework Core context over a SQLite file whose path comes from a global
 * setting, a built-in default or the caller, and resolves that path against the application's base
 * directory.
 */
using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Shared.Infra;

namespace Shared.MeterDatabase
{
    public class SQLiteDbContext : SQLiteDbContextGenerated
    {
        private const string DefaultLocation = @"Data Source=.\Databases\Fenrinor-Meter-Database.sqlite";

        private readonly string _connection;

        public string Language { get; set; }

        internal SQLiteDbContext()
        {
            _connection = string.IsNullOrWhiteSpace(GlobalSettings.MeterDatabaseLocation) ? DefaultLocation : $"Data Source={GlobalSettings.MeterDatabaseLocation}";
        }

        internal SQLiteDbContext(string path)
        {
            _connection = $"Data Source={path}";
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // Options supplied from outside take precedence, so the stored connection is ignored.
            if (optionsBuilder.IsConfigured) return;

            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder(_connection);
            // Relative paths resolve from the executable's folder, not the working directory;
            // rooted paths pass through Path.Combine unchanged.
            builder.DataSource = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, builder.DataSource);

            optionsBuilder.UseSqlite(builder.ToString());
        }

        public void Detach(object entity)
        {
            // A detached entity is no longer tracked, so SaveChanges ignores it.
            Entry(entity).State = EntityState.Detached;
        }
    }
}
