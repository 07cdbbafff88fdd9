/*
 * Keeps the attached game object alive across scene loads, starting from its Start call.
 */
using UnityEngine;

public class StayOnLoad : MonoBehaviour {
    void Start() {
        DontDestroyOnLoad(this.gameObject);
    }
    void Update() {

    }
}
