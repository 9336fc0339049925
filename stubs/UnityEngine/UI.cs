// Stand-in for Unity's uGUI button (UnityEngine.UI), which an effects helper holds a reference to.
namespace UnityEngine.UI
{
	public class Button : MonoBehaviour { }
}
