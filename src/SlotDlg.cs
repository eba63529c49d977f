/*
 * Runs a slot-machine reward popup: a highlight bounces across a row of slots while item icons
 * shuffle, then stops on a prize that is granted. Show resets the row and plays an opening scale
 * tween. Clicking StartGo calls slotGo, which picks the prize item and its stop slot. FixedUpdate
 * then drives the highlight through a speed-up and a slow-down phase using moveSelect and
 * changeIcon. On stopping, showReward grants the item through LocalDB and animates a copy, then
 * Hide tells the game either to start a level or, through the shop mediator, to refresh item
 * counts.
 */
using UnityEngine;
using System.Collections.Generic;
using MobileEngine.Patterns;
using MobileEngine.Interfaces;

public class SlotDlg : BasePopupUI {

    /// <summary>
    /// Reward kinds; showReward maps each one to a LocalDB grant of magnets, shields or gold.
    /// </summary>
    public enum ITEM_TYPE
    {
        magnetX2,
        magnetX1,
        shieldX2,
        shieldX1,
        goldX5000,
        goldX1000,
        goldX500,
        goldX100,
    }
    public GameObject[] itemList;
    /// <summary>
    /// Chance per item in percent, parallel to itemList; Awake turns each into a threshold of 100
    /// minus it, floored at 0, so an entry of 30 becomes 70.
    /// </summary>
    public int[] itemProb;
    /// <summary>
    /// Reward granted for each itemList index, read with randIdx.
    /// </summary>
    public ITEM_TYPE[] itemReward;

    /// <summary>
    /// Bounds in seconds on the gap between highlight steps; stayAtMinTime is how long the spin
    /// holds near the fastest rate.
    /// </summary>
    private const float maxInterval = 0.5f;
    private const float minInterval = 0.03f;
    private const float stayAtMinTime = 0.35f;
    /// <summary>
    /// Slot markers whose local positions Awake caches in itemPos; the number of slots comes from
    /// this array.
    /// </summary>
    public Transform[] initPosItem;

    private bool isRunning = false;
    private Vector3[] itemPos;
    private Transform selected;
    private UISpriteAnimation selectedAnim;
    private float moveInterval;
    private bool speedUp;
    private float moveTime;
    private bool posAdd = true;
    /// <summary>
    /// curPosIdx is the slot under the highlight, randStopPosIdx the slot it must stop on, and
    /// randIdx the itemList index of the prize.
    /// </summary>
    private int curPosIdx;
    private int randStopPosIdx;
    private int randIdx;
    private float stayTime;
    private float selectedY;

    /// <summary>
    /// Set once the prize layout is placed, after which changeIcon does nothing until the next
    /// Show.
    /// </summary>
    private bool iconStoped = false;

    private UISpriteAnimation startGo;
    public static bool isShow = false;
    private int slotWinSound;
    /// <summary>
    /// Set by Show; chooses the win sound and which notification Hide sends.
    /// </summary>
    private bool levelComplete = true;
	public void Awake() {
        selected = transform.Find("Select");
        selectedAnim = selected.Find("Obj").GetComponent<UISpriteAnimation>();
        selectedAnim.RebuildSpriteList();
        startGo = transform.Find("StartGo").GetComponent<UISpriteAnimation>();
        startGo.RebuildSpriteList();

        // Position caching and threshold rewriting run once, so later Shows reuse itemPos and the
        // already converted thresholds.
        int i = initPosItem.Length;
        
        itemPos = new Vector3[i];
        selectedY = selected.localPosition.y;

        for (i--; i >= 0; i--)
        {
            itemPos[i] = initPosItem[i].localPosition;
        }

        int curTemp = 0;
        for (i = itemProb.Length - 1; i >= 0; i--) {
            curTemp = itemProb[i];
            curTemp = 100 - curTemp;
            if (curTemp < 0) {
                curTemp = 0;
            }
            itemProb[i] = curTemp;
        }
        
    }

