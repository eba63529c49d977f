/*
 * Shows a non-negative integer as a row of digit sprites, one UISpriteAnimation per digit, where
 * frame index n shows digit n. init measures every frame's width once from the template NumTrans
 * and records its starting position. setNum grows or shrinks the digit list to the number's
 * length, refreshNum sets each digit's frame, and resetAlign places the digits left, centred or
 * right of that starting position. The template stays as the first digit, and each clone shares
 * its parent, so all positions are in one local space.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimNum : MonoBehaviour
{
    public Transform NumTrans;

    public enum ALIGN_TYPE
    {
        LEFT,
        CENTER,
        RIGHT
    }

    public ALIGN_TYPE AlignType;
    /// <summary>
    /// resetAlign adds the stored values of two neighbours to get the distance between their
    /// centres, so this rate turns an atlas width into an effective half width in local units.
    /// </summary>
    public float NumWidthRate = 0.275f;    // 数字图宽度和屏幕宽度的比，也就是图代表的宽度
    protected Transform parent = null;

    private int numValue = 0;                               // 当前数值大小，可与nums联用，也可单独用于判断数。同时也是layout设置的一个参考值
    private List<UISpriteAnimation> nums = new List<UISpriteAnimation>();
    /// <summary>
    /// Indexed by frame, which is the digit value; it stays null until init has measured the
    /// template, and that is what lets setNum retry init.
    /// </summary>
    private float[] numsWidth = null;                       // 每一个数字的真正宽度，默认为0
    
    // 初始x
    private float initX = 0f;
    private float initY = 0f;

    private void Awake()
    {
        // Setting enabled to false does not block setNum, since the component acts only when it is
        // called.
        init();
        this.enabled = false;
    }

    private void init()
    {
        // Makes init one-time: numsWidth is assigned only after a successful measure, so a missing
        // NumTrans leaves it null and setNum tries again later.
        if (numsWidth == null && NumTrans != null)
        {
            parent = NumTrans.parent;
            initX = NumTrans.localPosition.x;
            initY = NumTrans.localPosition.y;

            UISpriteAnimation numAnim = NumTrans.GetComponent<UISpriteAnimation>();
            numAnim.RebuildSpriteList();
            int numFrames = numAnim.frames;
            // Returning here leaves numsWidth null and nums empty, so every later setNum runs init
            // again.
            if (numFrames <= 0) return;
            numAnim.currentFrame = numFrames - 1;

            // The template itself becomes slot 0, so a one-digit number needs no clone.
            this.nums.Add(numAnim);

            numsWidth = new float[numFrames];
            for (int i = 0; i < numFrames; i++)
            {
                // Each frame is shown in turn so the UISprite reports that frame's atlas sprite;
                // for example, an atlas width of 40 times 0.275 stores 11 for that digit.
                numAnim.gotoAndStop(i);
                numsWidth[i] = numAnim.gameObject.GetComponent<UISprite>().GetAtlasSprite().width * NumWidthRate;
            }

            // Leaves the template showing digit 0 until refreshNum sets the real value.
            numAnim.gotoAndStop(0);
        }
    }

    // ############################ 设置数值函数 ############################
    public void setNum(int numValue)
    {
        if (numsWidth == null && NumTrans != null)
        {
            init();
        }

        // Negative input is ignored, and the previous value and digits are kept.
        if(numValue<0)
        {
            return;
        }

        this.numValue = numValue;
        int count = nums.Count;
        // Digit count of the decimal form, for example 1205 gives 4; it is at least 1, so slot 0
        // (the template) is never destroyed below.
        int strLen = numValue.ToString().Length;

        if (strLen > count)     // 把数位和上限补上
        {
            // Appends clones until there is one slot per digit, for example growing from 1 to 4
            // slots for 1205.
            for (; count < strLen; ++count)
            {
                nums.Add(getNumAnim());
            }
        }
        else if (strLen < count)
        {
            UISpriteAnimation numAnim = null;
            // Shrinking first nulls and destroys the surplus slots, for example slots 1 and 2 when
            // going from 3 digits to 7.
            for (; strLen < count; ++strLen)
            {
                numAnim = nums[strLen];
                if (numAnim != null)
                {
                    nums[strLen] = null;
                    UnityEngine.Object.Destroy(numAnim.gameObject);
                }
            }

            // A second pass removes the nulled slots, walking backwards so that removals don't
            // shift indices still to be checked.
            for (count = nums.Count - 1; count >= 0; --count)
            {
                if (nums[count] == null)
                {
                    nums.RemoveAt(count);
                }
            }
        }
        
        refreshNum();
    }

    // ############################ 产生数字动画函数 ############################
    private UISpriteAnimation getNumAnim()
    {
        UISpriteAnimation numAnim = null;
        // The clone copies the template with whatever frame it shows; parenting it to the
        // template's parent keeps initX and initY meaningful for it.
        Transform numTrans = ((Transform)UnityEngine.Object.Instantiate(NumTrans));
        numAnim = numTrans.GetComponent<UISpriteAnimation>();

        Transform trans = numAnim.transform;
        trans.parent = this.parent;
        trans.GetComponent<UISprite>().MakePixelPerfect();
        numAnim.RebuildSpriteList();
        
        // The frame and position set here are placeholders; refreshNum sets the real digit and
        // resetAlign the real position right after.
        numAnim.gotoAndStop(1);
        trans.localPosition = Vector3.zero;

        return numAnim;
    }

    // ############################ 刷新数值函数 ############################
    private void refreshNum()
    {
        char[] chars = numValue.ToString().ToCharArray();
        int count = chars.Length;
        UISpriteAnimation numAnim = null;
        int num = 0;
        for (int i = 0; i < count; ++i)
        {
            numAnim = nums[i];
            if (numAnim != null)
            {
                // Each character '0' to '9' becomes the frame index, so the sprite animation's
                // frame order must match the digits.
                num = int.Parse(chars[i].ToString());
                numAnim.gotoAndStop(num);
            }
        }

        resetAlign();
    }

    // ############################ 重置对齐函数 ############################
    private void resetAlign()
    {
        int count = nums.Count;
        // An empty list, which happens when init never succeeded, skips layout.
        if (count <= 0) return;
        int index = 0;
        UISpriteAnimation numAnim = null;
        UISpriteAnimation preAnim = null;
        Transform curTrans = null;
        Vector3 vec = Vector3.zero;

        switch (AlignType)
        {
            case ALIGN_TYPE.LEFT:
                index = 1;
                numAnim = nums[0];
                if (numAnim != null)
                {
                    curTrans = numAnim.transform;
                    
                    vec = curTrans.localPosition;
                    // LEFT puts the first digit's centre at initX and chains each next digit
                    // rightward by both half widths; with widths 11 and 8, the second sits at
                    // initX + 19.
                    vec.x = initX;
                    vec.y = initY;
                    curTrans.localPosition = vec;
                }

                for (; index < count; ++index)
                {
                    numAnim = nums[index];
                    if (numAnim != null)
                    {
                        preAnim = nums[index - 1];
                        if (preAnim != null)
                        {
                            curTrans = numAnim.transform;
                            vec = curTrans.localPosition;
                            vec.x = preAnim.transform.localPosition.x + numsWidth[preAnim.currentFrame] + numsWidth[numAnim.currentFrame];
                            vec.y = initY;
                            curTrans.localPosition = vec;
                        }
                    }
                }
                break;
            case ALIGN_TYPE.CENTER:
                int tmp = 0;

                // The middle index is count/2, for example 2 for four digits or 1 for three.
                index = count/2;
                numAnim = nums[index];
                if (numAnim != null)
                {
                    curTrans = numAnim.transform;
                    
                    vec = curTrans.localPosition;
                    // With an odd count, the middle digit is centred on initX. With an even count,
                    // the middle slot is the right one of the two central digits, shifted right by
                    // its own half width, so the gap between them falls on initX when both have
                    // equal widths.
                    if((count&0x01) == 0)
                    {
                        vec.x = initX + numsWidth[numAnim.currentFrame];
                    }
                    else
                    {
                        vec.x = initX;
                    }
                    vec.y = initY;
                    curTrans.localPosition = vec;
                }

                // Digits right of the middle are chained rightward from their left neighbour, as
                // in LEFT.
                tmp = index + 1;
                for (; tmp < count; ++tmp)
                {
                    numAnim = nums[tmp];
                    if (numAnim != null)
                    {
                        preAnim = nums[tmp - 1];
                        if (preAnim != null)
                        {
                            curTrans = numAnim.transform;
                            vec = curTrans.localPosition;
                            vec.x = preAnim.transform.localPosition.x + numsWidth[preAnim.currentFrame] + numsWidth[numAnim.currentFrame];
                            vec.y = initY;
                            curTrans.localPosition = vec;
                        }
                    }
                }

                // Digits left of the middle are chained leftward from their right neighbour, which
                // was placed just before.
                tmp = index - 1;
                for (; tmp >= 0; --tmp)
                {
                    numAnim = nums[tmp];
                    if (numAnim != null)
                    {
                        preAnim = nums[tmp + 1];
                        if (preAnim != null)
                        {
                            curTrans = numAnim.transform;
                            vec = curTrans.localPosition;
                            vec.x = preAnim.transform.localPosition.x - numsWidth[preAnim.currentFrame] - numsWidth[numAnim.currentFrame];
                            vec.y = initY;
                            curTrans.localPosition = vec;
                        }
                    }
                }
                break;
            case ALIGN_TYPE.RIGHT:
                // RIGHT puts the last digit's centre, not its right edge, at initX and chains the
                // others leftward.
                index = count - 2;
                numAnim = nums[count-1];
                if (numAnim != null)
                {
                    curTrans = numAnim.transform;

                    vec = curTrans.localPosition;
                    vec.x = initX;
                    vec.y = initY;
                    curTrans.localPosition = vec;
                }

                for (; index >= 0; --index)
                {
                    numAnim = nums[index];
                    if (numAnim != null)
                    {
                        preAnim = nums[index + 1];
                        if (preAnim != null)
                        {
                            curTrans = numAnim.transform;
                            vec = curTrans.localPosition;
                            vec.x = preAnim.transform.localPosition.x - numsWidth[preAnim.currentFrame] - numsWidth[numAnim.currentFrame];
                            vec.y = initY;
                            curTrans.localPosition = vec;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Returns the last accepted value; negative calls to setNum leave it unchanged.
    /// </summary>
    public int curNum()
    {
        return numValue;
    }
}
