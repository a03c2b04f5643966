/*
 * Networked player: every instance keeps its score label updated, while only the locally owned one
 * reads keyboard movement and mouse clicks. A click sends a server command that spawns a bullet
 * aimed at the cursor, then a coroutine blocks further shots for shoot_cooldown seconds. Score,
 * move_speed and shoot_cooldown are public so pickups and the flag can change them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
#pragma warning disable 649

public class PlayerController : NetworkBehaviour {

    public float score = 0;

    public float move_speed = 1;
    public float shoot_cooldown = 1;

    private bool can_shoot = true;
    private Rigidbody2D rigid_body;

    [SerializeField] private PlayerBullet bullet_prefab;

    public byte player_number = 0;

    private Text player_score_gui;

    public NetworkInstanceId net_id;

    private void Start()
    {

        // Copied once here and used by bullets and the game clock to identify this player.
        net_id = GetComponent<NetworkIdentity>().netId;

        name = netId.Value.ToString();

        // Ids 3, 4 and 6 get a colour and ids 3 to 6 a score label by child index; any other id
        // turns magenta and takes the first label whose text is "Score Error".
        if (net_id.Value == 3)
        {
            GetComponent<SpriteRenderer>().color = Color.red;
            player_score_gui = GameObject.Find("Canvas/Player Scores").GetComponentsInChildren<Text>()[0];
        }
        else if (net_id.Value == 4)
        {
            GetComponent<SpriteRenderer>().color = Color.green;
            player_score_gui = GameObject.Find("Canvas/Player Scores").GetComponentsInChildren<Text>()[1];
        }
        else if (net_id.Value == 5)
        {
            player_score_gui = GameObject.Find("Canvas/Player Scores").GetComponentsInChildren<Text>()[2];
        }
        else if (net_id.Value == 6)
        {
            GetComponent<SpriteRenderer>().color = Color.cyan;
            player_score_gui = GameObject.Find("Canvas/Player Scores").GetComponentsInChildren<Text>()[3];
        }
        else
        {
            GetComponent<SpriteRenderer>().color = Color.magenta;
            //get dummy text
            foreach (Text score in GameObject.Find("Canvas/Player Scores").GetComponentsInChildren<Text>())
            {
                if (score.text == "Score Error")
                {
                    player_score_gui = score;
                    score.color = Color.magenta;
                    break;
                }
            }
        }

        //return if client doesn't have authority on this object
        if (!isLocalPlayer) { return; }

        // Only the local player fetches its rigidbody, since only it runs the movement code.
        rigid_body = GetComponent<Rigidbody2D>();
    }

    void Update () {
        update_score_gui();
        //do this block if this object is owned by the local client
        if (!isLocalPlayer) { return; }

        //get movement input
        rigid_body.velocity = get_movement_input();

        //shoot
        if (Input.GetMouseButtonDown(0) && can_shoot)
        {
            //find direction to shoot
            Vector2 shot_direction = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The vector is not normalised, so bullet speed equals the distance to the cursor:
            // clicking 3 units to the right gives velocity (3, 0).
            shot_direction -= (Vector2)transform.position;

            //spawn bullet
            Cmdfire_bullet(shot_direction);
            StartCoroutine(reload());
        }
	}

    IEnumerator reload()
    {
        can_shoot = false;
        // shoot_cooldown is read when each shot starts, so a pickup's change affects the next
        // shot, not one already waiting.
        yield return new WaitForSeconds(shoot_cooldown);
        can_shoot = true;
    }

    //update gui score
    private void update_score_gui()
    {
        if (isLocalPlayer)
        {
            // The cast drops the fraction, so a score of 12.9 shows as 12.
            player_score_gui.text = "You: " + (uint)score;
        }
        else
        {
            player_score_gui.text = "" + (uint)score;
        }

    }

    //gets input for movement controls
    private Vector2 get_movement_input()
    {
        // A wins over D and W over S when both are held; diagonals are not normalised, so
        // move_speed 2 with A and W gives (-2, 2).
        Vector2 input = Vector2.zero;

        //A (left)
        if (Input.GetKey(KeyCode.A)) {
            input.x = -move_speed;
        }
        //D (right)
        else if (Input.GetKey(KeyCode.D)) {
            input.x = move_speed;
        }

        //W (up)
        if (Input.GetKey(KeyCode.W)) {
            input.y = move_speed;
        }
        //S (down)
        else if (Input.GetKey(KeyCode.S))
        {
            input.y = -move_speed;
        }

        return input;
    }

    //command for firing bullet
    [Command]
    void Cmdfire_bullet(Vector2 shot_direction)
    {
        //spawn bullet
        GameObject bullet = (GameObject)Instantiate(bullet_prefab.gameObject, transform.position, Quaternion.identity);
        //add velocity to rigid body 2d
        bullet.GetComponent<Rigidbody2D>().velocity = shot_direction;
        // Set before Spawn so the shooter id goes out as part of the spawned bullet's synced
        // state.
        bullet.GetComponent<PlayerBullet>().fired_player = net_id;
        //spawn on server
        NetworkServer.Spawn(bullet);
    }
}
