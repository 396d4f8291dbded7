namespace Welririx.Billing
{
	using System;
	using System.Configuration;
	using Npgsql;
	using Welririx.Core;

	/// <summary>
	/// The Billing database: connections (the "Billing" connection string) and commands
	/// with positional parameters ($1, $2 ...).
	/// </summary>
	internal static class BillingDatabase
	{
		// Read once: under Mono, System.Web's pages take over the configuration system of an AppDomain other than the first.
		private static readonly string m_ConnectionString = ConfigurationManager.ConnectionStrings["Billing"].ConnectionString;

		internal static NpgsqlConnection Open()
		{
			NpgsqlConnection connection = new NpgsqlConnection(m_ConnectionString);
			connection.Open();
			return connection;
		}

		/// <summary>
		/// A command whose parameters are the values; the null date and an empty string are stored as NULL.
		/// </summary>
		internal static NpgsqlCommand Command(NpgsqlConnection connection, string sql, params object[] values)
		{
			NpgsqlCommand command = new NpgsqlCommand(sql, connection);
			foreach (object value in values)
			{
				bool isNull = value == null || value.Equals(NullDefault.DateTimeDefault) || value.Equals(NullDefault.StringDefault);
				command.Parameters.Add(new NpgsqlParameter { Value = isNull ? DBNull.Value : value });
			}
			return command;
		}

		internal static DateTime Date(object value)
		{
			return value is DateTime ? (DateTime)value : NullDefault.DateTimeDefault;
		}

		internal static string Text(object value)
		{
			return value as string ?? NullDefault.StringDefault;
		}
	}
}
