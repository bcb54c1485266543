// Stand-in for NGUI, the game's UI plug-in: its widgets hold what the scripts set, and draw nothing.
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UITexture : MonoBehaviour
{
	public Color color = Color.white;
	public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
	public GameObject tweenTarget;
}
