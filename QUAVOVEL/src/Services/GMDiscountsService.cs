using System.Collections.Generic;
using System.Threading.Tasks;

namespace QUAVOVEL.Services
{
	/// <summary>
	/// Checks campaign (discount) codes: GET Discounts?code=X answers 2xx for a valid code and
	/// 404 for an unknown one.
	/// </summary>
	public class GMDiscountsService : GMBaseService
	{
		private const string CodeParameter = "code";

		public GMDiscountsService()
			: base("Discounts")
		{
		}

		/// <summary>
		/// Throws when the code is not accepted; LastStatusCode then tells why.
		/// </summary>
		public async Task CheckCode(string code)
		{
			var parameters = new Dictionary<string, object>()
			{
				{ CodeParameter, code },
			};
			await Get<byte[]>(parameters, null, false, null, 1);
		}
	}
}
