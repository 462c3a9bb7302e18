using UnityEngine;

public class MountainScript : MonoBehaviour {

    //define
    private enum State {
        Stop,
        Move,
        Turbo
    }

    // set on start
    private State state;
    public Material mat;
    [SerializeField]
    private float speed;
    private float accel, maxSpeed, deltaTurbo;
    private Vector2 change;
    private GameObject cam;
    private Manager manager;

    // Use this for initialization
    void Start () {
        FindStuff();
        SetSpeeds();
        // Starts stopped, so the texture does not scroll until Move or Turbo is called.
        Stop();
    }
	
	// Update is called once per frame
	void Update () {

        // speed up until at max speed
        if (state == State.Move) {
            speed += accel;

            if (speed >= maxSpeed) {
                speed = maxSpeed;
            }

            MoveGrid(speed);
        } else
           // temporarily increase the max speed
           if (state == State.Turbo) {
            // go (hopefully) faster than normal
            speed += deltaTurbo;
            // Turbo raises speed and the cap only for this frame and removes both after MoveGrid,
            // so the stored values gain only accel per frame. With speed 0.5, maxSpeed 1,
            // deltaTurbo 0.3, the frame uses up to 1.3, then stores back to 0.5 + accel.
            maxSpeed += deltaTurbo;
            speed += accel;

            if (speed >= maxSpeed) {
                speed = maxSpeed;
            }

            MoveGrid(speed);

            speed -= deltaTurbo;
            maxSpeed -= deltaTurbo;
        } else
           // if for some why the state is wrong, log an error
           if (state != State.Stop) {
            Debug.LogError("ERROR! The Grid's Enum State is all Fucked! ABORT!");
        }
    }


    // Parallax!!!!!
    void MoveGrid(float s) {
        float t = Time.deltaTime;
        // The offset moves on by the frame's time times current speed, wrapped into [0, 1), so a
        // change of speed changes only how fast it scrolls. From 0.95, 0.5 s at 0.1 gives 0.0.
        float offset = Mathf.Repeat(change.x + t * s, 1f);

        change = new Vector2(offset, 0);

        mat.SetTextureOffset("_MainTex", change);
    }

    void FindStuff () {
        cam = GameObject.Find("Main Camera");
        manager = cam.GetComponent<Manager>();
    }
    
    void SetSpeeds() {
        //set the velocities
        speed = manager.speed;
        // Only speed and accel are scaled to a tenth; maxSpeed and turboAmount keep the manager's
        // values.
        speed *= .1f;
        accel = manager.accel;
        accel *= .1f;
        maxSpeed = manager.maxSpeed;
        deltaTurbo = manager.turboAmount;        
    }

    // to switch movement states
    public void Move() {
        state = State.Move;
    }

    void Stop() {
        state = State.Stop;
    }

    void Turbo() {
        state = State.Turbo;
    }


}
