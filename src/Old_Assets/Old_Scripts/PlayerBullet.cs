/*
 * Networked projectile that removes itself after five seconds and, on touching any player other
 * than its shooter, stuns that player and knocks the flag loose if they held it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class PlayerBullet : NetworkBehaviour {
    //network
    [SyncVar] public NetworkInstanceId fired_player;

    //stun duration for hit player
    [SerializeField] private float hit_stun_duration = 1;

    void Start () {
        // Five seconds of lifetime, whether or not it hits anything.
        Destroy(gameObject, 5);
	}

    //trigger enter
    private void OnTriggerEnter2D(Collider2D other_collider)
    {
        //disregard non players
        if (other_collider.tag != "Player") { return; }
        //disregard self
        PlayerController effected_player = other_collider.GetComponent<PlayerController>();
        // Compared with the shooter id set on the server before spawning, so the player who fired
        // is ignored.
        if (effected_player.net_id == fired_player) { return; }

        Debug.Log("hit player");
        // Run on the hit player rather than on the bullet, so the stun still finishes if the
        // bullet is destroyed first.
        effected_player.StartCoroutine(hit_stun_player(effected_player));

        //drop flag
        if (FlagController.local_flag_instance.holding_player == effected_player)
        {
            Debug.Log("hit player with flag");
            FlagController.local_flag_instance.drop();
        }
    }

    //hit stun coroutine
    IEnumerator hit_stun_player(PlayerController effected_player)
    {
        //ignore collision between hit player and flag
        Physics2D.IgnoreCollision(
            effected_player.GetComponent<BoxCollider2D>(), 
            FlagController.local_flag_instance.GetComponent<BoxCollider2D>(), 
            true);
        //play animation
        effected_player.GetComponent<Animator>().SetTrigger("Derp");
        //wait a bit
        yield return new WaitForSeconds(hit_stun_duration);
        //undo ignore
        Physics2D.IgnoreCollision(
            effected_player.GetComponent<BoxCollider2D>(),
            FlagController.local_flag_instance.GetComponent<BoxCollider2D>(),
            false);
    }
}
