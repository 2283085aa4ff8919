// Stand-in for NGUI (the UI toolkit): a label's text and a tween that plays forward.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
}

public class UITweener : MonoBehaviour
{
	public void PlayForward() { enabled = true; }
}
