// Stand-in for the Facebook SDK for Unity (sign-in and payment): no account and no payment here,
// so sign-in and Canvas.Pay answer with a cancelled result. MenuBase, the SDK example's base
// class, draws through the GUILayout stand-in and keeps the last result.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public interface IResult
	{
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface IPayResult : IResult { }

	public interface ILoginResult : IResult { }

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	sealed class CancelledResult : IPayResult, ILoginResult
	{
		public bool Cancelled => true;
		public string RawResult { get; set; }
	}

	public static class FB
	{
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null) callback(new CancelledResult { RawResult = "{\"cancelled\":true}" });
		}

		public static class Canvas
		{
			public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
			{
				if (callback != null) callback(new CancelledResult { RawResult = "{\"product\":\"" + product + "\",\"action\":\"" + action + "\",\"quantity\":" + quantity + ",\"cancelled\":true}" });
			}
		}
	}
}

namespace Facebook.Unity.Example
{
	public abstract class MenuBase : MonoBehaviour
	{
		public IResult LastResult { get; private set; }

		protected abstract void GetGui();

		void OnGUI() => GetGui();

		protected bool Button(string label) => GUILayout.Button(label);

		protected void LabelAndTextField(string label, ref string text)
		{
			if (GUILayout.typed.TryGetValue(label, out string typed)) text = typed;
		}

		protected void HandleResult(IResult result) => LastResult = result;
	}
}
