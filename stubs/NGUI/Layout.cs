// Stand-ins for NGUI's layout and scrolling: UIGrid lays its children out in a row, UIScrollView
// goes back to where it started, UICenterOnChild records the centred child and reports it, and
// SpringPanel moves a panel to its target.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200;
	public bool repositionNow;

	public List<Transform> GetChildList()
	{
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
		return list;
	}

	public void Reposition()
	{
		repositionNow = false;
		List<Transform> children = GetChildList();
		for (int i = 0; i < children.Count; i++) children[i].localPosition = new Vector3(i * cellWidth, 0, 0);
	}

	void Update()
	{
		if (repositionNow) Reposition();
	}
}

public class UIScrollView : MonoBehaviour
{
	Vector3 start;

	void Awake()
	{
		start = transform.localPosition;
	}

	public void ResetPosition()
	{
		transform.localPosition = start;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public GameObject centeredObject { get; private set; }

	public void CenterOn(Transform target)
	{
		centeredObject = target.gameObject;
		if (onCenter != null) onCenter(centeredObject);
	}
}

public class SpringPanel : MonoBehaviour
{
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
		go.transform.localPosition = pos;
		return sp;
	}
}
