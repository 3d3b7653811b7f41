/*
 * Float helpers. Slerp moves a value toward a target by the share of duration that this frame's
 * time covers, so calling it each frame with the current value eases it toward the target.
 * RunningAverage moves an average toward each new sample by weight.
 */
using UnityEngine;

namespace Temple {
    public static class MathUtils {
        public static float Slerp(float from, float to, float duration, bool unscaledTime) {
            var deltaTime = unscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
            return Mathf.Lerp(from, to, deltaTime / duration);
        }

        public static void RunningAverage(ref float avg, float sample, float weight) {
            avg = Mathf.Lerp(avg, sample, weight);
        }
    }
}
