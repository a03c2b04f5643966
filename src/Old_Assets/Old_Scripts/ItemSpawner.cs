using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#pragma warning disable 649
public class ItemSpawner : MonoBehaviour {

    [SerializeField] private GameObject[] spawnable_items;

    [SerializeField] private float spawn_interval = 1;

    [SerializeField] private GameObject spawned_item;

    private bool can_spawn = true;

    // Update is called once per frame
    void Update()
    {
        // Only the server spawns items, and clients see them through NetworkServer.Spawn.
        if (!NetworkServer.active) { return; }
        //spawn item if there isn't one
        if (!spawned_item && can_spawn)
        {
            StartCoroutine(spawn_item());   
            //prevent multiple spawns
            can_spawn = false;
        }
        // B starts an extra spawn whatever can_spawn is, and each extra spawn overwrites
        // spawned_item.
        if (Input.GetKeyDown(KeyCode.B))
        {
            StartCoroutine(spawn_item());
        }
    }

    //item spawner coroutine
    IEnumerator spawn_item()
    {
        // The wait comes before the position is computed, so the midpoint uses where players are
        // at spawn time.
        yield return new WaitForSeconds(spawn_interval);

        //find players
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");

        Vector3 spawn_position = Vector3.zero;
        //find position
        foreach (GameObject player in players)
        {
            spawn_position += player.transform.position;
        }
        //add flag pos
        spawn_position += FlagController.local_flag_instance.transform.position;

        //get midpoint
        spawn_position /= (players.Length+1);

        // Worked example: players at (0,0) and (4,0) with the flag at (2,6) give (6,6)/3 = (2,2).
        // This depends on FlagController.local_flag_instance being set in its Awake.
        spawned_item = (GameObject)Instantiate(spawnable_items[Random.Range(0, spawnable_items.Length)], spawn_position, Quaternion.identity);
        //spawn
        NetworkServer.Spawn(spawned_item);
        //allow to spawn again
        can_spawn = true;
    }
}
