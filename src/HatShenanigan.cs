/*
 * Gives the target NPC a random free hat: one that is not being grabbed and is either unattached
 * or attached but not claimed by an NPC.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HatShenanigan : Shenanigan
{
    [SerializeField]
    private Interactable[] _grabbables;

    [SerializeField]
    private ParticleSystem _particles;

    public override IEnumerator Play(IslandNPC susie, IslandNPC target)
    {
        List<Interactable> availableHats = new List<Interactable>();
        foreach (Interactable grabbable in _grabbables)
        {
            var wear = grabbable.GetComponent<WearableAttachment>();
            
            if(wear.IsGrabbed()) continue;

            if (wear.ConnectedToPoint == null)
            {
                availableHats.Add(grabbable);
            }
            else
            {
                if (!wear.ClaimedByNPC)
                {
                    availableHats.Add(grabbable);
                }
            }
        }
        
        // With no candidate, the coroutine ends at once and nothing happens.
        if(availableHats.Count == 0)
        {
            Debug.Log("No hats available");
            yield break;
        }

        Interactable hat = availableHats[Random.Range(0, availableHats.Count)];
        // The hat is held for a second and released as not on an activity. It is then handed to
        // the target's wearables, with a poof sound and particles at its position.
        hat.GetGrabbed();
        
        yield return new WaitForSeconds(1f);
        
        hat.HasBeenReleased(false);
        target.Wearables.GiveHat(hat.GetComponent<WearableAttachment>());
        
        Vector3 position = hat.transform.position;
        AudioController.Play("VanishPoof", position);
        _particles.Play();
        _particles.transform.position = position;
        
        yield return new WaitForSeconds(1f);
    }
}
