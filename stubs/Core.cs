// Stand-in for the Welririx framework (Welririx.Core*): results, conversions, null defaults,
// the component interface and the signed-in user. Only the members the applets call.
namespace Welririx.Core
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;

	public enum ResultSeverity
	{
		NoDataFound,
		Error
	}

	/// <summary>
	/// Outcome of an operation: success, or the messages of what went wrong.
	/// </summary>
	public class Result
	{
		private readonly List<string> m_Messages = new List<string>();
		private readonly List<ResultSeverity> m_Severities = new List<ResultSeverity>();

		public Result(object source, long code, ResultSeverity severity, string message)
		{
			m_Messages.Add(string.Format("{0} ({1} {2}): {3}", source.GetType().Name, severity, code, message));
			m_Severities.Add(severity);
		}

		private Result()
		{
		}

		public static Result Success
		{
			get { return new Result(); }
		}

		public bool IsSuccess
		{
			get { return m_Messages.Count == 0; }
		}

		public bool IsNoDataFound
		{
			get { return m_Severities.Contains(ResultSeverity.NoDataFound); }
		}

		public IEnumerable<string> Messages
		{
			get { return m_Messages; }
		}

		public static Result operator +(Result left, Result right)
		{
			Result result = new Result();
			foreach (Result part in new[] { left, right }.Where(r => r != null))
			{
				result.m_Messages.AddRange(part.m_Messages);
				result.m_Severities.AddRange(part.m_Severities);
			}
			return result;
		}
	}

	public static class Converter
	{
		/// <summary>
		/// Reads a number back, also one written with the culture's currency format ("C").
		/// </summary>
		public static decimal ConvertToDecimal(object value)
		{
			return decimal.Parse(Convert.ToString(value), NumberStyles.Currency, CultureInfo.CurrentCulture);
		}

		public static int CastToInt(object value)
		{
			return Convert.ToInt32(value);
		}
	}

	public static class NullDefault
	{
		public const string StringDefault = "";
		public const bool BoolDefault = false;
		public static readonly DateTime DateTimeDefault = DateTime.MinValue;
	}
}

namespace Welririx.Core.Business
{
	/// <summary>
	/// A business component, created by its moniker (the class's full name).
	/// </summary>
	public interface IComponent
	{
	}
}

namespace Welririx.Core.AccessControl
{
	using System.Collections.Generic;

	public class Employee
	{
		public string EmployeeID { get; set; } = "";
		public string Name { get; set; } = "";
	}

	public class UserInfo
	{
		public Employee Employee { get; set; }
	}

	/// <summary>
	/// The signed-in user and the rights granted to it.
	/// </summary>
	public class User
	{
		private readonly HashSet<int> m_Rights;

		public User(Employee employee, IEnumerable<int> rights)
		{
			UserInfo = new UserInfo { Employee = employee };
			m_Rights = new HashSet<int>(rights);
		}

		public UserInfo UserInfo { get; private set; }

		public Employee Employee
		{
			get { return UserInfo.Employee; }
		}

		public bool HasAccess(int right)
		{
			return m_Rights.Contains(right);
		}
	}
}
