/*
 * Gives the Soomla store six single-use goods, each with a store name, a gold amount as its
 * description and an item id.
 */
using Soomla.Store;

public class CoinAssets : IStoreAssets
{
	public VirtualGood[] GetGoods()
	{
		return new VirtualGood[] {
			new SingleUseVG("w1000", "500,000 골드", "w1000_item_id"),
			new SingleUseVG("w3000", "2,000,000 골드", "w3000_item_id"),
			new SingleUseVG("w5000", "5,000,000 골드", "w5000_item_id"),
			new SingleUseVG("w10000", "50,000,000 골드", "w10000_item_id"),
			new SingleUseVG("w30000", "200,000,000 골드", "w30000_item_id"),
			new SingleUseVG("w50000", "400,000,000 골드", "w50000_item_id")
		};
	}
}
