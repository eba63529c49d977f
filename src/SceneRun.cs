/*
 * Scrolls a looping road past a car. Each physics step advances the mover forward, moves the front
 * scene segment and the front ornament to the far end once the last segment comes close, and spins
 * the wheels. The car keeps drifting sideways to random x positions, and a flag set by one turn
 * and cleared by its tween callback keeps turns from overlapping.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneRun : MonoBehaviour {
    bool isTweening = false;
    float deltaZ;
	public Transform move,car;
    public Vector2 car_move_x_range;
	public List<Transform> scenes,ornaments;
    public Transform[] wheels;
    float length;

    public float speed = 50f;

    Vector3 rotate = Vector3.zero;

    // Use this for initialization
    void Awake () {
        Transform first = scenes[0];
        // Recycling triggers when the last segment is within this distance of the mover: the first
        // segment's starting gap plus 40.
        deltaZ = Mathf.Abs(first.position.z - move.position.z) + 40;
        // Spacing between recycled segments is the Body depth minus 1, so neighbours overlap by
        // one unit.
        length = first.Find("Body").GetComponent<MeshRenderer>().bounds.size.z-1;
        Show();
    }
	
	void FixedUpdate () {
         
        move.Translate( Vector3.forward * Time.fixedDeltaTime * this.speed );

        Transform last = scenes[scenes.Count-1];
        // Example: with length 99 and the last segment at z=200, the first goes to z=299 and
        // becomes the list's last.
        if (Mathf.Abs(last.position.z - move.position.z) < deltaZ) {
            Transform current = scenes[0];
            Vector3 pos = current.position;
            pos.z = last.position.z + length;
            current.position = pos;

            this.scenes.RemoveAt(0);
            this.scenes.Add(current);

            current = this.ornaments[0];
            last = this.ornaments[this.ornaments.Count-1];
            pos = current.position;
            pos.z = last.position.z + length;
            current.position = pos;
            this.ornaments.RemoveAt(0);
            this.ornaments.Add(current);
        }

        if(!isTweening){
            this.startTurn();
        }
        Transform node = null;
        for (int i = this.wheels.Length - 1; i>= 0;i--) {
            node = this.wheels[i];
            node.RotateAround(node.up * -1, this.speed * Time.fixedDeltaTime);
        }       
	}

    void startTurn() {
        isTweening = true;
        Vector3 pos = car.localPosition;

        float x = Random.Range(car_move_x_range.x, car_move_x_range.y);
        float delt = pos.x - x;
        float dis = Mathf.Abs(delt);
        // Example: range (-2,2), car at 1, target -1 gives rate 0.5, a 0.65s turn and a 1.75s
        // slide.
        float rate = dis / Mathf.Abs(car_move_x_range.y - car_move_x_range.x);
        pos.x = x;
        // Yaw +10 when heading toward larger x, otherwise -10.
        rotate.y = (delt<0)?10:-10;            

        Go.to(this.car, Mathf.Lerp(0.3f,1,rate), new GoTweenConfig().localRotation(Quaternion.Euler(rotate)) );
        // After the slide, the car straightens over 0.3s, and only then can the next turn start.
        this.car.localPositionTo(Mathf.Lerp(0.5f,3,rate), pos, false).setOnCompleteHandler(delegate(AbstractGoTween obj) {
            rotate.y = 0;
            Go.to(this.car, 0.3f, new GoTweenConfig().localRotation(Quaternion.Euler(rotate)).onComplete(delegate(AbstractGoTween arg1) {
                isTweening = false;
            }) );
        });
    }

    public void Hide() {
        this.gameObject.SetActive(false);
        this.move.gameObject.SetActive(false);
    }
    
    public void Show() {
        this.gameObject.SetActive(true);
        this.move.gameObject.SetActive(true);
        this.enabled = true;
    }

    public void stopRun() {
        // Stops FixedUpdate, which freezes scrolling and turning; Show re-enables it.
        this.enabled = false;
    }
}
