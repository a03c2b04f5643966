/*
 * Runs xUnit facts against the example's scene. xUnit creates a new GameTests for every fact, so
 * the constructor's Game.Build resets the engine's static scene, time and net ids before each one.
 * Each fact then plays typed lines through Game.Play and checks positions, scores, texts and what
 * the scene holds. All engine state is static, so parallel runs are switched off for the assembly.
 * Each played frame adds 0.02 s, so 50 frames make one second.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//each test builds the example's scene anew and plays typed lines into it
public class GameTests
{
    /// <summary>
    /// Player one at x 0 is the local player; player two starts at x 8, on the flag pole.
    /// </summary>
    readonly PlayerController one, two;
    readonly FlagController flag;

    public GameTests()
    {
        Game.Build();
        (one, two) = (Game.players[0], Game.players[1]);
        flag = FlagController.local_flag_instance;
    }

    static GameObject[] Bullets() => Host.scene.Where(g => g.GetComponent<PlayerBullet>()).ToArray();
    static GameObject[] Items() => Host.scene.Where(g => g.GetComponent<BulletItem>() || g.GetComponent<SpeedItem>()).ToArray();
    /// <summary>
    /// Index 0 is the bullet item and index 1 the speed item; the copy joins the scene.
    /// </summary>
    static GameObject Place(int item, Vector3 at) => (GameObject)Object.Instantiate(Game.items[item], at, Quaternion.identity);

    [Fact]
    public void local_player_moves_with_wasd_at_move_speed()
    {
        // The expected 2 units on each axis equal 25 × 0.02 × 4, one frame fewer than the 26
        // played, which fits Host.Step moving bodies before it runs Update.
        Game.Play("26 D W");
        Assert.Equal(2, one.transform.position.x, 3);
        Assert.Equal(2, one.transform.position.y, 3);
        Game.Play("1 A S");
        Assert.Equal(new Vector2(-4, -4), one.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(new Vector3(8, 0, 0), two.transform.position);
    }

    [Fact]
    public void click_fires_a_bullet_toward_the_mouse_once_per_cooldown()
    {
        Game.Play("1 click 3 4");
        var bullet = Bullets().Single();
        // ScreenToWorldPoint returns the mouse point unchanged, so the click aims at world point
        // (3, 4) from player one at the origin.
        Assert.Equal(new Vector2(3, 4), bullet.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(one.net_id, bullet.GetComponent<PlayerBullet>().fired_player);
        Game.Play("1 click 3 4");
        Assert.Single(Bullets());
        // 50 frames make 1 s, which clears the cooldown that blocked the second click.
        Game.Play("50");
        Game.Play("1 click 3 4");
        Assert.Equal(2, Bullets().Length);
    }

    [Fact]
    public void players_get_their_colours_and_score_texts()
    {
        Game.Play("3");
        Assert.Equal(Color.red, one.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.green, two.GetComponent<SpriteRenderer>().color);
        Assert.Equal(new[] { "You: 0", "2" }, Game.scores.Take(2).Select(t => t.text));
    }

    [Fact]
    public void touching_the_free_flag_grabs_it_scores_and_carries_it()
    {
        // Player two overlaps the pole from the first frame, so one frame is enough for it to take
        // the flag.
        Game.Play("1");
        Assert.Same(two, flag.holding_player);
        Assert.False(flag.GetComponentInParent<ParticleSystem>().isPlaying);
        Game.Play("10");
        Assert.Equal(10, two.score);
        two.transform.position = new Vector3(8, 3, 0);
        Game.Play("1");
        Assert.Equal(new Vector3(8, 3, 0), flag.transform.position);
    }

    [Fact]
    public void a_bullet_knocks_the_flag_off_its_holder_and_expires()
    {
        // Clicking at (8, 0) aims the bullet at player two; the 50 frames that follow give it one
        // second to arrive.
        Game.Play("1 click 8 0");
        Game.Play("50");
        Assert.Null(flag.holding_player);
        Assert.True(flag.GetComponentInParent<ParticleSystem>().isPlaying);
        Assert.Equal(new[] { "Derp" }, two.GetComponent<Animator>().triggers);
        // 250 more frames add 5 s, after which no bullet is left in the scene.
        Game.Play("250");
        Assert.Empty(Bullets());
    }

    [Fact]
    public void a_player_hit_just_before_the_bullet_expires_can_take_the_flag_again()
    {
        Game.Play("1 click 1.6 0");
        Game.Play("250");
        Assert.Null(flag.holding_player);
        Game.Play("50");
        Assert.Same(two, flag.holding_player);
    }

    [Fact]
    public void bullet_item_lifts_the_shoot_cooldown_for_a_while()
    {
        // Placed on player one, the item overlaps on the next frame; after 55 more frames (1.1 s)
        // the effect has ended and the item is gone.
        var item = Place(0, one.transform.position);
        Game.Play("1");
        Assert.Equal(0, one.shoot_cooldown);
        Game.Play("55");
        Assert.Equal(1, one.shoot_cooldown);
        Assert.False(item);
    }

    [Fact]
    public void speed_item_multiplies_move_speed_for_a_while()
    {
        var item = Place(1, one.transform.position);
        Game.Play("1");
        Assert.Equal(8, one.move_speed);
        Game.Play("55");
        Assert.Equal(4, one.move_speed);
        Assert.False(item);
    }

    [Fact]
    public void spawner_puts_items_between_players_and_flag()
    {
        // With the server inactive, 55 frames (1.1 s) spawn nothing.
        NetworkServer.active = false;
        Game.Play("55");
        Assert.Empty(Items());
        NetworkServer.active = true;
        Game.Play("55");
        var first = Items().Single();
        // 16/3 is the mean x of the players at 0 and 8 and the flag at 8: (0 + 8 + 8) / 3.
        Assert.Equal(new Vector3(16 / 3f, 0, 0), first.transform.position);
        Game.Play("1 B");
        Game.Play("55");
        Assert.Equal(2, Items().Length);
        one.transform.position = first.transform.position;
        Game.Play("110");
        Assert.DoesNotContain(first, Items());
        Assert.Single(Items());
    }

    [Fact]
    public void clock_counts_down_and_names_the_top_scorer()
    {
        Game.Play("50");
        // After one second the clock reads 59; the next 3000 frames add 60 s.
        Assert.Equal("59", Game.clock.text);
        Game.Play("3000");
        Assert.Equal("Game Over\nPlayer 2 wins", Game.end_text.text);
    }

    [Fact]
    public void quit_quits_the_application()
    {
        Game.Play("quit");
        Assert.True(Application.isQuitting);
    }

    [Fact]
    public void a_bullet_does_not_hit_its_own_shooter()
    {
        // A bullet fired straight up starts on its shooter, yet player one gets no trigger.
        Game.Play("1 click 0 5");
        Game.Play("5");
        Assert.Empty(one.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void the_flag_comes_loose_when_its_holder_leaves()
    {
        Game.Play("1");
        // Destroy only queues the object; it leaves the scene once a later Step passes its due
        // time, so two frames are played before the check.
        Object.Destroy(two.gameObject);
        Game.Play("2");
        Assert.Null(flag.holding_player);
    }

    [Fact]
    public void a_held_flag_is_not_taken_by_a_second_player()
    {
        Game.Play("1");
        // Moving player one onto the pole must not take the flag from player two.
        one.transform.position = new Vector3(8, 0, 0);
        Game.Play("1");
        Assert.Same(two, flag.holding_player);
    }

    [Fact]
    public void a_player_past_net_id_6_takes_the_score_error_text()
    {
        // Two bare spawns take net ids 5 and 6 after clock 1, flag 2 and players 3 and 4, so the
        // third player gets 7.
        NetworkServer.Spawn(new GameObject("5"));
        NetworkServer.Spawn(new GameObject("6"));
        var third = Game.Player(0, false);
        Game.Play("1");
        Assert.Equal(Color.magenta, third.GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.magenta, Game.scores[4].color);
        Assert.Equal("0", Game.scores[4].text);
    }
}
