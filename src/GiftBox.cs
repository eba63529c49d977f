/*
 * A gift-box widget, reached through a static instance, that hides itself on Awake and pops in
 * with a scale tween when show is called.
 */
using UnityEngine;

public class GiftBox : MonoBehaviour {

    /// <summary>
    /// Set to the last GiftBox whose Awake ran.
    /// </summary>
    public static GiftBox instance = null;

    private Vector3 originScale = Vector3.zero;

    private void Awake() {
        // The authored scale is captured before hiding so show can tween from zero back to it.
        originScale = transform.localScale;
        instance = this;
        hide();
    }

    public void show() {
        Transform thisTrans = transform;
        thisTrans.gameObject.SetActive(true);

        thisTrans.localScale = Vector3.zero;

        thisTrans.scaleTo(0.2f, originScale, false);

        this.enabled = false;
    }

    public void hide() {
        this.enabled = false;

        transform.gameObject.SetActive(false);
    }

    public void OnClick()
    {
        if (!LocalDB.soundOff) AudioPlayer.instance.playSound(AudioList.ButtonClick);

        string name = UICamera.lastHit.transform.name;

        switch (name) {
            case "Box":
                break;
        }
    }
}
