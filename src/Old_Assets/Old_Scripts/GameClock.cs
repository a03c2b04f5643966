/*
 * Countdown shown in a UI Text: the server lowers the synced time each frame while every instance
 * displays it, and once it reaches zero the end-game text names the player with the highest score.
 */
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameClock : NetworkBehaviour {

    [SyncVar]
    private float game_time = 60;

    private Text clock_gui;

    private void Start() {
        clock_gui = GetComponent<Text>();
    }

    private void Update() {
        // Below -2 everything stops, so the clock keeps counting and the winner text keeps
        // refreshing for about two seconds past zero.
        if (game_time <= -2) { return; }
        clock_gui.text = game_time.ToString("##");
        check_end_game();
        if (!isServer) { return; }
        game_time = game_time - Time.deltaTime;
    }
    //check if game over
    private void check_end_game()
    {
        if (game_time <= 0)
        {
            uint max_score_player_index = 0;
            float max_score = 0;

            GameObject[] total_players = GameObject.FindGameObjectsWithTag("Player");
            for (int i = 0; i < total_players.Length; i++)
            {
                // Strictly greater, so on a tie the player found first keeps the win.
                if (total_players[i].GetComponent<PlayerController>().score > max_score)
                {
                    max_score = total_players[i].GetComponent<PlayerController>().score;
                    max_score_player_index = total_players[i].GetComponent<PlayerController>().net_id.Value;
                }
            }
            GameObject.Find("Canvas/End Game Text").GetComponent<Text>().text = "Game Over\nPlayer " + (max_score_player_index - 2) + " wins";

            

        }
    }
}
