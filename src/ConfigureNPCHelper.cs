/*
 * Helper for trying a wearable prop on every island NPC. Start sets up each NPC from the data
 * manager and disables every NPCLookAt in the scene. Each time _add is ticked, the copies made on
 * the previous run are destroyed and a fresh copy of the prop is offered to each NPC's wearable
 * slots.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigureNPCHelper : MonoBehaviour
{
    [SerializeField] WearableAttachment _prop;
    [SerializeField] bool _add;

    List<WearableAttachment> _old = new List<WearableAttachment>();

    private void Start()
    {
        for (int i = 0; i < MonoSingleton<DataManager>.Instance.IslandNPCs.Count; i++)
        {
            MonoSingleton<DataManager>.Instance.IslandNPCs[i].Setup();            
        }

        var npcLook = FindObjectsOfType<NPCLookAt>();
        for (int i = 0; i < npcLook.Length; i++)
        {
            npcLook[i].enabled = false;
        }
    }

    void Update()
    {
        if (_add)
        {
            // Resetting the flag first makes each tick run exactly once.
            _add = false;
            
            for (int i = 0; i < _old.Count; i++)
            {
                Destroy(_old[i].TopTranform.gameObject);
            }

            _old.Clear();
            
            for (int i = 0; i < MonoSingleton<DataManager>.Instance.IslandNPCs.Count; i++)
            {
                // One copy is instantiated per NPC from the prop's top transform. Its
                // WearableAttachment is stored so the next run can destroy it.
                var attachmentObj = Instantiate(_prop.TopTranform).GetComponentInChildren<WearableAttachment>();
                _old.Add(attachmentObj);
                for (int j = 0; j < MonoSingleton<DataManager>.Instance.IslandNPCs[i].Wearables.WearableSlots.Length; j++)
                {
                    var npcAttachment = MonoSingleton<DataManager>.Instance.IslandNPCs[i].Wearables.WearableSlots[j];
                    // Each slot is checked against its first AttachPointsOthers entry, so every
                    // slot needs at least one. The same copy is offered to every slot in turn.
                    if (npcAttachment.CanAdd(attachmentObj, npcAttachment.AttachPointsOthers[0]))
                    {
                        Debug.Log("npcAttachment " + npcAttachment.gameObject.name);
                        npcAttachment.DoAdd(attachmentObj, npcAttachment.AttachPointsOthers[0]);
                    }
                }
            }
        } 
    }
}
