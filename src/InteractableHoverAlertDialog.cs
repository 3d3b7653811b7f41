/*
 * Shows an auto-closing tooltip naming whatever interactable the hover event reports, and closes
 * it when the object yields no name. Awake clones the tooltip into a hidden measuring copy before
 * disabling the visible tooltip's ContentSizeFitter. SetText writes the text to both, and the open
 * animation lerps the visible width toward the copy's width. Names come from NPC, wearable,
 * activity or InteractableName components, in that order. Only the InteractableName source is
 * remembered, so Update can poll it for renames. Closing clears the remembered name and shrinks
 * the tooltip to 50 units while fading it out.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class InteractableHoverAlertDialog : AlertDialog
{
    [SerializeField]
    protected RectTransform _tooltip;

    [SerializeField]
    private GameEventGameObject _onInteractableHover;

    private RectTransform _sizeTooltip;
    private Text _sizeText;

    private string _lastName;
    private InteractableName _interactableName;

    protected override void Awake()
    {
        base.Awake();

        _onInteractableHover.AddAction(this, OnInteractableHover);

        _autoCloseTime = 4f;
        AutoClose = true;

        // With raycasts off, the tooltip lets pointer input pass through to what lies beneath.
        this.GetOrAddComponent<CanvasGroup>().blocksRaycasts = false;

        _sizeTooltip = Instantiate(_tooltip, _tooltip.parent);
        CanvasGroup sizeGroup = _sizeTooltip.GetOrAddComponent<CanvasGroup>();
        // The copy stays transparent because it exists only so its width can be read.
        sizeGroup.alpha = 0f;
        Mask mask = _sizeTooltip.GetComponentInChildren<Mask>();
        mask.enabled = false;

        _sizeText = _sizeTooltip.GetComponentInChildren<Text>();

        ContentSizeFitter fitter = _tooltip.GetComponent<ContentSizeFitter>();
        fitter.enabled = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        _tooltip = null;

        _sizeTooltip = null;
        _sizeText = null;

        _lastName = null;

        _onInteractableHover.RemoveAction(this, OnInteractableHover);
        _onInteractableHover = null;
    }

    private void OnEnable()
    {
        CanvasGroup group = _tooltip.GetOrAddComponent<CanvasGroup>();
        group.alpha = 0f;
    }

    private void Update()
    {
        if (_interactableName)
        {
            string name = _interactableName.Name;

            // Renaming a remembered InteractableName re-runs the hover handling, so the text
            // follows the new name.
            if (_lastName != name)
            {
                OnInteractableHover(this, _interactableName.gameObject);
            }
        }
    }

    public override void SetText(string text, BoldColor boldColor = BoldColor.Light, ItalicColor italicColor = ItalicColor.Light, bool forceUpdate = false)
    {
        base.SetText(text, boldColor, italicColor, forceUpdate);

        _sizeText.text = _text.text;
    }

    private void OnInteractableHover(UnityEngine.Object sender, GameObject gameObject)
    {
        // Cleared first, so polling stops unless GetInteractableName reaches its InteractableName
        // branch again.
        _interactableName = null;

        Interactable interactable = null;

        if (gameObject)
        {
            interactable = gameObject.GetComponent<Interactable>();
        }
        if (interactable)
        {
            string name = GetInteractableName(interactable);
            if (!string.IsNullOrEmpty(name))
            {
                bool isNewMessage = _lastName != name;
                _lastName = name;

                SetText(GetInteractableName(interactable));

                // If the dialog is already open with a new name, or is still opening, its tagged
                // tweens are killed and the open animation replays so the width re-lerps to the
                // new text. Otherwise OpenSelf takes the normal open path.
                if ((isNewMessage && IsOpen) || _isOpening)
                {
                    DOTween.Kill(GetInstanceID());

                    OpenDialog(new UIEventRaiseData(), UIHierarchyDirection.Side);

                    AutoClose = AutoClose;
                }
                else
                {
                    OpenSelf();
                }

                return;
            }
        }

        // A null object, one without Interactable, or an empty name closes the tooltip.
        CloseSelf();
    }

    protected override Sequence OpenDialog(UIEventRaiseData data = new UIEventRaiseData(), UIHierarchyDirection direction = UIHierarchyDirection.Any)
    {
        DOTween.Kill(GetInstanceID());

        Sequence s = base.OpenDialog(data, direction);

        CanvasGroup group = _tooltip.GetOrAddComponent<CanvasGroup>();
        // A fully hidden tooltip waits 0.15 s before growing.
        if (group.alpha <= 0f)
        {
            s.AppendInterval(0.15f);
        }

        float startSizeDeltaX = _tooltip.sizeDelta.x;
        // Each step reads the copy's current width, so the target follows late layout updates. A
        // zero width leaves the size untouched. For example, going from 50 to 200, an eased value
        // of 0.5 gives 125.
        s.Append(DOVirtual.Float(0f, 1f, 0.25f, (v) =>
        {
            float size = GetTooltipSize();
            if (Mathf.Abs(size) > 0f)
            {
                _tooltip.sizeDelta = new Vector2(Mathf.Lerp(startSizeDeltaX, size, v), _tooltip.sizeDelta.y);
            }
        }).SetEase(Ease.OutCirc));

        s.Join(group.DOFade(1f, 0.15f));

        return s;
    }

    protected override Sequence CloseDialog(UIEventRaiseData data = new UIEventRaiseData(), UIHierarchyDirection direction = UIHierarchyDirection.Any)
    {
        // Forgetting the name makes the next hover of the same object count as a new message.
        _lastName = null;
        _interactableName = null;

        DOTween.Kill(GetInstanceID());

        Sequence s = base.CloseDialog(data, direction);

        Vector2 size = _tooltip.sizeDelta;
        // The tooltip collapses to 50 units, and the fade starts 0.1 s later so the shrink is
        // visible first.
        size.x = 50f;
        s.Append(_tooltip.DOSizeDelta(size, 0.25f).SetEase(Ease.OutCirc));

        CanvasGroup group = _tooltip.GetOrAddComponent<CanvasGroup>();
        s.Join(group.DOFade(0f, 0.15f).SetDelay(0.1f));

        return s;
    }

    private float GetTooltipSize()
    {
        return _sizeTooltip.sizeDelta.x;
    }

    protected override AlertDialogQueueData ConstructAlertDialogQueueItem()
    {
        return new AlertDialogQueueData(this);
    }

    private string GetInteractableName(Interactable interactable)
    {
        if (!interactable)
        {
            return null;
        }

        IslandNPC islandNPC = interactable.GetComponent<IslandNPC>();
        if (islandNPC && islandNPC.Settings)
        {
            return islandNPC.Settings.Name;
        }

        WearableAttachment wearableAttachment = interactable.GetComponent<WearableAttachment>();
        if (wearableAttachment && wearableAttachment.TypeSettings)
        {
            return wearableAttachment.TypeSettings.Name;
        }

        IslandActivity activity = interactable.GetComponent<IslandActivity>();
        if (activity && activity.Settings)
        {
            return activity.Settings.Name;
        }

        // Only this source is stored for Update to poll, and only this branch sets the field.
        InteractableName interactableName = interactable.GetComponent<InteractableName>();
        if (interactableName)
        {
            _interactableName = interactableName;
            return interactableName.Name;
        }

        return null;
    }

}
