/*
 * While shake is positive, each frame offsets the local position by up to shakeAmount on x and y
 * from where shaking began, and spends shake by deltaTime times decreaseFactor; when shake runs
 * out, that position is restored.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

	public float shake = 0;//揺れる残り時間
	public float shakeAmount = 0.05f;
	public float decreaseFactor = 1.0f;

	bool shaking = false;
	Vector3 originalPos;

	void Update () {
		if (shake > 0) {
			if (!shaking) {
				shaking = true;
				originalPos = transform.localPosition;
			}
			transform.localPosition = originalPos + new Vector3 (Random.Range (-shakeAmount, shakeAmount), Random.Range (-shakeAmount, shakeAmount), 0);
			shake -= Time.deltaTime * decreaseFactor;
		} else if (shaking) {
			shaking = false;
			shake = 0;
			transform.localPosition = originalPos;
		}
	}
}
