using UnityEngine;

public class SkyboxScript : MonoBehaviour {

    // objects
    private GameObject mainCam;
    
    // vectors
    private Vector3 camPos;
    private Vector3 origin;
    private Vector3 delta;

    // scalar values
    public float movementScale = .001f;

    // Use this for initialization
    void Start () {
        mainCam = GameObject.Find("Main Camera");
        // Captured once; later camera moves are measured against this.
        origin = mainCam.transform.position;
    }

    // updated during Fixed time
    private void FixedUpdate()
    {
        // get position of camera
        camPos = mainCam.transform.position;

        // this value is the distance from the origin,
        // ...Scaled down to look like all is distant.
        camPos *= movementScale;

        // The x flip below also negates the origin's x. With origin x 5, camera x 1000 and scale
        // .001, x ends at -6.
        camPos += origin;
        // add back the offset between this object's origin,
        // ...and the Main Camera's origin.

        // flip the image so it isnt inverted (vs infront of)
        camPos.x *= -1;

        // set the position if this background object to camera's                      ;)
        this.gameObject.transform.position = camPos;

        // set's the rotation of the camera to look like the same.
        this.gameObject.transform.rotation = mainCam.gameObject.transform.rotation;
    }
}
