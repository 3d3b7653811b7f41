/*
 * Holds an object's grab and click abilities and its outline highlight. Start takes the renderer
 * from the IslandNPC if one is set, otherwise from the model; it also links the Attachment back to
 * this component and registers with DataManager. Grabbing clears the grab permission. A release
 * either goes to the Attachment or tweens the object back to the ground, restoring permission when
 * the tween ends. Highlight adds or removes an outline material slot on plain models, or toggles a
 * shader pass on the NPC body material.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Temple;

public class Interactable : MonoBehaviour
{
    public Action OnClicked;

    [SerializeField]
    private bool _grabable;
    [SerializeField]
    private bool _clickable;
    [SerializeField]
    [Space(8)]
    private IslandNPC _npc;
    [SerializeField]
    [Space(8)]
    private GameObject _model;
    [SerializeField]
    private Attachment _attachment;



    private Renderer _renderer;
    [SerializeField]
    [Header("Optional")]
    private Material _overrideSelectionMat;
    private bool _highlighted;
    /// <summary>
    /// Cleared while the object is held and during the drop tween; IsGrabbable requires it as well
    /// as _grabable.
    /// </summary>
    private bool _grabbableAllowed = true;

    public bool Clickable {
        set {
            _clickable = value;
        }
    }

    public GameObject Model {
        set {
            _model = value;
            // For NPCs the renderer comes from the NPC, so assigning a model does not replace it.
            if (_npc == null && value != null)
                _renderer = _model.GetComponentInChildren<Renderer>(); 
        }
    }
    public Attachment Attachment {
        get {
            return _attachment;
        }
    }
    public Renderer Renderer {
        get {
            if (_npc != null)
                return _npc.Renderer;
            return _renderer;
        }
    }

    private void Start()
    {
        // The NPC renderer takes precedence over the first renderer found under the model.
        if (_npc != null)
            _renderer = _npc.Renderer;
        else if (_model != null)
            _renderer = _model.GetComponentInChildren<Renderer>();
        if (_attachment != null)
            _attachment.Interactable = this;

        MonoSingleton<DataManager>.Instance.Interactables.Add(this);
    }

    /// <summary>
    /// True only if grabbing is enabled and currently allowed, and, when an Attachment exists, the
    /// Attachment also agrees.
    /// </summary>
    public bool IsGrabbable() {
        if (_grabable && _grabbableAllowed) {
            if(_attachment != null) {
                return _attachment.IsGrabbable();
            }
            return true;
        }
        return false;
    }

    public void GrabbableAllowed(bool value) {
        _grabbableAllowed = value;
    }

    public bool IsClickable() {
        if(_clickable) {
            return true;
        }
        return false;
    }

    public void GetGrabbed() {
        // Blocks further grabs while the object is held; HasBeenReleased restores the permission.
        GrabbableAllowed(false);
        if(_attachment != null) {
            _attachment.GotGrabbed();
        }
    }

    /// <summary>
    /// Without an Attachment this is always false.
    /// </summary>
    public bool TakeOverRelease() {
        if (_attachment != null) {
            return _attachment.WasReleasedOnActivity();
        }
        return false;
    }

    public void HasBeenReleased(bool releasedOnActivity) {
        GrabbableAllowed(true);
        if(_attachment != null) {
            _attachment.HasBeenReleased(releasedOnActivity);
        }
    }

    public void HasBeenReleased(Vector3 groundPosition, Vector3 waterPosition, bool aboveWater) {
        // Objects without an Attachment, or whose Attachment is not an NPC, are tweened here; NPC
        // attachments handle their own release.
        if (_attachment == null || !_attachment.IsNPC()) {
            // Kills earlier release tweens with this id, so two drops never move the object at the
            // same time.
            DOTween.Kill(this);
            var seq = DOTween.Sequence().SetId(this);
            if (aboveWater) {
                seq.Append(transform.DOMove(waterPosition, 0.25f).SetEase(Ease.Linear));
                // After sliding to the water point, the object is teleported to the ground point
                // with a poof at each end and turned to face the ground point horizontally.
                seq.AppendCallback(() => {
                    EffectsController.Instance.DoVanishPoof(waterPosition, transform.rotation);

                    transform.LookAt(groundPosition.ReplaceY(transform.position.y));
                    transform.position = groundPosition;

                    EffectsController.Instance.DoVanishPoof(groundPosition, transform.rotation);
                });
                seq.Join(transform.DOPunchScale(new Vector3(-0.1f, 0.1f, -0.1f), 0.5f, 10, 1f));
            }
            else {
                // Horizontal distance, floored at 0.1. The jump's duration is distance divided by
                // 30, clamped to 0.25–2: 15 units gives 0.5 seconds and 3 units gives 0.25.
                float dist = Mathf.Clamp(Vector3.Distance(transform.position.ReplaceY(0), groundPosition.ReplaceY(0)), 0.1f, Mathf.Infinity);
                float heightDif = Mathf.Abs(transform.position.y - groundPosition.y);
                float speed = Mathf.Clamp(dist / 30f, 0.25f, 2.0f);

                // Jump height follows the vertical gap, clamped between 0.1 and 3.
                seq.Append(transform.DOJump(groundPosition, Mathf.Clamp(heightDif, aboveWater ? 1f : 0.1f, 3f), 1, speed).SetEase(Ease.Linear));

                Vector3 dir = groundPosition - transform.position.ReplaceY(groundPosition.y);
                // The turn is skipped when the object is directly above the target, since there is
                // no horizontal direction.
                if(dir != Vector3.zero) {
                    seq.Join(transform.DOLookAt(groundPosition, 0.25f, AxisConstraint.Y ));
                }
            }

            // Grabbing is allowed again only after the whole sequence has played.
            seq.AppendCallback(() => {
                GrabbableAllowed(true);
            });
        } 
        else {
            _attachment.HasBeenReleased(groundPosition, waterPosition, aboveWater);
        }
    }


    public void Highlight(bool value, bool force = false)
    {
        if (_renderer == null && _npc == null) {
            Debug.LogErrorFormat("{0}'s Interactable has no Model. This somehow breaks <b><i>everything</i></b>.", gameObject.name);
            return;
        }

        // Repeated calls with the same state are ignored unless forced, which keeps SetOutline
        // from adding a second outline slot.
        if (force == false && value == _highlighted) return;
        _highlighted = value;

        if (_npc != null) {
            if (_highlighted) SetOutlineNPC();
            else RemoveOutlineNPC();
        }
        else {
            if (_highlighted) SetOutline();
            else RemoveOutline();
        }
    }

    private void SetOutline()
    {
        // The outline goes in slot 0 and the existing materials shift up by one, so three
        // materials become four.
        Material[] currentMaterials = new Material[(_renderer.sharedMaterials.Length + 1)];
        if (_overrideSelectionMat == null) {
            if (_grabable) {
                currentMaterials[0] = MonoSingleton<GameController>.Instance.SelectionMat;
            }
            else {
                // Objects that cannot be grabbed get the tap-only selection material.
                currentMaterials[0] = MonoSingleton<GameController>.Instance.SelectionMat_TapOnly;
            }
        }
        else {
            currentMaterials[0] = _overrideSelectionMat;
        }

        for (int index = 0; index < currentMaterials.Length -1; index++)
        {
            currentMaterials[index + 1] = _renderer.sharedMaterials[index];
        }
        _renderer.materials = currentMaterials;
    }

    private void RemoveOutline()
    {
        // Drops slot 0, which SetOutline filled, and shifts the rest down; this assumes the
        // outline is currently present.
        Material[] currentMaterials = new Material[(_renderer.sharedMaterials.Length - 1)] ;
        for (int index = 1; index < _renderer.sharedMaterials.Length; index++)
        {
            currentMaterials[index -1] = _renderer.sharedMaterials[index];
        }
        _renderer.materials = currentMaterials;
    }

    private void SetOutlineNPC()
    {
        // Toggles the "Vertex" pass on the NPC's body material instance to show its outline.
        _npc.Renderer.materials[_npc.BodyMaterialIndex].SetShaderPassEnabled("Vertex", true);
    }

    private void RemoveOutlineNPC()
    {
        _npc.Renderer.materials[_npc.BodyMaterialIndex].SetShaderPassEnabled("Vertex", false);
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        if (_renderer != null) {
            Gizmos.DrawWireCube(_renderer.bounds.center, _renderer.bounds.size);
        }
    }
}
