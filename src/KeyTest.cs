/*
 * On-screen debug buttons, Left and Right, move the object named "Car" by 0.2 units on x for every
 * GUI pass in which a button is held. When no car with a PlayerCar was found, a press retries the
 * lookup instead of moving.
 */
using UnityEngine;

public class KeyTest : MonoBehaviour
{
    private PlayerCar car = null;

    //对键盘的测试
    private void Start()
    {
        GameObject go = GameObject.Find("Car");
        if (go != null)
        {
            car = go.GetComponent<PlayerCar>();
        }
    }

    private void OnGUI()
    {
        if (GUI.RepeatButton(new Rect(0f, 250f, 100f, 50f), "Left") == true)
        {
            if (car != null)
            {
                car.transform.position += new Vector3(-0.2f, 0f, 0f);
            }
            else
            {
                Start();

            }
        }
                
        if (GUI.RepeatButton(new Rect(110f, 250f, 100f, 50f), "Right") == true)
        {
            if (car != null)
            {
                car.transform.position += new Vector3(0.2f, 0f, 0f);
            }
            else
            {
                Start();
            }
        }
    }
}
