/*
 * Moves a tree object toward negative z at a speed taken from the Manager, and keeps its height
 * level with the Road object. Its Rigidbody velocity is set again every frame from man.speed ×
 * speedMult. The tree disables itself when it touches an object tagged "enemy".
 */
using UnityEngine;

public class TreeScript : MonoBehaviour {
    Rigidbody rb;
    public float speedMult = 15;
    float speed;
    Manager man;
    GameObject road;
    Vector3 straight = Vector3.forward;
    Vector3 pos;
    // Use this for initialization
    public void Initialize () {
        rb = gameObject.GetComponent<Rigidbody>();
        man = GameObject.Find("Main Camera").GetComponent<Manager>();
        road = GameObject.Find("Road");
	}

	void Start () {
        Initialize();
    }
	
	// Update is called once per frame
	void Update () {
        pos = transform.position;
        // Pins the tree's height to the road's height so the two stay level.
        pos.y = road.gameObject.transform.position.y;
        transform.position = pos;
        speed = man.speed;
        straight.z = -speed;
        // For example, a speed of 2 gives a velocity of (0, 0, −30) with speedMult 15.
        rb.velocity = straight * speedMult;
	}

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.tag == "enemy")
        {
            this.gameObject.SetActive(false);
        }
    }
}
