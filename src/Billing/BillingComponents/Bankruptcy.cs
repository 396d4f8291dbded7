/*
 * Loads, saves and resolves a bankruptcy record. LoadByKey needs BankruptcyKey set first. It fills
 * every property from one row joined with the finalizing and resolving employees' names and the
 * resolution description. Update writes every property back, so it should follow a load.
 * ResolveBankruptcy writes only the resolution fields and status. In the same transaction it
 * returns this bankruptcy's held line items to None, which takes them out of the balance that
 * Account sums. Through BillingDatabase, the null date and the string default go to the database
 * as NULL and come back as those defaults.
 */
namespace Welririx.Billing
{
	using System;
	using Npgsql;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;

	/// <summary>
	/// Statuses are stored and parsed by member name, so renaming a member leaves rows holding the
	/// old name unreadable by LoadByKey.
	/// </summary>
	public enum BankruptcyStatus
	{
		None,
		Petitioned,
		Granted,
		Denied,
		Canceled,
		Approved,
		Discharged,
		DischargeComplete,
		PendingDischargeNone,
		PendingDischargeOutstanding
	}

	public interface IBankruptcy
	{
		int BankruptcyKey { get; set; }
		Account Account { get; }
		BankruptcyStatus BankruptcyStatus { get; set; }
		DateTime BankruptcyDateTime { get; }
		DateTime NotifyDateTime { get; set; }
		DateTime AcceptedDateTime { get; set; }
		BankruptcyType BankruptcyType { get; }
		string BankruptcyNumber { get; set; }
		decimal BankruptcyInitialAmount { get; }
		decimal DischargedDebt { get; set; }
		DateTime FinalizedDateTime { get; set; }
		Employee FinalizedBy { get; set; }
		DateTime ResolvedDateTime { get; set; }
		Employee ResolutionBy { get; set; }
		ResolutionCode Resolution { get; }
		Result LoadByKey();
		Result Update();
		Result ResolveBankruptcy();
	}

	public class BankruptcyType
	{
		public string Code { get; set; } = NullDefault.StringDefault;
	}

	/// <summary>
	/// How a bankruptcy was resolved; the null record (no code) while it is not.
	/// </summary>
	public class ResolutionCode
	{
		public string Code { get; set; } = NullDefault.StringDefault;
		public string Description { get; set; } = NullDefault.StringDefault;

		/// <summary>
		/// A code made only of spaces also counts as the null record, because the test trims first.
		/// </summary>
		public bool IsNullRec
		{
			get { return Code.Trim().Length == 0; }
		}
	}

	/// <summary>
	/// A bankruptcy filed for an account.
	/// </summary>
	public class Bankruptcy : IBankruptcy, IComponent
	{
		/// <summary>
		/// LoadByKey reads this row by column position 0 to 16, so the select list and those
		/// ordinals must change together. The left joins keep the row when the finalizer, resolver
		/// or resolution code has no match; the missing names then read as the string default.
		/// </summary>
		private const string m_SelectByKey = @"select b.account_key, b.status, b.bankruptcy_date, b.notify_date, b.accepted_date,
			b.bankruptcy_type, b.bankruptcy_number, b.initial_amount, b.discharged_debt, b.finalized_date, b.finalized_by,
			fe.name, b.resolved_date, b.resolution_by, re.name, b.resolution_code, rc.description
			from bankruptcy b left join employee fe on fe.employee_id = b.finalized_by
			left join employee re on re.employee_id = b.resolution_by left join resolution_code rc on rc.code = b.resolution_code
			where b.bankruptcy_key = $1";

		public int BankruptcyKey { get; set; }
		/// <summary>
		/// These initial objects keep Update and ResolveBankruptcy from dereferencing null before
		/// any load.
		/// </summary>
		public Account Account { get; private set; } = new Account();
		public BankruptcyStatus BankruptcyStatus { get; set; }
		public DateTime BankruptcyDateTime { get; private set; }
		public DateTime NotifyDateTime { get; set; }
		public DateTime AcceptedDateTime { get; set; }
		public BankruptcyType BankruptcyType { get; private set; } = new BankruptcyType();
		public string BankruptcyNumber { get; set; } = NullDefault.StringDefault;
		public decimal BankruptcyInitialAmount { get; private set; }
		public decimal DischargedDebt { get; set; }
		public DateTime FinalizedDateTime { get; set; }
		public Employee FinalizedBy { get; set; } = new Employee();
		public DateTime ResolvedDateTime { get; set; }
		public Employee ResolutionBy { get; set; } = new Employee();
		public ResolutionCode Resolution { get; private set; } = new ResolutionCode();

