/*
 * Capture flag: a player touching it takes hold, and each physics step the holder gains score and
 * the flag's parent follows them, until drop is called or the holder is destroyed. The latest
 * instance to wake is published as a static for other scripts.
 */
using UnityEngine;
#pragma warning disable 649

public class FlagController : MonoBehaviour {

    public bool grabbed = false;

    [SerializeField] private float score_given = 1;

    public PlayerController holding_player = null;

    private ParticleSystem particle_system;

    //static control
    public static FlagController local_flag_instance = null;

    private void Awake()
    {
        // Each instance's Awake overwrites this, so with several flags only the last one is
        // reachable.
        local_flag_instance = this;
    }

    //initilize
    void Start () {
        particle_system = GetComponentInParent<ParticleSystem>();
	}
	
	void FixedUpdate () {
		if (!grabbed) { return; }
        // Unity's null check is also true once the holding player's object has been destroyed.
        if (!holding_player) { drop(); return; }
        holding_player.score += score_given;
        transform.parent.transform.position = holding_player.gameObject.transform.position;
            
    }

    //trigger enter
    private void OnTriggerEnter2D(Collider2D other_collider)
        {
            if (other_collider.tag == "Player")
            {
            //already grabbed
            if (grabbed)
            {
                return;
            }
            particle_system.Stop();
            grabbed = true;
            holding_player = other_collider.GetComponent<PlayerController>();
        }
    }

    //drops flag
    public void drop()
    {
        particle_system.Play();
        holding_player = null;
        grabbed = false;
    }
}
