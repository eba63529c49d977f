/*
 * Paged help popup in which three sprite animations (detail, icon, title) show the same page index
 * and a label shows the position, such as 3/8. Show pauses the game, finds the child widgets on
 * the first call only, resets to page one and scales the popup in from zero. enabled is set true
 * when that scale-in completes, which starts FixedUpdate's Escape check and the bobbing of the
 * arrow buttons. OnClick steps the page left or right with wraparound, and Hide resumes the game.
 */
using UnityEngine;

public class AllHelp : BasePopupUI
{
    private UISpriteAnimation detail;

    private UISpriteAnimation icon;

    private UISpriteAnimation title;

    private UILabel page;

    private Transform leftBtn;

    private Transform rightBtn;

    /// <summary>
    /// Per-tick horizontal step of the arrow buttons; its sign flips each time the left button
    /// passes 15 units from its resting x, and the right button always moves the opposite way.
    /// </summary>
    private float btnMoveX = 0.6f;

    /// <summary>
    /// Resting x of the Left and Right buttons, captured the first time Show finds them;
    /// FixedUpdate keeps the bobbing within 15 units of these.
    /// </summary>
    private float leftOriginX;

    private float rightOriginX;

    void FixedUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
            return;
        }

        // Example with origin 0 and step 0.6: the left button reaches 15, then 15.6 exceeds the
        // bound, so it is clamped back to 15, the step becomes -0.6, and it moves to 14.4 in the
        // same tick while the right button goes to -14.4.
        Vector3 left = leftBtn.localPosition;
        Vector3 right = rightBtn.localPosition;
        if (left.x > leftOriginX + 15f)
        {
            left.x = leftOriginX + 15f;
            right.x = rightOriginX - 15f;
            btnMoveX = -btnMoveX;
        }
        else if (left.x < leftOriginX - 15f)
        {
            left.x = leftOriginX - 15f;
            right.x = rightOriginX + 15f;
            btnMoveX = -btnMoveX;
        }

        left.x += btnMoveX;
        right.x -= btnMoveX;
        leftBtn.localPosition = left;
        rightBtn.localPosition = right;
    }

    public override void Show()
    {
        // Show returns early if the popup is already active, the player car is dying, or the
        // shared root panel reports any widgets.
        if (gameObject.active)
        {
            return;
        }

        if (PlayerCar.dying)
        {
            return;
        }

        if (HasUIShow())
        {
            return;
        }

        if (Game.instance != null)
        {
            Game.instance.pause(false);
        }

        Transform trans = transform;
        // A null detail marks the first Show, so the children are looked up only once;
        // RebuildSpriteList refreshes the frame lists of detail and icon.
        if (detail == null)
        {
            detail = trans.Find("Detail").GetComponent<UISpriteAnimation>();
            detail.RebuildSpriteList();

            icon = trans.Find("Icon").GetComponent<UISpriteAnimation>();
            icon.RebuildSpriteList();

            title = trans.Find("Title").GetComponent<UISpriteAnimation>();
            page = trans.Find("Page").GetComponent<UILabel>();

            leftBtn = trans.Find("Left");
            leftOriginX = leftBtn.localPosition.x;
            rightBtn = trans.Find("Right");
            rightOriginX = rightBtn.localPosition.x;
        }
        
        detail.gotoAndStop(0);
        detail.transform.localScale = Global.HELP_SCALE;

        icon.gotoAndStop(Global.HELP_ICON_FRAME[0]);

        title.gotoAndStop(0);

        // The page text is one-based over detail.frames, e.g. 1/8 when the detail animation has
        // eight frames.
        page.text = "1/" + detail.frames;

        base.Show();

        trans.localScale = Vector3.zero;
        // A disabled MonoBehaviour gets no FixedUpdate calls, so setting enabled here starts the
        // button motion and Escape handling after the 0.5 s scale-in.
        trans.scaleTo(0.5f, Vector3.one, false).setOnCompleteHandler(delegate(AbstractGoTween c) {
            enabled = true;
        });
    }

    public override void Hide()
    {
        // base.Hide clears firstHide only after this check, so the game resumes from the second
        // Hide on; the resume flag is true only when both Game.camComplete and Game.camUped are
        // set.
        if (!firstHide && Game.instance != null)
        {
            if (Game.camComplete && Game.camUped)
            {
                Game.instance.resume(true);
            }
            else
            {
                Game.instance.resume(false);
            }
        }
        
        base.Hide();
    }

    public void OnClick()
    {
        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.ButtonClick);
        }

        // Buttons are told apart by the name of the object last hit by the UI camera.
        string cName = UICamera.lastHit.transform.name;
        switch (cName)
        {
            case "Close":
                Hide();
                break;
            case "Left":
                // Left steps back with wraparound: from frame 0 of 8 it goes to 7, shown as 8/8.
                // The same index selects the icon frame through Global.HELP_ICON_FRAME, so that
                // table needs an entry for each detail frame.
                int index = detail.currentFrame - 1;
                if (index < 0)
                {
                    index = detail.frames - 1;
                }
                detail.gotoAndStop(index);

                icon.gotoAndStop(Global.HELP_ICON_FRAME[index]);

                title.gotoAndStop(index);

                page.text = (index + 1) + "/" + detail.frames;

                detail.transform.localScale = Global.HELP_SCALE;
                break;
            case "Right":
                // Right wraps from the last frame to 0, e.g. frame 7 of 8 becomes 0, shown as 1/8.
                index = detail.currentFrame + 1;
                if (index >= detail.frames)
                {
                    index = 0;
                }
                detail.gotoAndStop(index);

                icon.gotoAndStop(Global.HELP_ICON_FRAME[index]);

                title.gotoAndStop(index);

                page.text = (index + 1) + "/" + detail.frames;

                detail.transform.localScale = Global.HELP_SCALE;
                break;
        }
    }
}