		public Result LoadByKey()
		{
			Result result = Result.Success;
			using (NpgsqlConnection connection = BillingDatabase.Open())
			using (NpgsqlDataReader reader = BillingDatabase.Command(connection, m_SelectByKey, BankruptcyKey).ExecuteReader())
			{
				// The key is the table's key, so at most one row is read.
				if (reader.Read())
				{
					Account = new Account { AccountKey = reader.GetInt32(0) };
					// The stored status must be an enum member name in exact case for Enum.Parse
					// to accept it.
					BankruptcyStatus = (BankruptcyStatus)Enum.Parse(typeof(BankruptcyStatus), reader.GetString(1));
					BankruptcyDateTime = BillingDatabase.Date(reader[2]);
					NotifyDateTime = BillingDatabase.Date(reader[3]);
					AcceptedDateTime = BillingDatabase.Date(reader[4]);
					BankruptcyType = new BankruptcyType { Code = BillingDatabase.Text(reader[5]) };
					BankruptcyNumber = BillingDatabase.Text(reader[6]);
					// Unlike the dates and texts, the two amounts are read with GetDecimal and are
					// not passed through a null mapping.
					BankruptcyInitialAmount = reader.GetDecimal(7);
					DischargedDebt = reader.GetDecimal(8);
					FinalizedDateTime = BillingDatabase.Date(reader[9]);
					FinalizedBy = new Employee { EmployeeID = BillingDatabase.Text(reader[10]), Name = BillingDatabase.Text(reader[11]) };
					ResolvedDateTime = BillingDatabase.Date(reader[12]);
					ResolutionBy = new Employee { EmployeeID = BillingDatabase.Text(reader[13]), Name = BillingDatabase.Text(reader[14]) };
					Resolution = new ResolutionCode { Code = BillingDatabase.Text(reader[15]), Description = BillingDatabase.Text(reader[16]) };
				}
				else
				{
					// When no row matches, every property keeps its earlier value and only the
					// returned result reports NoDataFound.
					result += new Result(this, 1, ResultSeverity.NoDataFound, "No bankruptcy " + BankruptcyKey);
				}
			}
			return result;
		}

		/// <summary>
		/// Writes every field of the bankruptcy.
		/// </summary>
		public Result Update()
		{
			// Every column is overwritten from the current properties, so an instance that was
			// never loaded would write its defaults. Null dates and the string default are stored
			// as NULL.
			Result result = Result.Success;
			using (NpgsqlConnection connection = BillingDatabase.Open())
			{
				BillingDatabase.Command(connection, @"update bankruptcy set account_key = $2, status = $3, bankruptcy_date = $4,
					notify_date = $5, accepted_date = $6, bankruptcy_type = $7, bankruptcy_number = $8, initial_amount = $9,
					discharged_debt = $10, finalized_date = $11, finalized_by = $12, resolved_date = $13, resolution_by = $14,
					resolution_code = $15 where bankruptcy_key = $1",
					BankruptcyKey, Account.AccountKey, BankruptcyStatus.ToString(), BankruptcyDateTime, NotifyDateTime, AcceptedDateTime,
					BankruptcyType.Code, BankruptcyNumber, BankruptcyInitialAmount, DischargedDebt, FinalizedDateTime,
					FinalizedBy.EmployeeID, ResolvedDateTime, ResolutionBy.EmployeeID, Resolution.Code).ExecuteNonQuery();
			}
			return result;
		}

		/// <summary>
		/// Saves the resolution (code, resolved date and by, status) and lifts the Bankruptcy pending state
		/// from the account's line items held under this bankruptcy.
		/// </summary>
		public Result ResolveBankruptcy()
		{
			// The caller sets Resolution.Code, ResolvedDateTime, ResolutionBy and BankruptcyStatus
			// beforehand, and Account.AccountKey must already be loaded.
			Result result = Result.Success;
			using (NpgsqlConnection connection = BillingDatabase.Open())
			using (NpgsqlTransaction transaction = connection.BeginTransaction())
			{
				BillingDatabase.Command(connection, @"update bankruptcy set resolution_code = $2, resolved_date = $3, resolution_by = $4,
					status = $5 where bankruptcy_key = $1",
					BankruptcyKey, Resolution.Code, ResolvedDateTime, ResolutionBy.EmployeeID, BankruptcyStatus.ToString()).ExecuteNonQuery();
				// Only line items of this account and bankruptcy that are still pending Bankruptcy
				// change to None; items in any other state are left as they are.
				BillingDatabase.Command(connection, @"update line_item set pending_type = $3
					where account_key = $1 and bankruptcy_key = $2 and pending_type = $4",
					Account.AccountKey, BankruptcyKey, LineItemPendingStatus.None.ToString(), LineItemPendingStatus.Bankruptcy.ToString()).ExecuteNonQuery();
				// Both updates are committed together here; if this point is not reached,
				// disposing the uncommitted transaction leaves neither applied.
				transaction.Commit();
			}
			return result;
		}
	}
}
