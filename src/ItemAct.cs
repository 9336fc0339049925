using UnityEngine;

// アイテムもコインと同じく拾うとステージのコインになる (coin_plus はプレハブごとの値)
public class ItemAct : CoinAct {
}
