using UnityEngine;

public class Obstacles : MonoBehaviour {

    // num values
    public float speedMult = 20;
    private float speed;
    private Vector3 straight = Vector3.forward;

    // object references
    private Rigidbody rb;

    // script references
    private Manager man;
    
    // vectors 
    private Vector3 pos;   // local pos. 

    // bool
    private bool hit;

    // Use this for initialization
    public void Initialize ()
    {
        // this gets reference to this object's rb
        rb = this.gameObject.GetComponent<Rigidbody>();

        // gets the reference to the "Manager" script to get handle on speeds
        man = GameObject.Find("Main Camera").GetComponent<Manager>();

        hit = false;
    }

    public void WakeUp ()
        {
        }

	// Use this for initialization
	void Start () {
        Initialize();
	}

    // Update is called once per frame
    void Update() {
        GetHeight();
        GetSpeed();

        // With road speed 0.5 and speedMult 20, velocity is (0, 0, -10).
        rb.velocity = (straight * speedMult);
    }

    // Set's the height to match the Current Road's height
    void GetHeight () {
        pos = this.transform.position;
        // Height is overwritten every frame, so any vertical physics motion is discarded.
        pos.y = man.RoadHeight();
        this.transform.position = pos;
    }

    // Gets the speed of the road
    void GetSpeed () {
        //set the velocities
        speed = man.speed;

        // Negative so obstacles travel toward the player.
        straight.z = (-speed);
    }

    // collision detection
    private void OnCollisionEnter(Collision col) 
    {
        if (col.gameObject.tag == "Player" && !hit) {
            man.DamagePlayer();
            // Only Initialize clears this, so each obstacle damages the player once.
            hit = true;
        } else if (col.gameObject.tag == "enemy")
        {
            this.gameObject.SetActive(false);
        }
    }
}
