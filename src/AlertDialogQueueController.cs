/*
 * Holds any number of dialog groups, each with its own list of pending queue items at the same
 * array index, and shows queued dialogs one at a time per group. Setup points each group's dialogs
 * at this controller, so their OpenSelf calls land in AddToQueue and their CloseSelf calls in
 * RemoveFromQueue. Each frame, and right after every add, a group whose dialogs are all inactive
 * opens the item at the head of its list. That item stays queued while it shows and is removed
 * only when its dialog closes itself, which is what holds later items back.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlertDialogQueueData
{
    public AlertDialogQueueData(AlertDialog dialog)
    {
        Dialog = dialog;
    }

    public AlertDialog Dialog { get; set; }
}

/// <summary>
/// This controller keeps track of multiple AlertDialog queues.
///
/// Groups can be set as either:
///		Sequential - items are lined up, not overlapping.
///		Override - the group's dialogs are closed when a new item is added.
/// </summary>
public class AlertDialogQueueController : MonoBehaviour, IAlertDialogQueue
{
    [System.Serializable]
    public struct AlertDialogGroup : System.IDisposable
    {
	    public enum Behaviours { Sequential, Override }

        public Behaviours Behaviour;
        public AlertDialog[] Dialogs;

        public void Dispose()
        {
            Dialogs = null;
        }

        public bool Contains(AlertDialog dialog)
        {
            for (int i = 0; i < Dialogs.Length; i++)
            {
                if (Dialogs[i] == dialog) return true;
            }
            return false;
        }
    }

    [SerializeField]
    private AlertDialogGroup[] _dialogGroups;

    private List<AlertDialogQueueData>[] _queues;

    private void Awake()
    {
        if (!enabled) return;

        if (_dialogGroups == null)
        {
            _dialogGroups = new AlertDialogGroup[0];
        }
        // The queues run parallel to the groups: queue i belongs to group i.
        _queues = new List<AlertDialogQueueData>[_dialogGroups.Length];
        for (int i = 0; i < _dialogGroups.Length; i++)
        {
            _queues[i] = new List<AlertDialogQueueData>();
            for (int j = 0; j < _dialogGroups[i].Dialogs.Length; j++)
            {
                if (_dialogGroups[i].Dialogs[j])
                {
                    _dialogGroups[i].Dialogs[j].AlertDialogQueue = this;
                }
            }
        }
    }

    private void OnEnable()
    {
        // A controller that starts disabled sets up its queues once it is enabled.
        if (_queues == null) Awake();
    }

    private void OnDestroy()
    {
        for (int i = 0; i < _dialogGroups.Length; i++)
        {
            _dialogGroups[i].Dispose();
        }
        _dialogGroups = null;
        _queues = null;
    }

    public void AddDialogGroup(AlertDialogGroup dialogGroup)
    {
        // Both arrays are rebuilt with the new entry last, which keeps group and queue indexes
        // aligned.
        List<AlertDialogGroup> dialogs = new List<AlertDialogGroup>(_dialogGroups);
        dialogs.Add(dialogGroup);
        _dialogGroups = dialogs.ToArray();

        List<List<AlertDialogQueueData>> queues = new List<List<AlertDialogQueueData>>(_queues);
        queues.Add(new List<AlertDialogQueueData>());
        _queues = queues.ToArray();

        for (int i = dialogGroup.Dialogs.Length - 1; i >= 0; i--)
        {
            if (dialogGroup.Dialogs[i])
            {
                dialogGroup.Dialogs[i].AlertDialogQueue = this;
            }
        }
    }

    private void Update()
    {
        for (int i = 0; i < _dialogGroups.Length; i++)
        {
            if (_queues[i].Count > 0)
            {
                AlertDialog dialog = null;
                // A dialog that is still animating closed is still active, so it blocks the group.
                for (int j = 0; j < _dialogGroups[i].Dialogs.Length; j++)
                {
                    if (_dialogGroups[i].Dialogs[j] && _dialogGroups[i].Dialogs[j].IsOpen)
                    {
                        dialog = _dialogGroups[i].Dialogs[j];
                        break;
                    }
                }

                if (!dialog)
                {
                    // The head item is opened but not dequeued. Later frames call it again only
                    // while its dialog is still inactive, and it leaves the list when that dialog
                    // calls CloseSelf.
                    AlertDialogQueueData item = _queues[i][0];
                    item.Dialog.OnOpenFromQueue(item);
                }
            }
        }
    }

    public void AddToQueue(AlertDialogQueueData queueItem)
    {
        // The item is appended to every group that contains its dialog, not only the first.
        for (int i = 0; i < _dialogGroups.Length; i++)
        {	        
	        if (_dialogGroups[i].Contains(queueItem.Dialog))
	        {
		        switch (_dialogGroups[i].Behaviour)
		        {
		        // Override first closes every dialog in the group, which also drops their queued
		        // entries, then appends the new item. Example: in group {A, B} with B showing and
		        // queue [B], adding A calls CloseSelf on both. That empties the queue before [A]
		        // is added, and A opens once B has finished closing and is inactive.
		        case AlertDialogGroup.Behaviours.Override:
				{
			        for (int j = _dialogGroups[i].Dialogs.Length - 1; j >= 0; j--)
			        {
				        if (_dialogGroups[i].Dialogs[j])
				        {
					        _dialogGroups[i].Dialogs[j].CloseSelf();
				        }
			        }
				}
		        _queues[i].Add(queueItem);
		        break;
		        case AlertDialogGroup.Behaviours.Sequential:
		        default:
				{
			        _queues[i].Add(queueItem);
				}
		        break;
		        }
		    }
        }

        // Runs the open check at once, so an idle group shows the new item without waiting for the
        // next frame.
        Update();
    }

    public void RemoveFromQueue(AlertDialog dialog)
    {
        for (int i = 0; i < _dialogGroups.Length; i++)
        {
            if (_dialogGroups[i].Contains(dialog))
            {
	            for (int j = 0; j < _queues[i].Count; j++)
	            {
		            if (_queues[i][j].Dialog == dialog)
		            {
			            _queues[i].RemoveAt(j);
						// Only the first matching entry across all groups is removed; a dialog
						// queued twice, or sitting in several groups, keeps its other entries.
						return;
		            }
	            }
            }
        }
    }

    public bool CheckInQueue(AlertDialog dialog)
    {
	    for (int i = 0; i < _dialogGroups.Length; i++)
	    {
		    if (_dialogGroups[i].Contains(dialog))
		    {
			    for (int j = 0; j < _queues[i].Count; j++)
			    {
				    if (_queues[i][j].Dialog == dialog)
				    {
					    return true;
				    }
			    }
		    }
	    }
	    return false;
    }
}
