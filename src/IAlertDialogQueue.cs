/*
 * Contract for queueing alert dialogs, removing them and checking whether one is queued.
 */
using UnityEngine;

public interface IAlertDialogQueue
{
    void AddToQueue(AlertDialogQueueData queueItem);
    void RemoveFromQueue(AlertDialog dialog);
    bool CheckInQueue(AlertDialog dialog);
}
