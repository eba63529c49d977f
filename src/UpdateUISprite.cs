/*
 * Runs in edit mode too and disables itself at the start of Update, so it runs once per enable. It
 * walks every descendant of root, giving each UISprite the atlas and each UILabel the font and
 * raising their depth by depthAdd. searchChild recurses depth first and returns the number of
 * descendants, which Update logs; root itself is not changed.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UpdateUISprite : MonoBehaviour
{
    public UIAtlas atlas;
    public UIFont font;
    public Transform root;
    public int depthAdd;

    void Update() {
        enabled = false;

        // All three references must be set; a missing one logs an error and stops, with the
        // component already disabled.
        if (root == null)
        {
            Debug.LogError("must assigned exist root");
            return;
        }

        if (atlas == null)
        {
            Debug.LogError("must assigned UIAtlas first");
            return;
        }

        if (font == null)
        {
            Debug.LogError("must assigned UIFont first");
            return;
        }

        // recursively iterator all child
        Debug.LogWarning("child count, " + searchChild(root));
    }

    private int searchChild(Transform trans)
    {
        int childCount = trans.childCount;
        int count = childCount;

        Transform child = null;
        UISprite sprite = null;
        UILabel label = null;
        for (int i = childCount - 1; i >= 0; --i)
        {
            child = trans.GetChild(i);
            if (child.childCount > 0)
            {
                count += searchChild(child);
            }

            sprite = child.GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.atlas = atlas;
                sprite.depth += depthAdd;
            }

            label = child.GetComponent<UILabel>();
            if (label != null)
            {
                label.font = font;
                label.depth += depthAdd;
            }
        }
        return count;
    }
}
