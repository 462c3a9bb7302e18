/*
 * Moves the sun and a grid object up and down toward targets chosen by a small state machine.
 * Start puts it in Starting, and the public SunRise, SunSet and SunStay switch it to the other
 * states. Each frame, the active state eases the sun's y and the grid's y toward its own pair of
 * targets. Rising lifts the sun to maxHeight and lowers the grid to gridMin, Setting sends the
 * grid back to gridMax, and Stable leaves both where they are.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class SunScript : MonoBehaviour {
    public GameObject grid;
    public float maxHeight = 20;
    public float gridMax = -1;
    public float gridMed = -6;
    public float gridMin = -10;
    public float yOffset = 4;
    public float minBlur = 1;
    public float maxBlur = 2;
    float medHeight;
    float minHeight;
    float blurAmount = 1;
    Vector3 pos;
    enum State { Setting, Rising, Stable, Starting };
    State sunState;
    GameObject cam;
    GameObject cam2;
    Manager manager;
    BlurOptimized blur;
    // Use this for initialization
    void Start () {
        // Midpoint target for the opening rise: maxHeight 20 and yOffset 4 give 14.
        medHeight = (maxHeight / 2) + (yOffset);
        StartSun();
        FindStuff();
	}
    private void Update()
    {
        if (sunState == State.Starting)
        {
            pos = transform.position;
            // Lerp by the frame time moves a share of the remaining gap each frame, so the motion
            // slows as it nears the target; at 60 fps about 1/60 of the gap is closed.
            pos.y = Mathf.Lerp(pos.y, medHeight, Time.deltaTime);
            transform.position = pos;
            pos = grid.transform.position;
            pos.y = Mathf.Lerp(pos.y, gridMax, Time.deltaTime);
            grid.transform.position = pos;
        }
        else if (sunState == State.Setting)
        {
            pos = transform.position;
            pos.y = Mathf.Lerp(pos.y, minHeight, Time.deltaTime);
            transform.position = pos;
            pos = grid.transform.position;
            pos.y = Mathf.Lerp(pos.y, gridMax, Time.deltaTime);
            grid.transform.position = pos;
        }
        else if (sunState == State.Rising)
        {
            pos = transform.position;
            // Rising and Setting move the grid in opposite directions: Setting pushes it back up
            // to gridMax, while Rising sinks it to gridMin.
            pos.y = Mathf.Lerp(pos.y, maxHeight, Time.deltaTime);
            transform.position = pos;
            pos = grid.transform.position;
            pos.y = Mathf.Lerp(pos.y, gridMin, Time.deltaTime);
            grid.transform.position = pos;
        }
        else if (sunState == State.Stable)
        {
           
        }
        else
        {
            // Reached only if sunState holds a value outside the four named states.
            Debug.LogError("Sun Enum check is broken");
        }
    }

    void StartSun() {
        sunState = State.Starting;        
    }
    public void SunRise() {
        sunState = State.Rising;
    }
    public void SunSet() {
        sunState = State.Setting;
    }
    public void SunStay() {
        sunState = State.Stable;
    }
    void FindStuff() {
        // Both cameras are found by object name, and the Manager is taken from Main Camera.
        cam = GameObject.Find("Main Camera");
        cam2 = GameObject.Find("BackgroundCamera");
        manager = cam.gameObject.GetComponent<Manager>();
    }
    /// <summary>
    /// Snaps the sun's height straight to minHeight, without easing.
    /// </summary>
    void InitialSunPos() {
        pos = transform.position;
        pos.y = minHeight;
        transform.position = pos;
    }
}
