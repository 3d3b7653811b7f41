/*
 * Bobs an attached island NPC up and down while active. When the serialized attachment connects,
 * Setup looks for an IslandNPC on the connected attachment's top transform, reads its vertical
 * settings and registers itself with it. Activation requires both an NPC and settings that allow
 * lifting. Each frame, the NPC container's local position is either reset to zero or raised by a
 * sine lift, and the NPC's shadow is re-grounded while lifted.
 */
using UnityEngine;

public class VerticalBehaviour : MonoBehaviour
{
    [SerializeField]
    private Attachment _attachment;
    private IslandNPC _npc;

    private VerticalSettings _settings;
    private bool _lifting;

    private Vector3 _storedPos;

    private bool _active = false;

    private VerticalBehaviour _linkedBehaviour;

    void Start()
    {
        _attachment.OnConnectToAttachment += Connect;
        _attachment.OnDisconnectFromAttachment += Disconnect;
    }

    private void Connect(AttachmentPoint attachmentPoint)
    {
        Setup(attachmentPoint.Attachment);
        // Activation runs after Setup, so _settings is already loaded when it is read.
        SetActive(_npc != null);
    }

    private void Disconnect()
    {
        SetActive(false);
        _active = false;
    }

    public void Setup(Attachment baseAttachment)
    {
        if (baseAttachment == null)
        {
            SetActive(false);
            return;
        }

        _npc = baseAttachment.TopTranform.gameObject.GetComponent<IslandNPC>();

        if (_npc != null)
        {
            _settings = _npc.Settings.VerticalSettings;
            _npc.SetVerticalBehaviour(this);
        }
        else
        {
            SetActive(false);
        }
    }

    public void SetActive(bool value)
    {
        // Because of short-circuit evaluation, _settings is read only when value is true, so
        // deactivating works before any settings exist.
        _active = value && _settings.Liftable;
    }

    void Update()
    {
        if (_npc != null)
        {
            Vector3 pos = Vector3.zero;

            //Apply temporary lift
            if (_active)
            {
                // The lift ranges from 0 to 2 × MaxLift, oscillating at TimeScale radians per
                // second. For example, a MaxLift of 0.5 moves between 0 and 1.
                pos.y += _settings.MaxLift + Mathf.Sin(Time.time * _settings.TimeScale) * _settings.MaxLift;
            }

            // This is also written when inactive, which snaps the container back to zero.
            _npc.Container.transform.localPosition = pos;
        }

        SetNPCShadow(_active);
    }

    void SetNPCShadow(bool lifting)
    {
        if(lifting && _npc != null)
        {
            _npc.Shadow.FixToGround();
        }
    }
}
