/*
 * Coroutine that each frame moves a source's volume, or the global listener volume when source is
 * null, toward the target for duration seconds of unscaled time. It then sets the target exactly,
 * so the fade always ends on it.
 */
using System.Collections;
using UnityEngine;


namespace Temple {
    public class AudioExt {
        public static IEnumerator FadeVolume(float volume, float duration = 1f, AudioSource source = null) {
            var time = Time.unscaledTime;

            while (Time.unscaledTime - time < duration) {
                if (source == null) {
                    AudioListener.volume = MathUtils.Slerp(AudioListener.volume, volume, duration, true);
                } else {
                    source.volume = MathUtils.Slerp(source.volume, volume, duration, true);
                }
                yield return null;
            }

            if (source == null) {
                AudioListener.volume = volume;
            } else {
                source.volume = volume;
            }
        }
    }
}
