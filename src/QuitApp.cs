/*
 * Exposes Application.Quit for UI events; the editor ignores the call.
 */
using UnityEngine;

public class QuitApp : MonoBehaviour
{
    /// <summary>
    /// Closes the app.
    /// </summary>
    public void QuitTheApp()
    {
        Application.Quit();    
    }
}
