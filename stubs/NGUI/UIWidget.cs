// Stand-in for NGUI (Tasharen's UI kit) widgets: UIWidget, UILabel, UISprite, UISpriteData, UIAtlas, UIFont.
// Only the members this game calls, written from its callers. Nothing is drawn: widgets just hold their state.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = Color.white;
	int mDepth;
	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
}

public class UISpriteData
{
	public string name;
	public int width = 30;
	public int height = 30;
}

public class UISprite : UIWidget
{
	public string spriteName = "";
	public UIAtlas atlas;
	float mFill = 1f;
	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
	// No atlas pixels to measure: every sprite reports the same fixed size.
	public UISpriteData GetAtlasSprite() { return new UISpriteData { name = spriteName }; }
	public void MakePixelPerfect() { }
}

public class UIAtlas : MonoBehaviour { }

public class UIFont : MonoBehaviour { }

// Component lookups that never add anything (the engine may auto-add some types on GetComponent).
static class NGUIFind
{
	public static T Get<T>(GameObject go) where T : class
	{
		if (go == null) return null;
		foreach (Component c in go.GetComponents<Component>())
		{
			T t = c as T;
			if (t != null && c != null) return t;
		}
		return null;
	}
}
