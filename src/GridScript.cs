/*
 * Scrolls two materials' main textures vertically each frame, at a speed copied from the Manager
 * component on the main camera; the second texture scrolls roadMult times as fast. Start must run
 * FindStuff before SetSpeeds, because the speeds are read from that Manager, and it then leaves
 * the grid stopped. Move, Stop and Turbo only set the state that Update reads each frame. While
 * moving, the speed grows by accel each frame up to maxSpeed.
 */
using UnityEngine;

public class GridScript : MonoBehaviour {

    public Material mat;
    public Material matTwo;
    [SerializeField]
    private float speed;
    private float accel;
    public float roadMult = 2.0f;

    private GameObject cam;
    private GameObject road;
    private Manager manager;
    private float maxSpeed;
    private Vector2 change;

    private State state;
    private float tAmt;

    private enum State
    {
        Stop,
        Move,
        Turbo
    }

	void Start () {
        FindStuff();
	    SetSpeeds();
        Stop();
	}

    void Update()
    {
        if (state == State.Move)
        {
            speed += accel;
            if (speed >= maxSpeed)
            {
                speed = maxSpeed;
            }
            MoveGrid(speed);
        }
        else if (state == State.Turbo)
        {
            // Turbo raises speed and its cap by tAmt for this frame only, and takes both back
            // after scrolling. With speed 10, maxSpeed 12, tAmt 3 and accel 0.5, the grid scrolls
            // at 13.5 and speed is then stored as 10.5.
            speed += tAmt;
            maxSpeed += tAmt;
            speed += accel;
            if (speed >= maxSpeed)
            {
                speed = maxSpeed;
            }
            MoveGrid(speed);
            speed -= tAmt;
            maxSpeed -= tAmt;
        }
        else if (state == State.Stop)
        {
            // Do nothing, keep listening though
        } else
        {
            Debug.LogError("ERROR! The Grid's Enum State is all Fucked! ABORT!");
        }
    }


    void MoveGrid(float s)
    {
        float t = Time.deltaTime;

        // Each offset moves on from where it was by the frame's time times speed, so a speed
        // change only changes how fast the texture scrolls.
        float offset = Mathf.Repeat(-mat.GetTextureOffset("_MainTex").y + t * s, 1);

        change = new Vector2(0, -offset);

        mat.SetTextureOffset("_MainTex", change);

        // Same wrap as above, scaled by roadMult: at speed 5, with a 0.02 s frame and roadMult 2,
        // mat moves 0.1 and matTwo moves 0.2.
        offset = Mathf.Repeat(-matTwo.GetTextureOffset("_MainTex").y + t * s * roadMult, 1);

        change = new Vector2(0, -offset);

        matTwo.SetTextureOffset("_MainTex", change);
    }

    void FindStuff()
    {
        cam = GameObject.Find("Main Camera");
        manager = cam.GetComponent<Manager>();
        road = GameObject.Find("RoadGrid");
    }

    void SetSpeeds()
    {
        speed = manager.speed;
        accel = manager.accel;
        maxSpeed = manager.maxSpeed;
        tAmt = manager.turboAmount;
    }

    public void Move()
    {
        state = State.Move;
    } 

    public void Stop()
    {
        state = State.Stop;
    }

    public void Turbo()
    {
        state = State.Turbo;
    }

}
