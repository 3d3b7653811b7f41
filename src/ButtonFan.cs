/*
 * Lays out buttons on a half circle around this object and slides them between that arc and one
 * shared hidden position. Awake computes each button's shown position once and stores it by
 * RectTransform. Show and Hide tween every button with DOTween after killing its earlier tween,
 * and pass the instant flag on to the button's own Show or Hide.
 */
using DG.Tweening;
using UnityEngine;

public class ButtonFan : MonoBehaviour
{
    [SerializeField]
    private Vector2 _buttonHiddenPosition;
    [SerializeField]
    private RectTransform[] _buttons;

    private System.Collections.Generic.Dictionary<RectTransform, Vector2> _buttonShownPositions = new System.Collections.Generic.Dictionary<RectTransform, Vector2>();


    private void Awake()
    {
        float radius = 175f;
        for(int i = 0; i < _buttons.Length; i++)
        {
            float fullArc = Mathf.PI / 2.0f;
            // Angles start at π/2, straight up, and spread over π. With radius 175 and 3 buttons:
            // i=0 gives (0,175), i=1 gives (-175,0), i=2 gives (0,-175). The Max with 1 keeps a
            // lone button from dividing by zero and places it at the top.
            float arcIncr = Mathf.PI * ((float)i / Mathf.Max(_buttons.Length - 1, 1));
            float x = Mathf.Cos(fullArc + arcIncr) * radius;
            float y = Mathf.Sin(fullArc + arcIncr) * radius;
            Vector2 buttonPos = new Vector2(x, y);

            _buttons[i].GetComponent<StandardButton>().OrientArrow(buttonPos);
            _buttonShownPositions.Add(_buttons[i], buttonPos);
        }
    }

    public void Show(bool instant = false)
    {
        foreach(RectTransform button in _buttons)
        {
            ShowButton(button, instant);
        }
    }

    public void Hide(bool instant = false)
    {
        foreach(RectTransform button in _buttons)
        {
            HideButton(button, instant);
        }
    }

    private void ShowButton(RectTransform button, bool instant)
    {
        // Killing by the RectTransform stops an earlier hide tween, whose OnComplete would
        // otherwise deactivate the button after it is shown.
        DOTween.Kill(button);

        Vector2 shownPosition = _buttonShownPositions[button];

        button.gameObject.SetActive(true);
        if(instant)
        {
            button.anchoredPosition = shownPosition;
        }
        else
        {
            button.DOAnchorPos(shownPosition, 0.25f).SetEase(Ease.OutBack);
        }

        StandardButton stdButton = button.GetComponent<StandardButton>();
        stdButton.Show(instant);
    }

    private void HideButton(RectTransform button, bool instant)
    {
        DOTween.Kill(button);

        if(instant)
        {
            button.anchoredPosition = _buttonHiddenPosition;
            button.gameObject.SetActive(false);
        }
        else
        {
            // The button stays active until the slide ends and is deactivated in OnComplete.
            button.DOAnchorPos(_buttonHiddenPosition, 0.25f).OnComplete(() => { button.gameObject.SetActive(false); });

        }

        StandardButton stdButton = button.GetComponent<StandardButton>();
        stdButton.Hide(instant);
    }

}
