/*
 * Each time its object is enabled, waits half a second, fades the canvas group by 0.1 every 0.02
 * seconds and then disables the object; alpha is not reset to 1 on enable.
 */
using System.Collections;
using UnityEngine;

public class ImageHider: MonoBehaviour
{
    public CanvasGroup canvasGroup;

    private void OnEnable()
    {
        StartCoroutine(DeactivateIndicator());
    }

    IEnumerator DeactivateIndicator()
    {
        yield return new WaitForSeconds(0.5f);
        while (canvasGroup.alpha > 0)
        {
            canvasGroup.alpha -= 0.1f;
            yield return new WaitForSeconds(0.02f);
        }
        canvasGroup.alpha = 0;
        gameObject.SetActive(false);
    }
}
