// Stand-in for the Naver App Store in-app purchase plugin (billing): every payment request is
// answered unpaid through its canceled callback; consuming without a purchase fails.
using System;
using UnityEngine;

public class NIAPPurchase
{
	string payload;
	string json;
	string signature;

	internal NIAPPurchase(string payload, string json, string signature)
	{
		this.payload = payload;
		this.json = json;
		this.signature = signature;
	}

	public string getDeveloperPayload() => payload;
	public string getOriginalPurchaseAsJsonText() => json;
	public string getSignature() => signature;
}

public class NIAPResult { }

public class NIAPResultError
{
	string code;
	string message;

	public NIAPResultError(string code, string message)
	{
		this.code = code;
		this.message = message;
	}

	public string getCode() => code;
	public string getMessage() => message;
}

public class NIAPNativeExtension
{
	public static NIAPNativeExtension Instance { get; } = new NIAPNativeExtension();

	public void requestPayment(string productCode, int niapRequestCode, string payLoad, Action<NIAPPurchase> success, Action<NIAPResult> canceled, Action<NIAPResultError> failure)
	{
		// Every request is answered at once through canceled, whatever the product code; the real
		// plugin first takes the user through the store's payment screen.
		canceled(new NIAPResult());
	}

	public void requestConsume(string originalPurchaseAsJsonText, string signature, Action<NIAPResult> success, Action<NIAPResultError> failure)
	{
		failure(new NIAPResultError("-1", "no purchase"));
	}

	public void showMessage(string message)
	{
		Debug.Log(message);
	}
}
