/*
 * A road segment component. Awake finds the MeshRenderer on a "Body" child, or one level deeper on
 * "Body/Body", turns off its shadows and records half the mesh length along z. When hasRoadDown is
 * set, it stops sceneAnim and enables Update, which plays the "RoadDown" clip once the player car
 * comes within 100 units on z. reset rewinds that clip so the collapse can fire again.
 */
using UnityEngine;

public class Scene : MonoBehaviour
{

    public float boundWidth = 0f;
    public bool isCircle = false;
    public bool isSpiral = false;

    public Transform fistCube;
    public Transform lastCube;

    public bool isEnd = false;
    public bool isStart = false;
    public bool hasSlope = false;

    public bool hasRoadDown = false;//是否使用塌陷
    private bool animPlayed = false;//动画是否播放过
    public Animation sceneAnim;
    public float speedScale = 1f;

    public bool resetCenter = true;


    enum SceneAnim
    {
        /// <summary>
        /// The clip is looked up by this member's name through ToString, so the clip must be named
        /// "RoadDown".
        /// </summary>
        RoadDown = 0,
    }

    [HideInInspector]
    public float HalfLength = 0f;
    private Transform trans = null;

    private void Awake()
    {
        this.enabled = false;
        trans = this.transform;

        Transform body = trans.Find("Body");
        if (body != null)
        {
            MeshRenderer mr = body.GetComponent<MeshRenderer>();
            if (mr == null)
            {
                if (body.Find("Body") != null)
                {
                    body = body.Find("Body");
                    mr = body.GetComponent<MeshRenderer>();
                    if (mr == null)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            mr.castShadows = false;
            mr.receiveShadows = false;
            // Bounds are in world space; a segment 80 long on z gives HalfLength 40.
            HalfLength = mr.bounds.size.z * 0.5f;

            // sceneAnim must be assigned when hasRoadDown is set, since it is used here without a
            // null check.
            if (hasRoadDown == true)
            {
                sceneAnim.Stop();
                this.enabled = true;

            }
        }
    }

    private void Update()
    {
        // animPlayed latches after the first trigger, so the clip plays once until reset clears
        // it.
        if ((animPlayed == false) && (sceneAnim != null))
        {
            if (Mathf.Abs(trans.position.z - PlayerCar.instance.trans.position.z) < 100f)
            {
                animPlayed = true;
                sceneAnim.Stop();
                // Speed is set back to 1 because reset leaves it at -10.
                sceneAnim[SceneAnim.RoadDown.ToString()].speed = 1;
                sceneAnim.Play(SceneAnim.RoadDown.ToString());
            }
        }
    }

    public void reset()
    {
        // Clearing the latch re-arms the trigger, which fires only while the component is enabled,
        // that is, when hasRoadDown was set.
        animPlayed = false;
        if (sceneAnim != null)
        {
            sceneAnim.Stop();
            // Stop rewinds to the start, so the clip is set to its end; negative speed then plays
            // it backwards, ten times fast, rewinding the collapse so it can fire again.
            sceneAnim[SceneAnim.RoadDown.ToString()].time = sceneAnim[SceneAnim.RoadDown.ToString()].length;
            sceneAnim[SceneAnim.RoadDown.ToString()].speed = -10;
            sceneAnim.Play(SceneAnim.RoadDown.ToString());
        }
    }
}
