using Xunit;

namespace QUAVOVEL.Tests
{
	[Collection("phone")]
	public class RegistrationTests
	{
		[Fact]
		public void RegisterNewUserReachesMap()
		{
			using var s = new PhoneSession();
			var screen = s.Register();
			Assert.Contains("MapOrderPage", screen);
		}
	}
}
