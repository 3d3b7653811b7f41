/*
 * Draws debug text on screen through one Logger component, which is found or created on first use.
 * Log lines last one frame because a coroutine clears them after each frame ends, so callers must
 * log every frame to keep them visible. Stream lines persist with the newest on top and are capped
 * at ten after each draw. OnGUI scales the GUI to a fixed physical size and stacks log rows above
 * stream rows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Temple {
    public class Logger : MonoBehaviour {
        const int MaxStreamMessages = 10;

        static Logger _instance;
        static List<string> _logMessages = new List<string>();
        static List<string> _streamMessages = new List<string>();

        [SerializeField]
        int _dpi = 150;

        public static void Log(params object[] arguments) {
            CheckInstance();
            _logMessages.Add(JoinArguments(arguments));
        }

        public static void Stream(params object[] arguments) {
            CheckInstance();
            // Inserting at the front keeps the newest stream line first, so the trim in OnGUI
            // drops the oldest ones.
            _streamMessages.Insert(0, JoinArguments(arguments));
        }

        static string JoinArguments(object[] arguments) {
            var str = string.Empty;
            foreach (var obj in arguments) {
                // Each argument is followed by a space, so the result ends with one; a null
                // argument adds only the space.
                str += obj + " ";
            }

            return str;
        }

        static void CheckInstance() {
            if (!_instance) {
                _instance = FindObjectOfType<Logger>();
                if (!_instance) {
                    var go = new GameObject();
                    go.name = "Screen Logger";
                    _instance = go.AddComponent<Logger>();
                }
            }
        }

        IEnumerator Start() {
            while (true) {
                yield return new WaitForEndOfFrame();
                _logMessages.Clear();
            }
        }

        void OnGUI() {
            var counter = 0;

            GUIExt.SetFixedPhysicalSize(_dpi);
            GUI.contentColor = Color.magenta;

            for (int i = 0; i < _logMessages.Count; i++) {
                GUI.Label(new Rect(10, MaxStreamMessages + 20 * counter++, Screen.width, 20), _logMessages[i]);
            }

            for (int i = 0; i < _streamMessages.Count; i++) {
                GUI.Label(new Rect(10, MaxStreamMessages + 20 * counter++, Screen.width, 20), _streamMessages[i]);
            }

            if (_streamMessages.Count > MaxStreamMessages) {
                _streamMessages.RemoveRange(MaxStreamMessages, _streamMessages.Count - MaxStreamMessages);
            }
        }
    }
}
