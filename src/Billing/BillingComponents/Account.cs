namespace Welririx.Billing
{
	using Npgsql;
	using Welririx.Core;
	using Welririx.Core.Business;

	/// <summary>
	/// The state a line item is held in while it is not collected.
	/// </summary>
	public enum LineItemPendingStatus
	{
		None,
		Bankruptcy
	}

	public interface ILineItem
	{
		LineItemPendingStatus PendingType { get; }
	}

	/// <summary>
	/// An amount posted on an account, on a bill or on the account itself.
	/// </summary>
	public class LineItem : ILineItem
	{
		public decimal Amount { get; set; }
		public LineItemPendingStatus PendingType { get; set; }
	}

	public class LineItemSetup
	{
		public int LineItemSetupKey { get; set; }
	}

	/// <summary>
	/// A customer account and its line items.
	/// </summary>
	public class Account : IComponent
	{
		public int AccountKey { get; set; }

		/// <summary>
		/// The sum of the account's line items pending Bankruptcy under that bankruptcy.
		/// </summary>
		public Result GetLineItemPendingStatesBankruptcyBalance(int bankruptcyKey, out decimal balance)
		{
			Result result = Result.Success;
			using (NpgsqlConnection connection = BillingDatabase.Open())
			{
				balance = (decimal)BillingDatabase.Command(connection, @"select coalesce(sum(amount), 0) from line_item
					where account_key = $1 and bankruptcy_key = $2 and pending_type = $3",
					AccountKey, bankruptcyKey, LineItemPendingStatus.Bankruptcy.ToString()).ExecuteScalar();
			}
			return result;
		}
	}
}
