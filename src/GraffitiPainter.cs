/*
 * Paints on a 512×512 render texture shown on quadRend by stamping a color-tinted copy of
 * brushTexture at normalized positions, and moves a cursor quad over the surface. Start creates
 * and blanks the render texture. SetColor must run before the first stroke, since it builds the
 * tinted brush tex that UpdatePos draws. When EndGraffity arrives, graffityTrend is shown and the
 * cursor hidden; disabling releases the render texture.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class GraffitiPainter : MonoBehaviour, IGameEventListener
{
    private RenderTexture renderTexture;

    public Texture2D emptyTexture;
    public Texture2D brushTexture;

    public Renderer quadRend;
    public Transform quadCursor;
    private Material matCursor;

    public float minSize = 0.05f;
    public float maxSize = 0.12f;

    private float currentSize;

    /// <summary>
    /// Last stamped position; starting far outside 0..1 means the first stroke always draws.
    /// </summary>
    private float lastX = 1000f;
    private float lastY = 1000f;

    private Texture2D tex;

    public GameObject graffityTrend;

    public GameEvent EndGraffity;

    Color paintColor = default;


    private void OnEnable()
    {
        EndGraffity.AddListener(this);
    }

    private void OnDisable()
    {
        EndGraffity.RemoveListener(this);

        if (renderTexture != null)
        {
            renderTexture.Release();
        }

        if (quadCursor)
        {
            quadCursor.gameObject.SetActive(false);
        }
    }

    private void Start()
    {
        renderTexture = new RenderTexture(512, 512, 0, RenderTextureFormat.Default);
        DrawBlank(renderTexture);

        // The render texture becomes the quad's base map, so each stamp shows on the quad.
        quadRend.material.SetTexture("_BaseMap", renderTexture);
        currentSize = minSize;
        RenderTexture.active = null;

        if (quadCursor)
        {
            Renderer _quadRend = quadCursor.GetComponent<Renderer>();

            if (_quadRend)
            {
                matCursor = _quadRend.material;
            }

            quadCursor.gameObject.SetActive(false);
        }
    }
    private void DrawBlank(RenderTexture rt)
    {
        // render texture as new render target
        RenderTexture.active = rt;

        // clear!
        GL.Clear(true, true, Color.clear);

        // switch to 2D (ortho) drawing
        GL.PushMatrix();
        // Pixel space with a top-left origin, so the empty texture fills the target exactly.
        GL.LoadPixelMatrix(0, rt.width, rt.height, 0);
        Graphics.DrawTexture(new Rect(0, 0, rt.width, rt.height), emptyTexture);

        GL.PopMatrix();

        // restore active rendertexture
        RenderTexture.active = null;
    }

    public void SetColor(Color c)
    {
        paintColor = c;
        if (tex != null)
        {
            Destroy(tex);
        }
        // A new brush the size of brushTexture: every pixel takes the paint color, with alpha
        // copied from the brush so its shape is kept; the previous brush is destroyed first so
        // replaced textures do not pile up.
        tex = new Texture2D(brushTexture.width, brushTexture.height, TextureFormat.ARGB32, false);

        for (int i = 0; i < tex.height; i++)
        {
            for (int j = 0; j < tex.width; j++)
            {
                paintColor.a = brushTexture.GetPixel(j, i).a;
                tex.SetPixel(j, i, paintColor);
            }
        }

        tex.Apply();

        // The cursor shows the color fully opaque.
        paintColor.a = 1f;
        matCursor.SetColor("_BaseColor", paintColor);
    }

    public void UpdatePos(float x, float y, float painting)
    {
        // cursor visual
        if (quadCursor)
        {
            var pos = quadCursor.localPosition;
            // The cursor quad is centred on the surface, so 0.5 maps to local 0.
            pos.x = x - 0.5f;
            pos.y = y - 0.5f;
            quadCursor.localPosition = pos;
        }

        // not last, can paint in new place
        if (painting > Mathf.Epsilon)
        {
            // The cursor hides while painting and reappears once input stops.
            if (quadCursor)
            {
                quadCursor.gameObject.SetActive(false);
            }

			// A stroke that has not moved since the last stamp draws nothing.
			if (Mathf.Abs(lastX -x) < Mathf.Epsilon && Mathf.Abs(lastY -y) < Mathf.Epsilon)
			{
				return;
			}

			lastX = x;
			lastY = y;

			RenderTexture.active = renderTexture;

			// switch to 2D (ortho) drawing
			GL.PushMatrix();
			GL.LoadPixelMatrix(0, renderTexture.width, renderTexture.height, 0);
			// The pixel matrix puts y = 0 at the top, so y is flipped; with x 0.5, y 0.25 and a
			// 64-pixel brush this gives 256 and 384, and the rect starts at (224, 352), centring
			// the brush.
			y = 1 - y;
			x *= renderTexture.width;
			y *= renderTexture.height;

			x -= (int)(brushTexture.width * 0.5f);
			y -= (int)(brushTexture.height * 0.5f);

            Graphics.DrawTexture(new Rect(x, y, brushTexture.width, brushTexture.height), tex);

			GL.PopMatrix();

			// restore active rendertexture
			RenderTexture.active = null;

			currentSize = Mathf.Lerp(minSize, maxSize, painting);
		}
		else
		{
			if (quadCursor)
			{
				quadCursor.gameObject.SetActive(true);
			}

			currentSize = minSize;
		}
	}

    public void OnBroadcast(GameEventData data)
    {
        if (data.GetEvent() == EndGraffity)
        {
            graffityTrend.SetActive(true);

            if (quadCursor)
            {
                quadCursor.gameObject.SetActive(false);
            }
        }
    }

    public string GetObjectName()
    {
        return this.name;
    }
}
