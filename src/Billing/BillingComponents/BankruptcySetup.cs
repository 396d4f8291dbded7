/*
 * Reads the bankruptcy setup: the line item type and reason that a discharge adjustment is posted
 * with. Only the first row by lowest key is used. Without a row the properties keep their initial
 * empty objects and the call still returns success.
 */
namespace Welririx.Billing
{
	using Npgsql;
	using Welririx.Core;
	using Welririx.Core.Business;

	public class AdjustmentReason
	{
		public string Code { get; set; } = NullDefault.StringDefault;
	}

	public interface IBankruptcySetup
	{
		int BankruptcySetupKey { get; }
		LineItemSetup DischargeAdjustmentType { get; }
		AdjustmentReason DischargeAdjustmentReason { get; }
		Result GetBankruptcySetup();
	}

	/// <summary>
	/// The bankruptcy setup: the line item type and reason that a discharge adjustment is posted with.
	/// Without a setup row it stays the empty setup.
	/// </summary>
	public class BankruptcySetup : IBankruptcySetup, IComponent
	{
		public int BankruptcySetupKey { get; private set; }
		public LineItemSetup DischargeAdjustmentType { get; private set; } = new LineItemSetup();
		public AdjustmentReason DischargeAdjustmentReason { get; private set; } = new AdjustmentReason();

		public Result GetBankruptcySetup()
		{
			Result result = Result.Success;
			using (NpgsqlConnection connection = BillingDatabase.Open())
			using (NpgsqlDataReader reader = BillingDatabase.Command(connection, @"select bankruptcy_setup_key, discharge_line_item_setup_key,
				discharge_reason_code from bankruptcy_setup order by bankruptcy_setup_key limit 1").ExecuteReader())
			{
				if (reader.Read())
				{
					BankruptcySetupKey = reader.GetInt32(0);
					// A NULL discharge_line_item_setup_key is not handled here, because GetInt32
					// reads the column directly.
					DischargeAdjustmentType = new LineItemSetup { LineItemSetupKey = reader.GetInt32(1) };
					DischargeAdjustmentReason = new AdjustmentReason { Code = BillingDatabase.Text(reader[2]) };
				}
			}
			return result;
		}
	}
}
