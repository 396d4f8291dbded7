/*
 * Records debt discharged from a bankruptcy and reads a bankruptcy's discharges back. Add first
 * loads the bankruptcy setup. In one transaction it then inserts the discharge row and a negative
 * line item held pending Bankruptcy under the same bankruptcy key. Account's pending balance
 * counts that line item until ResolveBankruptcy releases it. The collection replaces its contents
 * with the bankruptcy's discharges, newest date first.
 */
namespace Welririx.Billing
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Npgsql;
	using Welririx.Core;
	using Welririx.Core.AccessControl;
	using Welririx.Core.Business;

	public interface IBankruptcyDischarge
	{
		IBankruptcy Bankruptcy { get; }
		decimal DischargedAmount { get; set; }
		Employee DischargedBy { get; set; }
		DateTime DischargedDateTime { get; set; }
		Result Add(int accountKey);
	}

	public interface IBankruptcyDischargeCollection : IEnumerable
	{
		int Count { get; }
		IBankruptcyDischarge this[int index] { get; }
		Result GetDischargeByBankruptcyKey(int bankruptcyKey);
	}

	/// <summary>
	/// Debt discharged from a bankruptcy.
	/// </summary>
	public class BankruptcyDischarge : IBankruptcyDischarge, IComponent
	{
		/// <summary>
		/// The caller sets Bankruptcy.BankruptcyKey before Add; the interface exposes only a
		/// getter, but the key itself is settable.
		/// </summary>
		public IBankruptcy Bankruptcy { get; } = new Bankruptcy();
		public decimal DischargedAmount { get; set; }
		public Employee DischargedBy { get; set; } = new Employee();
		public DateTime DischargedDateTime { get; set; }

		/// <summary>
		/// Records the discharge and posts on the account the setup's discharge adjustment of minus
		/// the amount, pending Bankruptcy under the bankruptcy.
		/// </summary>
		public Result Add(int accountKey)
		{
			Result result = Result.Success;
			BankruptcySetup setup = new BankruptcySetup();
			// If loading the setup fails, nothing is inserted. A missing setup row still succeeds,
			// and the adjustment then gets setup key 0 and the default reason, which Command
			// stores as NULL.
			result += setup.GetBankruptcySetup();
			if (result.IsSuccess)
			{
				using (NpgsqlConnection connection = BillingDatabase.Open())
				using (NpgsqlTransaction transaction = connection.BeginTransaction())
				{
					BillingDatabase.Command(connection, @"insert into bankruptcy_discharge (bankruptcy_key, discharged_amount, discharged_by, discharged_date)
						values ($1, $2, $3, $4)", Bankruptcy.BankruptcyKey, DischargedAmount, DischargedBy.EmployeeID, DischargedDateTime).ExecuteNonQuery();
					// The adjustment carries the discharge negated; for example, a discharge of
					// 1200.00 posts -1200.00 pending Bankruptcy with no bill.
					BillingDatabase.Command(connection, @"insert into line_item (account_key, line_item_setup_key, reason_code, amount, pending_type, bankruptcy_key)
						values ($1, $2, $3, $4, $5, $6)", accountKey, setup.DischargeAdjustmentType.LineItemSetupKey, setup.DischargeAdjustmentReason.Code,
						-DischargedAmount, LineItemPendingStatus.Bankruptcy.ToString(), Bankruptcy.BankruptcyKey).ExecuteNonQuery();
					transaction.Commit();
				}
			}
			return result;
		}
	}

	/// <summary>
	/// A bankruptcy's discharges, the newest first.
	/// </summary>
	public class BankruptcyDischargeCollection : List<IBankruptcyDischarge>, IBankruptcyDischargeCollection, IComponent
	{
		public Result GetDischargeByBankruptcyKey(int bankruptcyKey)
		{
			Result result = Result.Success;
			// Clearing first makes a repeat call replace the list instead of appending to it.
			Clear();
			using (NpgsqlConnection connection = BillingDatabase.Open())
			using (NpgsqlDataReader reader = BillingDatabase.Command(connection, @"select d.discharged_amount, d.discharged_by, e.name, d.discharged_date
				from bankruptcy_discharge d left join employee e on e.employee_id = d.discharged_by
				where d.bankruptcy_key = $1 order by d.discharged_date desc, d.bankruptcy_discharge_key desc", bankruptcyKey).ExecuteReader())
			{
				while (reader.Read())
				{
					BankruptcyDischarge discharge = new BankruptcyDischarge
					{
						DischargedAmount = reader.GetDecimal(0),
						DischargedBy = new Employee { EmployeeID = BillingDatabase.Text(reader[1]), Name = BillingDatabase.Text(reader[2]) },
						DischargedDateTime = reader.GetDateTime(3)
					};
					// Only the key is set on each discharge's Bankruptcy; its other fields keep
					// their defaults.
					discharge.Bankruptcy.BankruptcyKey = bankruptcyKey;
					Add(discharge);
				}
			}
			return result;
		}
	}
}
