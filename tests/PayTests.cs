/*
 * Adds the Facebook example Pay menu by type name to a bare Menu object, sends a typed product,
 * and checks that the result comes back cancelled with the purchase action and quantity 1.
 */
using UnityEngine;
using Xunit;

public class PayTests : GameTest
{
	[Fact]
	public void PayExampleSendsTheTypedProductAndKeepsTheUnpaidResult()
	{
		SceneBuilder.Load("Pay", "Menu");
		var pay = (Facebook.Unity.Example.MenuBase)SceneBuilder.Get("Menu").AddComponent(typeof(LogoAct).Assembly.GetType("Facebook.Unity.Example.Pay"));
		Host.Frame();
		Assert.Null(pay.LastResult);
		Host.Type("Product: ", "https://example.com/gold.html");
		Host.Press("Call Pay");
		Host.Frame();
		Assert.True(pay.LastResult.Cancelled);
		Assert.Contains("\"product\":\"https://example.com/gold.html\",\"action\":\"purchaseitem\",\"quantity\":1", pay.LastResult.RawResult);
	}
}