    public void FixedUpdate()
    {
        // Nothing moves until slotGo sets isRunning; each time moveTime passes moveInterval the
        // highlight takes one step.
        if (isRunning)
        {
            // Speed-up phase: each step cuts the interval by six fixed steps and reshuffles icons.
            // Once the interval drops under minInterval the cut is undone and stayTime counts down
            // instead. With a fixed step of 0.02 s that gives about 18 steps at the fastest rate
            // before slowing begins.
            if (speedUp)
            {
                if (moveTime > moveInterval)
                {
                    moveSelect();
                    changeIcon();
                    
                    moveTime = 0;
                    moveInterval -= Time.fixedDeltaTime*6;
                    if (moveInterval < minInterval)
                    {
                        if (stayTime < 0)
                        {
                            speedUp = false;
                        }
                        else {
                            moveInterval += Time.fixedDeltaTime * 6;
                            stayTime -= Time.fixedDeltaTime;
                        }
                        
                    }
                }
            }
            else
            {
                // Slow-down phase: each step adds five fixed steps to the interval.
                if (moveTime > moveInterval)
                {
                    moveSelect();
                    moveTime = 0;
                    moveInterval += Time.fixedDeltaTime*5;
                    if (moveInterval > maxInterval)
                    {
                        // Past maxInterval the spin ends only when the highlight sits on the stop
                        // slot. Otherwise the increase is undone, so the highlight keeps moving at
                        // about the slowest rate until it reaches that slot.
                        if (curPosIdx == randStopPosIdx)
                        {
                            // Turning the component off ends FixedUpdate; the highlight animation
                            // then loops from its last frame.
                            enabled = false;
                            selectedAnim.loop = true;
                            selectedAnim.gotoAndPlay(selectedAnim.frames - 1);
                            showReward();
                        }
                        else
                        {
                            // Locks the prize layout here in case the near-end branch below never
                            // ran.
                            if (!iconStoped)
                            {
                                changeIcon(true);
                            }
                            moveInterval -= Time.fixedDeltaTime * 5;
                        }

                        
                    }
                    else
                    {
                        // Within 16 fixed steps of maxInterval the prize layout is locked in; with
                        // 0.02 s steps that is once the interval passes 0.18 s.
                        if (maxInterval - moveInterval < Time.fixedDeltaTime * 16)
                        {
                            changeIcon(true);
                        }
                        else {
                            changeIcon();
                        }
                    }
                }  
            }
            
            moveTime += Time.fixedDeltaTime;
        }
    }

    public void Show(bool levelComplete)
    {
        // A second Show while the popup is open is ignored.
        if (isShow && gameObject) {
            return;
        }
        base.Show();
        isShow = true;
        isRunning = false;
        iconStoped = false;
        
        int i = 0;
        for (i = itemList.Length - 1; i >= 0; i--) {
            itemList[i].SetActive(false);
        }

        for (i = initPosItem.Length - 1; i >= 0; i--)
        {
            initPosItem[i].localPosition = itemPos[i];
            initPosItem[i].gameObject.SetActive(true);
        }

        this.levelComplete = levelComplete;

        selectedAnim.loop = false;
        selectedAnim.gotoAndStop(0);
        selectedAnim.framesPerSecond = 8;

        startGo.gotoAndStop(0);
        
        // The highlight starts on the middle slot, e.g. slot 2 of 5, and the stop slot matches it
        // until slotGo picks a new one.
        curPosIdx = randStopPosIdx = itemPos.Length/2;
        randIdx = 0;
        Vector3 temp = itemPos[randStopPosIdx];
        temp.y = selectedY;
        selected.localPosition = temp;

        if (levelComplete)
        {
            slotWinSound = AudioList.SlotSuccess;
        }
        else {
            slotWinSound = AudioList.Show;
        }

        Transform curGo = transform;

        temp = showScale;

        curGo.localScale = temp*0.2f;

        // Enabling only after the opening tween keeps FixedUpdate idle during the animation; the
        // spin still waits for StartGo.
        Go.to(curGo, 0.5f, new GoTweenConfig().scale(temp).setEaseType(GoEaseType.BounceOut))
           .setOnCompleteHandler((c) =>
            {
                enabled = true;
            });
    }

	public void OnClick() {
        if (!LocalDB.soundOff) AudioPlayer.instance.playSound(AudioList.ButtonClick);
        string buttonName = UICamera.lastHit.transform.name;
        switch (buttonName)
        {
            case "StartGo":
                // Clicks during a spin are ignored; the button is then held on its second frame.
                if (!isRunning)
                {
                    slotGo();
                    startGo.gotoAndStop(1);
                }
                break;

        }
	}

    /// <summary>
    /// Resets the spin timing and picks the prize. A roll of 0 to 99 selects the first item whose
    /// threshold it reaches, plus every later item with the same threshold, and one of these is
    /// drawn at random. For example, thresholds 95, 70, 70, 40 and a roll of 80 give candidates 1
    /// and 2. With no match the last item is the prize. The stop slot is drawn separately from the
    /// prize.
    /// </summary>
    private void slotGo() {
        isRunning = true;
        speedUp = true;
        posAdd = true;
        stayTime = stayAtMinTime;
        moveTime = 0;
        moveInterval = 0.4f;

        int roll = Random.Range(0, 100);

        List<int> candidates = new List<int>();
        int matchedThreshold = -1;
        for(int j = itemProb.Length,i = 0;i<j ;i++){
            
            if (matchedThreshold < 0)
            {
                if (roll >= itemProb[i])
                {
                    matchedThreshold = itemProb[i];
                    candidates.Add(i);
                }
            }
            else
            {
                if (itemProb[i] == matchedThreshold)
                {
                    candidates.Add(i);
                }
            }
        }

        int r = candidates.Count;
        if (r > 0)
        {
            r = Random.Range(0, r);
            randIdx = candidates[r];
        }
        else {
            randIdx = itemList.Length - 1;
        }
        if (LevelItem.clickedItemName.Equals("0_A")) {
            randIdx = 5;
        }
        randStopPosIdx = Random.Range(0, itemPos.Length);
    }

