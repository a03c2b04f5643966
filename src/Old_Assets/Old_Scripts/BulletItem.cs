/*
 * Pickup that, when a player-tagged collider touches it, hides itself, sets that player's shoot
 * cooldown to zero for a set time, then sets it to 1 and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BulletItem : NetworkBehaviour {

    /// <summary>
    /// Seconds the zero cooldown lasts before being reset.
    /// </summary>
    [SerializeField] private float effect_duration = 1;

	
    //trigger enter
    private void OnTriggerEnter2D(Collider2D other_collider)
    {
        if (other_collider.tag == "Player")
        {
            //make invlisible and disable collider
            GetComponent<SpriteRenderer>().enabled = false;
            // Hidden and non-colliding rather than destroyed, because destroying the object would
            // stop the coroutine it runs.
            GetComponent<BoxCollider2D>().enabled = false;

            //start coroutine
            StartCoroutine(augment_bullet_cooldown(other_collider.GetComponent<PlayerController>()));
        }
    }

    //augment cooldown coroutine
    IEnumerator augment_bullet_cooldown(PlayerController effected_player)
    {
        //augment
        effected_player.shoot_cooldown = 0f;
        //wait
        yield return new WaitForSeconds(effect_duration);
        //undo change
        effected_player.shoot_cooldown = 1;

        Destroy(gameObject);
    }
}
