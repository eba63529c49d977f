/*
 * Shows a loading overlay that a timer hides again, with the static isLoading flag true until
 * then; the first Show call skips the overlay.
 */
using UnityEngine;

public class EndLoading : MonoBehaviour
{
    public static bool isLoading = true;

    private void Awake()
    {
        enabled = false;
    }
    public void Show()
    {
        enabled = false;
        isLoading = true;
        if(Global.firstLoading)
        {
            Global.firstLoading = false;
            isLoading = false;
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        // The timer callback ends loading and hides the overlay.
        GameTimer.Start(0.3f, 1, null, () => {
            isLoading = false;
            gameObject.SetActive(false);
        }, true);
    }

    public void hide()
    {
        gameObject.SetActive(false);
    }
}
