 /*
  * Pickup that multiplies a touching player's move speed for a set time, then divides it back and
  * destroys itself.
  */
 using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class SpeedItem : NetworkBehaviour {

    /// <summary>
    /// A value of 1.5 turns move_speed 2 into 3, and the later division restores 2.
    /// </summary>
    [SerializeField] private float speed_multiplier = 1;
    [SerializeField] private float effect_duration = 1;

    //trigger enter
    private void OnTriggerEnter2D(Collider2D other_collider)
    {
        if (other_collider.tag == "Player")
        {
            //start coroutine
            StartCoroutine(augment_speed(other_collider.GetComponent<PlayerController>()));
            //disable item
            GetComponent<BoxCollider2D>().enabled = false;
            // Hidden and made non-colliding instead of destroyed, because destroying now would end
            // the coroutine before the speed is restored.
            GetComponent<SpriteRenderer>().enabled = false;
        }
    }
    //augment speed coroutine
    IEnumerator augment_speed(PlayerController effected_player)
    {
        //augment
        effected_player.move_speed *= speed_multiplier;
        //wait
        yield return new WaitForSeconds(effect_duration);
        //undo change
        effected_player.move_speed /= speed_multiplier;

        Destroy(gameObject);
    }
}
