/*
 * Each frame, turns unscaled frame time into a frame rate, feeds it into two running averages and
 * logs them, with the target rate, to the on-screen Logger.
 */
using UnityEngine;

namespace Temple {
    public class FPSLogger : MonoBehaviour {
        private float _avg10;
        private float _avg100;

        void Update () {
            // A zero delta would make the frame rate infinite.
            if (Time.unscaledDeltaTime == 0) {
                return;
            }
            var fps = 1f / Time.unscaledDeltaTime; 
            MathUtils.RunningAverage(ref _avg10, fps, 0.1f);
            MathUtils.RunningAverage(ref _avg100, fps, 0.01f);

            Logger.Log(Time.unscaledDeltaTime.ToString("n3") + " ms / ", 
                       fps.ToString("n1") + " fps / " + 
                       _avg10.ToString("n1") + " fps/10 " + 
                       _avg100.ToString("n1") + " fps/100 " + Application.targetFrameRate);
        }
    }
}
