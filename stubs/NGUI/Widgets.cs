// Stands in for NGUI's widgets and panel: UIRect, UIWidget, UIBasicSprite, UISprite, UITexture, UILabel, UIAtlas, UIPanel.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color { get; set; } = new Color(1f, 1f, 1f);
	public int depth { get; set; }
	public int width { get; set; } = 100;
	public int height { get; set; } = 100;

	public override float alpha {
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public Vector2 localSize => new Vector2(width, height);

	/// <summary>
	/// Empty in this stub, whereas NGUI's MakePixelPerfect resizes the widget to the pixel size of
	/// its sprite or texture.
	/// </summary>
	public virtual void MakePixelPerfect() {
	}
}

public abstract class UIBasicSprite : UIWidget
{
	public bool applyGradient;
	public Color gradientTop = new Color(1f, 1f, 1f);
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
}

public class UISprite : UIBasicSprite
{
	public string spriteName { get; set; }
	public UIAtlas atlas { get; set; }
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture { get; set; }
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text {
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UIAtlas : MonoBehaviour
{
}

public class UIPanel : UIRect
{
	public override float alpha { get; set; } = 1f;
	public int depth { get; set; }
	public Vector2 clipOffset { get; set; }
	public Vector4 baseClipRegion { get; set; }
}
