using System.Collections.Generic;
using SmsServiceOtenetCorporate;
using Xunit;

public class OtenetCorporateTests
{
	[Fact]
	public void InitConfiguresTheAccountShownInName()
	{
		OtenetCorporate service = new OtenetCorporate();
		Assert.True(service.Init(new Dictionary<string, string> { { "username", "alice" }, { "password", "secret" } }));
		Assert.Equal("Otenet Corporate (alice)", service.Name);
		Assert.Throws<KeyNotFoundException>(() => new OtenetCorporate().Init(new Dictionary<string, string>()));
	}
}
