/*
 * Kills the player when a collider tagged Player enters this trigger.
 */
using UnityEngine;

public class PlayerDie : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D other) {
        //killed player
        if (other.tag == "Player") {
            SingletonMono<PlayerMove>.instance.Die();
        }
    }
}
