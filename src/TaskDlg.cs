/*
 * Shows the level task popup before a level, with the level header, three task targets and the
 * player's item counts. Show pauses a running game and Hide resumes it, both only once Game
 * reports its camera ready, so each pause is matched by a resume. Clicks close the popup, start
 * the game, or open the purchase dialog for a chosen item.
 */
using UnityEngine;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;

public class TaskDlg : BasePopupUI {

    public Transform[] dlgs;
    private UILabel magnetNum;
    private UILabel shieldNum;
    private UILabel missileNum;

	public TaskDlg() {
	
	}
    public override void Show()
    {
        // Opening is refused while any of the dlgs popups, or this one, is already showing.
        for (int i = dlgs.Length - 1; i >= 0; i--)
        {
            if (dlgs[i].gameObject.activeSelf) {
                return;
            }
        }
        if (gameObject.activeSelf)
        {
            return;
        }
        if (Game.instance != null)
        {
            // Before the camera is ready the popup does not open at all.
            if (!Game.camComplete) return;

            Game.instance.pause(true);
        }
        base.Show();

        Transform tr = transform.Find("header");
        Transform smallLevel = tr.Find("SmallLevel");

        tr.Find("BigLevel/One").gameObject.SetActive(false);
        tr.Find("BigLevel/Two").gameObject.SetActive(false);
        tr.Find("BigLevel/Three").gameObject.SetActive(false);
        tr.Find("BigLevel/Four").gameObject.SetActive(false);
        // Only values 0 to 3 light a header; any other value leaves all four hidden.
        if (SelectLevel.curBigLevel == 0)
        {
            tr.Find("BigLevel/One").gameObject.SetActive(true);
        }
        else if (SelectLevel.curBigLevel == 1)
        {
            tr.Find("BigLevel/Two").gameObject.SetActive(true);
        }
        else if (SelectLevel.curBigLevel == 2)
        {
            tr.Find("BigLevel/Three").gameObject.SetActive(true);
        }
        else if (SelectLevel.curBigLevel == 3)
        {
            tr.Find("BigLevel/Four").gameObject.SetActive(true);
        }
            

        for (int i = smallLevel.childCount - 1; i >= 0; i--)
        {
            smallLevel.GetChild(i).gameObject.SetActive(false);
        }

        // Small-level children are named from 1, so sub-level 0 shows the child named "1".
        smallLevel.Find((SelectLevel.curSubLevel + 1).ToString()).gameObject.SetActive(true);

        Transform temp = null;
        int idx = 0;
        UISpriteAnimation anim = null; ;
        UILabel num = null;
        // Each of the three targets shows its task icon frame and a count of 0 out of the goal; a
        // negative goal hides the count and leaves only the icon.
        for (int i = 0; i < 3; i++) { 
            idx = SelectLevel.taskIds[i];
            temp = base.transform.Find("Target_" + (i + 1));
            anim = temp.Find("Icon_1").GetComponent<UISpriteAnimation>();
            anim.RebuildSpriteList();
            anim.gotoAndStop(idx);

            num = temp.Find("Text").GetComponent<UILabel>();
            num.text = "0/" + SelectLevel.taskNums[i];
            
            num.gameObject.SetActive(SelectLevel.taskNums[i] >= 0);
        }

        // Labels are looked up on the first Show only, so updatePropNum does nothing before then.
        if (magnetNum == null) {
            magnetNum = base.transform.Find("GetProp_1/Fout").GetComponent<UILabel>();
            shieldNum = base.transform.Find("GetProp_2/Fout").GetComponent<UILabel>();
            missileNum= base.transform.Find("GetProp_3/Fout").GetComponent<UILabel>();
        }
        updatePropNum();

        enabled = false;
    }

    public void OnClick() {
        // Clicks are ignored while the purchase dialog is open on top.
        if(PropBuyDlg.isShow){
            return;
        }
        if (!LocalDB.soundOff)
        {
            AudioPlayer.instance.playSound(AudioList.ButtonClick);
        }

        string buttonName = UIEventTrigger.current.name;
        switch (buttonName)
        {
            case "Close":
                Hide();
                break;
            case "PlayNow":
                Hide();
                Facade.Instance.SendNotification(Cmds.SGotoGame);
                break;
            case "BuyMagnet":
                // The item is set in the static field before the notification, so the purchase
                // dialog can read it.
                PropBuyDlg.curPropId = Global.PropId.Magnet;
                Facade.Instance.SendNotification(Cmds.SShowPropBuy);
                break;
            case "BuyShield":
                PropBuyDlg.curPropId = Global.PropId.Shield;
                Facade.Instance.SendNotification(Cmds.SShowPropBuy);
                break;
            case "BuyMissile":
                PropBuyDlg.curPropId = Global.PropId.Missile;
                Facade.Instance.SendNotification(Cmds.SShowPropBuy);
                break;
        }
    }

    public override void Hide()
    {
        // Mirrors the pause in Show; no resume is done while firstHide is set or before the game's
        // camera is ready.
        if (gameObject.activeSelf && !firstHide && Game.instance != null && Game.camComplete)
        {
            Game.instance.resume(true);
        }
        base.Hide();
    }

    public void updatePropNum() {
        if (magnetNum != null) {
            magnetNum.text = LocalDB.magnetCount.ToString();
            shieldNum.text = LocalDB.shieldCount.ToString();
            missileNum.text = LocalDB.missileCount.ToString();
        }
    }
}
