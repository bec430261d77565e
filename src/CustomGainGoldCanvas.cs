/*
 * Shows a floating gold amount that fades in, rises and grows, then fades out and hides itself.
 * The constructor caches the transform, the child text and the canvas group, and hides the object.
 * Animation1 stops any running tweens, places the object near the given point, starts the fade-in,
 * move and scale tweens, and hands over to Animation2 for the delayed fade-out that deactivates
 * the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CustomGainGoldCanvas
{
    public GameObject gameObject;
    private Transform transform;
    private Text goldText;
    private CanvasGroup canvasGroup;

    /// <summary>
    /// The end scale of the scale tween, which starts from zero in Animation1.
    /// </summary>
    private Vector3 targetScale = new Vector3(0.002f, 0.002f, 0.002f);

    private float maxOffset = 0.2f;
    private float minOffset = -0.2f;
    private float animTime = 1f;

    public CustomGainGoldCanvas(GameObject gameObject)
    {
        this.gameObject = gameObject;
        this.transform = gameObject.GetComponent<Transform>();
        // The amount label must be a Text component on the first child; the constructor fails if
        // child 0 has no Text.
        this.goldText = transform.GetChild(0).GetComponent<Text>();
        this.canvasGroup = gameObject.GetComponent<CanvasGroup>();

        this.gameObject.SetActive(false);
    }

    public void Animation1(string gold, Vector2 position)
    {
        // Stopping the old tweens first means that showing the popup again restarts it cleanly. It
        // also cancels a pending fade-out, which would otherwise hide the object partway through
        // the new run.
        transform.DOKill();
        canvasGroup.DOKill();

        // The random vertical jitter lies between minOffset and maxOffset; for example, a position
        // of (2, 3) lands somewhere from y 2.8 to 3.2.
        transform.position = position + Vector2.up * Random.Range(minOffset, maxOffset);
        transform.localScale = Vector3.zero;
        canvasGroup.alpha = 0;

        goldText.text = gold;
        gameObject.SetActive(true);

        canvasGroup.DOFade(1, 0.1f).OnComplete(() => Animation2());
        // SetRelative makes this a move of one unit up from the start point. It begins once the
        // 0.1 s fade-in is over.
        transform.DOMove(Vector2.up * 1, animTime).SetDelay(0.1f).SetRelative(true);
        transform.DOScale(targetScale, animTime).OnComplete(() => Animation2());
    }

    public void Animation2()
    {
        // The fade-out waits 0.8 s and then lasts 0.2 s, and only then deactivates the object.
        canvasGroup.DOFade(0, 0.2f).SetDelay(0.8f).OnComplete(() => gameObject.SetActive(false));
    }
}
