/*
 * Plays a crash sound through the root's SoundController, scaled by impact speed and angle.
 */
using UnityEngine;

public class CrashController : MonoBehaviour {

    SoundController sound;

    void Start () {
        sound = transform.root.GetComponent<SoundController> ();
    }

    void OnCollisionEnter (Collision collInfo) {
        if (enabled && collInfo.contacts.Length > 0) {
            // Full strength at 12.5 units per second; glancing hits keep 30%, head-on hits all of
            // it, and the result is then mapped into 0.5 to 1.
            float strength = Mathf.Clamp01 (collInfo.relativeVelocity.magnitude * 0.08f);
            strength *= Mathf.Clamp01 (0.3f + Mathf.Abs (Vector3.Dot (collInfo.relativeVelocity.normalized, collInfo.contacts [0].normal)));

            //adjust sfx strenght
            strength = strength * 0.5f + 0.5f;
            sound.Crash (strength);
        }
    }
}
