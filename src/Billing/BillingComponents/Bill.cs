/*
 * Models an account's bills and loads the unpaid ones. BillCollection reads the account's bills
 * whose component sum is positive, keyed by bill_key. On the same connection it then reads the
 * account's bill-linked line items and attaches each to its bill. Bill.CurrentUnpaidAmount adds
 * the components and can subtract the amounts of line items held in a pending state.
 */
namespace Welririx.Billing
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Npgsql;
	using Welririx.Core;
	using Welririx.Core.Business;

	public class BillTypeSetup
	{
		public string BillType { get; set; }
	}

	public interface IBill
	{
		int BillKey { get; }
		BillTypeSetup BillType { get; }
		string BillNumber { get; }
		DateTime BillDate { get; }
		DateTime DueDate { get; }
		decimal Principal { get; }
		decimal PRAdjustment { get; }
		decimal PRPayment { get; }
		decimal Penalty { get; }
		decimal PEAdjustment { get; }
		decimal PEPayment { get; }
		IEnumerable<ILineItem> LineItems { get; }
		decimal CurrentUnpaidAmount(bool bExcludePending);
	}

	/// <summary>
	/// A bill: its principal and penalty with their adjustments and payments (negative), other charges, and line items.
	/// </summary>
	public class Bill : IBill
	{
		public int BillKey { get; set; }
		public BillTypeSetup BillType { get; set; }
		public string BillNumber { get; set; }
		public DateTime BillDate { get; set; }
		public DateTime DueDate { get; set; }
		public decimal Principal { get; set; }
		public decimal PRAdjustment { get; set; }
		public decimal PRPayment { get; set; }
		public decimal Penalty { get; set; }
		public decimal PEAdjustment { get; set; }
		public decimal PEPayment { get; set; }
		public decimal OtherCharges { get; set; }
		/// <summary>
		/// The loader fills this list; IBill.LineItems exposes the same list as read-only ILineItem
		/// items.
		/// </summary>
		public List<LineItem> LineItems { get; } = new List<LineItem>();

		IEnumerable<ILineItem> IBill.LineItems
		{
			get { return LineItems; }
		}

		/// <summary>
		/// What is still owed on the bill; without the line items held in a pending state when bExcludePending.
		/// </summary>
		public decimal CurrentUnpaidAmount(bool bExcludePending)
		{
			// Any state other than None counts as pending. For example, principal 100, PRPayment
			// -40 and a line item of 25 pending Bankruptcy give 35 with exclusion and 60 without.
			// A negative pending amount raises the result.
			decimal pending = bExcludePending ? LineItems.Where(li => li.PendingType != LineItemPendingStatus.None).Sum(li => li.Amount) : 0;
			return Principal + PRAdjustment + PRPayment + Penalty + PEAdjustment + PEPayment + OtherCharges - pending;
		}
	}

	public interface IBillCollection : IEnumerable
	{
		Result LoadAllUnPaidBillByAccountKey(int accountKey);
	}

	public class BillCollection : List<IBill>, IBillCollection, IComponent
	{
		/// <summary>
		/// Loads the account's bills with something unpaid, each with its line items.
		/// </summary>
		public Result LoadAllUnPaidBillByAccountKey(int accountKey)
		{
			Result result = Result.Success;
			// Bills are keyed by bill_key so the second query can attach line items without
			// another lookup.
			Dictionary<int, Bill> bills = new Dictionary<int, Bill>();
			using (NpgsqlConnection connection = BillingDatabase.Open())
			{
				using (NpgsqlDataReader reader = BillingDatabase.Command(connection, @"select bill_key, bill_type, bill_number, bill_date, due_date,
					principal, pr_adjustment, pr_payment, penalty, pe_adjustment, pe_payment, other_charges from bill
					where account_key = $1 and principal + pr_adjustment + pr_payment + penalty + pe_adjustment + pe_payment + other_charges > 0
					order by bill_date, bill_key", accountKey).ExecuteReader())
				{
					while (reader.Read())
					{
						bills.Add(reader.GetInt32(0), new Bill
						{
							BillKey = reader.GetInt32(0),
							BillType = new BillTypeSetup { BillType = reader.GetString(1) },
							BillNumber = reader.GetString(2),
							BillDate = reader.GetDateTime(3),
							DueDate = reader.GetDateTime(4),
							Principal = reader.GetDecimal(5),
							PRAdjustment = reader.GetDecimal(6),
							PRPayment = reader.GetDecimal(7),
							Penalty = reader.GetDecimal(8),
							PEAdjustment = reader.GetDecimal(9),
							PEPayment = reader.GetDecimal(10),
							OtherCharges = reader.GetDecimal(11)
						});
					}
				}
				using (NpgsqlDataReader reader = BillingDatabase.Command(connection,
					"select bill_key, amount, pending_type from line_item where account_key = $1 and bill_key is not null", accountKey).ExecuteReader())
				{
					while (reader.Read())
					{
						Bill bill;
						if (bills.TryGetValue(reader.GetInt32(0), out bill))
						{
							// pending_type is stored as an enum member name, as Enum.Parse
							// requires.
							bill.LineItems.Add(new LineItem { Amount = reader.GetDecimal(1), PendingType = (LineItemPendingStatus)Enum.Parse(typeof(LineItemPendingStatus), reader.GetString(2)) });
						}
					}
				}
			}
			// The list is replaced only after both reads finish, so an exception during loading
			// leaves the earlier contents in place.
			Clear();
			AddRange(bills.Values);
			return result;
		}
	}
}
