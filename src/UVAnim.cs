/*
 * Plays a sprite-sheet animation by scaling the texture to one cell of a countX by countY grid and
 * stepping the offset scrollSpeed cells per second, moving along a row and dropping down a row
 * after each countX cells.
 */
using UnityEngine;

public class UVAnim : MonoBehaviour {
    public float scrollSpeed = 5;
    private float offsetX = 0.0f;
    private float offsetY = 0.0f;
    public int countX = 4;
    public int countY = 4;
    private Vector2 singleTexSize;

	// Use this for initialization
	void Start () {
        singleTexSize = new Vector2(1.0f / countX, 1.0f / countY);
        renderer.material.mainTextureScale = singleTexSize;
    }
	
	// Update is called once per frame
	void Update () {
        float v = Mathf.Floor(Time.time * scrollSpeed);
        offsetX = v / countX;
        offsetY = -(v - v % countX) / countY / countX;

        renderer.material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));
    }
}
