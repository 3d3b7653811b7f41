/*
 * Arranges connected NPCs into a conversation. Each join or leave recomputes the NPCs' average
 * position and turns everyone toward it. It also updates who talks and who listens, and listeners
 * lock their gaze on the talker's head. While the activity is running, Update passes the talker
 * role to the next NPC in list order every 3 to 7 seconds. SetupAtLocation lays the attach points
 * on a circle around a centre, snapping each to a nearby nav road or parking it at the centre as
 * claimed.
 */
using UnityEngine;
using DG.Tweening;

public class SocializeActivity : IslandActivity
{
    /// <summary>
    /// This is created in Start, so SetupAtLocation and UpdateBehaviour need Start to have run.
    /// </summary>
    Transform _centerPoint;

    float _prevSwitchTalker;
    float _switchTalkerDelay;

    int _talkerIndex;

    /// <summary>
    /// Shared by all instances, this is the radius of the attach-point circle.
    /// </summary>
    static float _radius = 1.6f;

    IslandNPC _talkingNPC;

    private void Start()
    {
        _centerPoint = new GameObject().transform;
        _centerPoint.position = transform.position;
    }

    protected override void UpdateBehaviour(IslandNPC npc, bool added)
    {
        // Cancels earlier turn tweens tagged with this activity so that only the latest facing
        // runs; false leaves them where they stopped instead of completing them.
        DOTween.Kill(this, false);

        if(_connectedNPCs.Count > 1)
        {
            CalclutateConversationCenterPoint();

            for(int i = 0; i < _connectedNPCs.Count; i++)
            {
                Vector3 lookDirection = _centerPoint.position - _connectedNPCs[i].transform.position;

                // An NPC standing exactly on the centre has no direction and is skipped. The turn
                // runs at 90 degrees per second, about Y only.
                if(lookDirection != Vector3.zero)
                    _connectedNPCs[i].transform.DOLookAt(_centerPoint.position, 90f, AxisConstraint.Y, null).SetSpeedBased().SetId(this);
            }
        }

        if(!added)
        {
            // If the talker leaves, the role passes on; with fewer than two NPCs left, it is
            // cleared.
            if(npc == _talkingNPC)
            {
                SetupNewTalker();
            }

            npc.Animation.SetTalking(false);
            npc.Animation.SetListening(false);
        }
        else
        {
            // A lone NPC has nobody to talk to, so its gaze is freed.
            if(_connectedNPCs.Count == 1)
            {
                _connectedNPCs[0].Animation.LookAt.SetTarget(null);
                _connectedNPCs[0].Animation.LookAt.Lock(false);
            }
            else
            {
                // When a conversation first forms, the index resets to 0 and SetupNewTalker
                // advances it, so the NPC at index 1 speaks first.
                if(_talkingNPC == null)
                {
                    ResetSocialize();
                    SetupNewTalker();
                }

                // The newcomer watches the talker, or looks freely if it is the talker.
                Transform lookTarget = (npc == _talkingNPC) ? null : _talkingNPC.HeadJoint;
                npc.Animation.LookAt.SetTarget(lookTarget);
                npc.Animation.LookAt.Lock(true);
            }
        }


    }

    private void ResetSocialize()
    {
        _prevSwitchTalker = Time.time;
        // The float overload is used, so the delay can be any value from 3 to 7 seconds.
        _switchTalkerDelay = UnityEngine.Random.Range(3, 7f);

        _talkerIndex = 0;
    }

    private void CalclutateConversationCenterPoint()
    {
        if(_connectedNPCs.Count == 0)
            return;
        // The centre is the sum of positions divided by the count; for example, NPCs at (0,0,0)
        // and (2,0,4) give (1,0,2).
        _centerPoint.position = Vector3.zero;

        for(int i = 0; i < _connectedNPCs.Count; i++)
        {
            _centerPoint.position += _connectedNPCs[i].transform.position;
        }

        _centerPoint.position /= _connectedNPCs.Count;
    }

    private void SetupNewTalker()
    {
        if(_connectedNPCs.Count < 2)
        {
            _talkingNPC = null;
            return;
        }

        // The index wraps around the list; with 3 NPCs it goes 0, 1, 2, 0.
        _talkerIndex = (_talkerIndex + 1) % _connectedNPCs.Count;
        _talkingNPC = _connectedNPCs[_talkerIndex];

        for(int i = 0; i < _connectedNPCs.Count; i++)
        {
            _connectedNPCs[i].Animation.SetTalking(i == _talkerIndex);
            _connectedNPCs[i].Animation.SetListening(i != _talkerIndex);

            Transform lookTarget = (i == _talkerIndex) ? null : _talkingNPC.HeadJoint;
            _connectedNPCs[i].Animation.LookAt.SetTarget(lookTarget);
            _connectedNPCs[i].Animation.LookAt.Lock(true);
        }
    }

    protected override void Update()
    {
        base.Update();

        if(_currentPhase == IslandActivity.Phase.Running && Time.time - _prevSwitchTalker > _switchTalkerDelay && _connectedNPCs.Count > 1)
        {
            _prevSwitchTalker = Time.time;
            _switchTalkerDelay = UnityEngine.Random.Range(3, 7f);
            SetupNewTalker();
        }
    }

    public void SetupAtLocation(Vector3 center)
    {
        StartRunningActivity();

        transform.position = center;
        _centerPoint.position = center;

        for(int i = 0; i < _attachmentRules.AttachPointsOthers.Count; i++)
        {
            AttachmentPoint step = _attachmentRules.AttachPointsOthers[i];

            step.Claimed = false;

            // Points are spread evenly as i/count of a full turn; four points sit at 0, 90, 180
            // and 270 degrees, 1.6 units from the centre.
            float indexPercent = (float)i / _attachmentRules.AttachPointsOthers.Count;
            float x = Mathf.Cos(Mathf.PI * 2 * indexPercent) * _radius;
            float z = Mathf.Sin(Mathf.PI * 2 * indexPercent) * _radius;

            Vector3 pos = transform.position + new Vector3(x, 0, z);

            // Casts down from 5 units above the ring point to find island ground.
            RayCastResult result = RaycastControl.Instance.CheckIfAboveIsland(pos + Vector3.up * 5, Vector3.down);

            if(result.TargetHit)
            {
                RayCastResult navResult = RaycastControl.Instance.CheckIfCloseToNavRoad(result.Point, 0.4f);

                if(navResult.TargetHit)
                {
                    step.transform.position = navResult.Point;
                }
                else
                {
                    // A point that is near no nav road, like one off the island, is parked at the
                    // centre and marked claimed.
                    step.transform.position = transform.position;
                    step.Claimed = true;
                }

            }
            else
            {
                step.transform.position = transform.position;
                step.Claimed = true;
            }
        }
    }
}
