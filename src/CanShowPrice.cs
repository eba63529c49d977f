/*
 * Runs once at start: it shows the "ShowPrice" child or the "HidePrice" child according to
 * Global.showPrice, and sets any UILabel on this object to a fixed price text. A missing child or
 * label is skipped.
 */
using UnityEngine;

public class CanShowPrice : MonoBehaviour
{
	
	void Start ()
    {
        this.enabled = false;

        Transform trans = null;
        if ((trans = transform.Find("ShowPrice")) != null)
        {
            trans.gameObject.SetActive(Global.showPrice);    //本地 需要显示
        }
        if ((trans = transform.Find("HidePrice")) != null)
        {
            trans.gameObject.SetActive(!Global.showPrice);   //本地 不需要显示
        }

        UILabel priceLab = transform.GetComponent<UILabel>();
        if (priceLab != null)
        {
            priceLab.text = "1.0";
        }
	}
	
}
