using UnityEngine;

/// <summary>
/// Shared base for popups: shows the optional backdrop, runs a bounce scale-in and reports whether
/// any popup is showing.
/// </summary>
public abstract class BasePopupUI : MonoBehaviour
{
    public UISprite bg;

    /// <summary>
    /// Stays true until the first Hide, so subclasses can tell a real close apart from the setup
    /// hide.
    /// </summary>
    protected bool firstHide = true;

    public float bgFadeOutTime = 0.2f;

    /// <summary>
    /// Static, so all popups share one root panel: the first one found is used.
    /// </summary>
    private static UIPanel root = null;

    /// <summary>
    /// The scale the popup had on its first Show, the one every scale-in returns to.
    /// </summary>
    protected Vector3 showScale;

    void Start()
    {
        if (root == null)
        {
            root = transform.root.GetComponent<UIPanel>();
        }
    }

    public virtual void Show()
    {
        if (bg != null)
        {
            bg.gameObject.SetActive(true);
        }

        if (root == null)
        {
            root = transform.root.GetComponent<UIPanel>();
        }

        gameObject.SetActive(true);

        if (showScale == Vector3.zero)
        {
            showScale = transform.localScale;
        }
        Vector3 originalScale = showScale;
        Vector3 temp = originalScale;
        // Starts at 70% width and bounces back to the scale it had on its first Show.
        temp.x *= 0.7f;
        transform.localScale = temp;

        // Old tweens on the transform are killed first, so a quick reopen cannot leave the scale
        // half-finished.
        Go.killAllTweensWithTarget(transform);
        Go.to(transform, 0.3f, new GoTweenConfig().scale(originalScale, false).setEaseType(GoEaseType.BounceOut));
    }

    public virtual void Hide()
    {
        firstHide = false;
        if (!gameObject.activeSelf)
        {
            return;
        }

        gameObject.SetActive(false);
        if (bg != null)
        {
            bg.gameObject.SetActive(false);
        }
    }

    public static bool HasUIShow()
    {
        if (root == null)
        {
            return false;
        }

        // Any widget on the root panel is treated as a popup being shown.
        return root.widgets.size > 0;
    }
}