    /// <summary>
    /// Bounces the highlight along the row without repeating an end slot: with 5 slots, stepping
    /// past 4 lands on 3 and reverses, and stepping below 0 lands on 1.
    /// </summary>
    private void moveSelect() {
        
        if (posAdd)
        {
            curPosIdx++;
            if (curPosIdx >= itemPos.Length)
            {
                curPosIdx-=2;
                posAdd = false;
            }
        }
        else {
            curPosIdx--;
            if (curPosIdx < 0)
            {
                curPosIdx = 1;
                posAdd = true;
            }
        }

        Vector3 temp = itemPos[curPosIdx];
        temp.y = selectedY;

        selected.localPosition = temp;
    }

    /// <summary>
    /// Hides every item, then fills each slot with a different, randomly drawn item, so itemList
    /// needs at least as many entries as there are slots. With stop set, the prize goes on the stop
    /// slot and is left out of the draw for the others, and the layout is then frozen.
    /// </summary>
    private void changeIcon(bool stop = false) {
        if (iconStoped) {
            return;
        }
        int n = itemList.Length;
        List<int> targetList = new List<int>((int)(n / 0.8f));
        for (n--; n >= 0; n--)
        {
            targetList.Add(n);

            itemList[n].SetActive(false);
        }

        int rand = 0;
        if (stop)
        {
            iconStoped = true;
            targetList.Remove(randIdx);
            for (n = itemPos.Length - 1; n >= 0; n--){
                if (n == randStopPosIdx)
                {
                    itemList[randIdx].transform.localPosition = itemPos[n];
                    itemList[randIdx].SetActive(true);
                }
                else
                {
                    rand = Random.Range(0, targetList.Count);
                    itemList[targetList[rand]].transform.localPosition = itemPos[n];
                    itemList[targetList[rand]].SetActive(true);
                    targetList.RemoveAt(rand);
                }
                
            }
        }
        else {
            for (n = itemPos.Length - 1; n >= 0; n--){
                rand = Random.Range(0, targetList.Count);
                itemList[targetList[rand]].transform.localPosition = itemPos[n];
                itemList[targetList[rand]].SetActive(true);
                targetList.RemoveAt(rand);
            }
        }
    }

    /// <summary>
    /// Grants the prize, then floats a copy of its item upward while the original stays in place.
    /// </summary>
    private void showReward() {
        if (!LocalDB.soundOff) AudioPlayer.instance.playSound(slotWinSound);
        ITEM_TYPE curReward = itemReward[randIdx];

        switch (curReward) {
            case SlotDlg.ITEM_TYPE.magnetX2:
                LocalDB.updateMagnet(2);
                break;
            case SlotDlg.ITEM_TYPE.magnetX1:
                LocalDB.updateMagnet(1);
                break;
            case SlotDlg.ITEM_TYPE.shieldX2:
                LocalDB.updateShield(2);
                break;
            case SlotDlg.ITEM_TYPE.shieldX1:
                LocalDB.updateShield(1);
                break;
            case SlotDlg.ITEM_TYPE.goldX5000:
                LocalDB.updateGold(5000);
                break;
            case SlotDlg.ITEM_TYPE.goldX1000:
                LocalDB.updateGold(1000);
                break;
            case SlotDlg.ITEM_TYPE.goldX500:
                LocalDB.updateGold(500);
                break;
            case SlotDlg.ITEM_TYPE.goldX100:
                LocalDB.updateGold(100);
                break;
        }

        Transform curTr = itemList[randIdx].transform;
        Transform reward = (Transform)GameObject.Instantiate(curTr);
        reward.parent = curTr.parent;
        reward.localScale = curTr.localScale;
        reward.localPosition = curTr.localPosition;

        Transform icon = reward.Find("Obj").Find("Icon");
        Transform num = reward.Find("Obj").Find("Num");
        // In the copy, the count label takes the icon's position with x set to 5.
        Vector3 temp = icon.localPosition;
        temp.x = 5;
        num.localPosition = temp;

        // The copy starts 50 units above the item and rises 100 more over 2 seconds; when it
        // finishes, the copy is destroyed and the dialog closes.
        temp = reward.localPosition;
        temp.y += 50;
        reward.localPosition = temp;

        temp.y += 100;
        reward.localPositionTo(2, temp)
            .setOnCompleteHandler((c) =>
                {
                    Destroy(reward.gameObject);
                    Hide();
                });
    }

    public override void Hide()
    {
        // isRunning stays true after a spin until the next Show, which lets this tell a finished
        // spin from a plain close.
        if (isShow || gameObject.active) {
            base.Hide();
            isShow = false;
            // After a spin from a completed level the game is entered; after any other spin the
            // shop refreshes its item counts. A hide with no spin, as the shop's setup hide, sends
            // nothing.
            if (isRunning && levelComplete)
            {
                Facade.Instance.SendNotification(Cmds.SGotoGame);
            }
            else if (isRunning) {
                Facade.Instance.SendNotification(Cmds.SSlotGo);
            }
        }
        
    }
}
