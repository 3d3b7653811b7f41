/*
 * Pops up a tilted preview of a snapshot thumbnail read from disk, then shrinks it away and
 * destroys its own GameObject; DoAnimation starts the whole run.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShowSnapshotEffect : MonoBehaviour
{
    [SerializeField]
    RectTransform _frame;
    [SerializeField]
    RawImage _image;

    public void DoAnimation(SnapshotData data)
    {
        _frame.gameObject.SetActive(false);

        var byteArray = System.IO.File.ReadAllBytes(data.ThumbnailPath);
        // LoadImage resizes this 2x2 texture to the decoded image.
        var texture = new Texture2D(2, 2);
        texture.LoadImage(byteArray);

        _image.texture = texture;
        // Integer overload: the tilt is a whole number from -20 to 19 degrees.
        _frame.transform.localRotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(-20, 20));

        StartCoroutine(DoAnimationRoutine(data));
    }

    IEnumerator DoAnimationRoutine(SnapshotData data)
    {
        yield return new WaitForSeconds(0.5f);
        _frame.gameObject.SetActive(true);

        const float kDuration = 0.3f;
        _frame.DOScale(Vector3.one, kDuration).ChangeStartValue(Vector3.zero).SetEase(Ease.OutBack);

        _frame.anchoredPosition = new Vector2(0, -300);
        _frame.DOAnchorPosY(0f, kDuration);
        const float delay = 1.5f;
        // Starts 1.5 s after the pop-in, so the frame rests about 1.2 s; destruction follows about
        // 2.3 s after DoAnimation.
        _frame.DOScale(Vector3.zero, kDuration).SetDelay(delay).SetEase(Ease.InBack).OnComplete(
            delegate
            {
                Destroy(_image.texture);
                Destroy(gameObject);
            }
        );
    }
}
