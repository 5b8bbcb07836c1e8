/*
 * Fades and scales a CanvasGroup menu: Update eases alpha and scale toward targets each frame, and
 * HideMenu/ShowMenu reset start values, set targets, and schedule deactivation or input restore.
 */
using UnityEngine;

public class CanvasFadeIn : MonoBehaviour
{
    CanvasGroup canvasGroup;
    float targetAlpha = 1;
    float alpha = 1;
    float scale = 1;
    float targetScale = 1;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    void Update()
    {
        if(canvasGroup == null)
        {
            return;
        }

        // At 60 fps the factor is about 0.17, so each frame closes roughly a sixth of the
        // remaining gap.
        alpha = Mathf.Lerp(alpha, targetAlpha, Time.deltaTime * 10);
        canvasGroup.alpha = alpha;
        scale = Mathf.Lerp(scale, targetScale, Time.deltaTime * 10);
        transform.localScale = new Vector3(scale, scale, scale);
    }

    void HideMenu()
    {
        // Cancelling both stops an earlier ShowMenu from re-enabling input during the hide.
        CancelInvoke("DisableMenu");
        CancelInvoke("ActivateMenu");

        alpha = 1;
        targetAlpha = 0;
        scale = 1;
        targetScale = 3;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        // Deactivating after one second also stops Update.
        Invoke("DisableMenu", 1);
    }

    void DisableMenu()
    {
        gameObject.SetActive(false);
    }

    void ShowMenu()
    {
        CancelInvoke("DisableMenu");
        CancelInvoke("ActivateMenu");

        alpha = 0;
        targetAlpha = 1;

        scale = 3;
        targetScale = 1;

        Invoke("ActivateMenu", .2f);
    }

    void ActivateMenu()
    {
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }
}
