/*
 * Timed group activity that starts unavailable and registers itself in DataManager's group-relax
 * list. It opens only through SetActive(true). Once two NPCs are attached, or every other attach
 * point is taken (one NPC when there is a single point), a timer starts. At 10 s the activity
 * drops its ActivityManager priority and closes; at 12 s StopActivity disconnects everyone.
 */
using DG.Tweening;
using UnityEngine;

public class GroupRelaxActivity : IslandActivity
{
    private bool _inProgress;

    [SerializeField]
    private float _chance = 0.05f;

    protected override void Awake()
    {
        base.Awake();
        SetAvailable(false);

        DataManager.Instance.GroupRelaxActivities.Add(this);
    }

    public void SetActive(bool value)
    {
        if (value && _currentPhase == Phase.Unavailable)
        {
            _currentPhase = Phase.Available;
        }

        if (value == false && _currentPhase != Phase.Unavailable)
        {
            StopActivity();
        }
    }
   
    protected override void UpdateBehaviour(IslandNPC npc, bool added)
    {
        if (_currentPhase != Phase.Unavailable && added && !_inProgress)
        {
            if (_connectedNPCs.Count == _attachmentRules.AttachPointsOthers.Count || _connectedNPCs.Count >= 2)
            {
                // _inProgress keeps NPCs joining later from restarting the timer.
                _inProgress = true;
                // Killing without completing discards any earlier timer, so its callbacks never
                // fire.
                DOTween.Kill(this, false);
                Sequence timerSequence = DOTween.Sequence();
                timerSequence.SetId(this);

                timerSequence.InsertCallback(10f, StopPrio);
                timerSequence.InsertCallback(12f, () => { StopActivity();});
            }
        }
    }

    private void StopPrio()
    {
        _inProgress = false;
        ActivityManager.Instance.RemovePrio(this);
        _currentPhase = Phase.Unavailable;
    }
}
