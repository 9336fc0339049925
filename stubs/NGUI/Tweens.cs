// Stand-ins for NGUI's tweens: an enabled tween runs from its start to its end over its duration
// on the host's frames (NGUI's default, unscaled time), forward or in reverse, and then disables
// itself. TweenPosition moves the local position; alpha and rotation are only held as a value.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1;
	float factor;
	int direction = 1;

	public void Play()
	{
		direction = 1;
		enabled = true;
	}

	public void PlayReverse()
	{
		direction = -1;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		factor = direction > 0 ? 0 : 1;
		Sample(factor);
	}

	void Update()
	{
		factor += direction * (duration > 0 ? Time.unscaledDelta / duration : 1);
		factor = factor < 0 ? 0 : factor > 1 ? 1 : factor;
		Sample(factor);
		if (factor == (direction > 0 ? 1 : 0)) enabled = false;
	}

	protected abstract void Sample(float f);
}

public class TweenAlpha : UITweener
{
	public float from = 1;
	public float to = 1;
	public float value = 1;

	protected override void Sample(float f) => value = from + (to - from) * f;
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Sample(float f) => transform.localPosition = from + (to - from) * f;
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public Vector3 value;

	protected override void Sample(float f) => value = from + (to - from) * f;
}
