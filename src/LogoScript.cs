/*
 * Turns the object this is attached to toward one of four reference rotations, chosen by the
 * current state, and eases it a little further every frame. The targets are read once in Start
 * from the four assigned objects, so moving those objects later changes nothing. Showing and
 * Hiding switch the state at once, while Playing switches it only after a five-second coroutine
 * wait.
 */
using UnityEngine;
using System.Collections;

public class LogoScript : MonoBehaviour {

    public GameObject straight;
    public GameObject notStraight;
    public GameObject up;
    public GameObject down;
    private UIState uiState;

    private Quaternion rot;
    private Quaternion straightRot;
    private Quaternion notRot;
    private Quaternion upRot;
    private Quaternion downRot;

    // Use this for initialization
    void Start () {
        rot = this.gameObject.transform.rotation;
        straightRot = straight.gameObject.transform.rotation;
        notRot = notStraight.gameObject.transform.rotation;
        upRot = up.gameObject.transform.rotation;
        downRot = down.gameObject.transform.rotation;
    }
	
	// Update is called once per frame
	void Update () {
	    // uiState starts at its default, showing, so the logo eases toward straightRot until a
	    // method changes it. Lerp by Time.deltaTime closes that fraction of the remaining angle
	    // each frame, about 1/60 at 60 fps, so the turn slows as it nears the target.
	    if (uiState == UIState.showing)
        {
            rot = this.gameObject.transform.rotation;
            rot = Quaternion.Lerp(rot, straightRot, Time.deltaTime);
            this.gameObject.transform.rotation = rot;
        } 
        else if (uiState == UIState.hiding)
        {
            rot = this.gameObject.transform.rotation;
            rot = Quaternion.Lerp(rot, notRot, Time.deltaTime);
            this.gameObject.transform.rotation = rot;
        }
        else if (uiState == UIState.playing)
        {
            rot = this.gameObject.transform.rotation;
            rot = Quaternion.Lerp(rot, upRot, Time.deltaTime);
            this.gameObject.transform.rotation = rot;
        }
        else if (uiState == UIState.options)
        {
            rot = this.gameObject.transform.rotation;
            rot = Quaternion.Lerp(rot, downRot, Time.deltaTime);
            this.gameObject.transform.rotation = rot;
        } else
        {
            Debug.Log("something's wrong with the logo enum check");
        }
	}

    public void Showing()
    {
        uiState = UIState.showing;
    }

    public void Hiding()
    {
        uiState = UIState.hiding;
    }

    public void Playing()
    {
        StartCoroutine(SpinWait(5.0f));
    }

    /// <summary>
    /// A call to Showing or Hiding during this wait is overwritten when the wait ends.
    /// </summary>
    IEnumerator SpinWait(float i)
    {
        yield return new WaitForSeconds(i);
        uiState = UIState.playing;
    }

    public void Scoring()
    {
        
    }

    private enum UIState
    {
        showing,
        hiding,
        playing,
        options
    }
}
