/*
 * Tests OtenetCorporate: Init must show the configured account in Name and throw when keys are
 * missing, and SendSmsMessage must fail for a wrong password or a number one digit short.
 */
using System.Collections.Generic;
using SmsServiceOtenetCorporate;
using Xunit;

public class OtenetCorporateTests
{
	/// <summary>
	/// Init is asserted true even for the wrong password, so a bad credential only shows up when
	/// sending.
	/// </summary>
	private static OtenetCorporate Service(string password)
	{
		OtenetCorporate service = new OtenetCorporate();
		Assert.True(service.Init(new Dictionary<string, string> { { "username", "alice" }, { "password", password } }));
		return service;
	}

	[Fact]
	public void InitConfiguresTheAccountShownInName()
	{
		Assert.Equal("Otenet Corporate (alice)", Service("secret").Name);
		Assert.Throws<KeyNotFoundException>(() => new OtenetCorporate().Init(new Dictionary<string, string>()));
	}

	// Run inside stubs/web2sms.py with the account alice:secret.
	[Theory]
	[InlineData("secret", "+30 691 234 5678", true)]
	[InlineData("wrong", "+30 691 234 5678", false)]
	[InlineData("secret", "+30 691 234 567", false)]
	public void SendSmsMessageIsTrueOnlyOnTheConfirmation(string password, string recipient, bool sent)
	{
		Assert.Equal(sent, Service(password).SendSmsMessage(recipient, "Hello there"));
	}
}
