/*
 * Steers a player object from a touchpad inside a box-shaped play area. While the state is moving,
 * each physics step turns the pad axes into small changes of the player's rotation, clamped to
 * limits. After Straightening is called, a coroutine waits resetWait seconds and then the rotation
 * eases back toward the straight reference. Move takes its direction from which way the object
 * faces and its speed from how far it is turned. The new position is clamped to bounds that depend
 * on whether the vehicle is driving or flying. Collisions with bullets and cassettes are handed to
 * the Manager found on Main Camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public float rotationSpeed = 5f;
    /// <summary>
    /// Starts as driving because that is the enum's first value, so the first SetBoundaries call in
    /// Start uses the driving box.
    /// </summary>
    VehicleState vState;
    public float masterSpeed = 1f;
    public float xMult = 2f;
    public float yMult = 0.5f;
    public float resetMult = 2f;
    public float resetWait = 0.5f;
    public CNAbstractController pad;
    public GameObject player;
    public GameObject straight;
    Quaternion straightRot;
    /// <summary>
    /// Set by ResetAngle once the straightening delay has passed, and cleared by Moving so that
    /// each new straighten waits again.
    /// </summary>
    bool straightCheck;
    float yDelta;
    float xDelta;
    public float maxY = 5f;
    public float maxX = 10f;
    public float maxDriveX = 4f;
    public float maxZ = 1f;
    public float maxYaw = 10f;
    public float maxPitch = 10f;
    Vector3 newPos;
    Vector3 xMove;
    Vector3 yMove;
    Quaternion rot;
    float xSpeed;
    float ySpeed;
    float zAlpha;
    float yAlpha;
    float minY;
    float minX;
    float minDriveX;
    float minZ;
    float minYaw;
    float minPitch;
    Vector3 pos;
    Vector3 minPos;
    Vector3 maxPos;
    Vector3 centerPos;
    Quaternion maxRot;
    Quaternion minRot;
    Movement state;
    Manager manager;
    bool inverted;
    public GameObject smallBoost;
    public GameObject bigBoost;
    public AudioClip smallBoostNoise;
    AudioSource audio;
    // Use this for initialization
    void Start()
    {
        // Must run before any movement, because Move clamps against minPos and maxPos.
        SetBoundaries();
        // Both the rest rotation and the centre position are read from the straight object once,
        // at start.
        straightRot = straight.transform.rotation;
        centerPos = straight.transform.position;
        FindStuff();
        CheckInversion();
    }
    void FindStuff() {
        manager = GameObject.Find("Main Camera").GetComponent<Manager>();
        audio = gameObject.GetComponent<AudioSource>();
    }
    void CheckInversion() {
        inverted = manager.GetInverted();
    }
    private void FixedUpdate()
    {
        // With no pad, nothing moves that step; the touchpad is looked up by object name and tried
        // again on the next step.
        if (pad != null)
        {
            if (state == Movement.moving)
            {
                ChangeAngles();
            }
            else if (state == Movement.straighten && !straightCheck)
            {
                // Runs while straightening until ResetAngle's wait sets straightCheck; until then
                // the tilt is kept.
                StartCoroutine("ResetAngle");
            }
            else if (state == Movement.straighten && straightCheck)
            {
                // Once the wait is over, pending waits are cancelled and the tilt eases back on
                // every step.
                StopCoroutine("ResetAngle");
                DechangeAngles();
            }
            AngleCheck();
            Move(xMove, yMove);
        }
        else
        {
            pad = GameObject.Find("CNTouchpad").GetComponent<CNTouchpad>();
            Debug.LogError("There's no touchpad, fool");
            
        }
    }
    void SetBoundaries()
    {
        minZ = -maxZ;
        minX = -maxX;
        minDriveX = -maxDriveX;
        minY = -maxY;
        // The driving box keeps y between 0 and 2, while flying uses the symmetric plus or minus
        // maxY.
        if (vState == VehicleState.driving)
        {
            minPos = new Vector3(minDriveX, 0, minZ);
            maxPos = new Vector3(maxDriveX,2, maxZ);
        }
        else if (vState == VehicleState.flying)
        {
            minPos = new Vector3(minX, minY, minZ);
            maxPos = new Vector3(maxX, maxY, maxZ);
        }
        else
        {
            Debug.Log("tried to set player boundaries, but vehicle state is not set");
        }
        minYaw = -maxYaw;
        minPitch = -maxPitch;
        // These limits act on the raw x and y quaternion components, which ChangeAngles clamps
        // directly, so each is that component of a turn of maxYaw or maxPitch degrees.
        maxRot.y = Quaternion.Euler(0, maxYaw, 0).y;
        minRot.y = Quaternion.Euler(0, minYaw, 0).y;
        maxRot.x = Quaternion.Euler(maxPitch, 0, 0).x;
        minRot.x = Quaternion.Euler(minPitch, 0, 0).x;
    }
    void ChangeAngles()
    {
        if(vState == VehicleState.flying)
        {
            // Axis values are scaled by rotationSpeed and the step time, then added straight onto
            // quaternion components rather than angles.
            yDelta = pad.GetAxis("Vertical") * rotationSpeed * Time.deltaTime; 
            xDelta = pad.GetAxis("Horizontal") * rotationSpeed * Time.deltaTime;
            rot = player.transform.rotation;
            // Vertical input lowers x, so pushing up pitches the other way from the raw axis sign.
            rot.x -= yDelta;
            rot.y += xDelta;
            rot.x = Mathf.Clamp(rot.x, minRot.x, maxRot.x);
            rot.y = Mathf.Clamp(rot.y, minRot.y, maxRot.y);
            player.transform.rotation = rot;
        }
        else if (vState == VehicleState.driving)
        {
            // Driving only yaws, at 80% of the rate, and the inverted setting from Manager flips
            // only this direction.
            xDelta = pad.GetAxis("Horizontal") * rotationSpeed * Time.deltaTime * 0.8f;
            if (inverted) { xDelta *= -1; }
            rot = player.transform.rotation;
            rot.y += xDelta;
            rot.y = Mathf.Clamp(rot.y, minRot.y, maxRot.y);
            player.transform.rotation = rot;
        }
    }
    void DechangeAngles()
    {
        rot = player.transform.rotation;
        // Each step closes a fixed share of the gap: inside FixedUpdate deltaTime is the fixed
        // step, for example 0.02 × resetMult 2 closes 4% per step.
        rot.x = Mathf.Lerp(rot.x, straightRot.x, Time.deltaTime * resetMult);
        rot.y = Mathf.Lerp(rot.y, straightRot.y, Time.deltaTime * resetMult);
        player.transform.rotation = rot;
    }

    void AngleCheck()
    {
        if (vState == VehicleState.flying)
        {
            // The sign of this dot product chooses the vertical direction: if the object's up
            // leans toward world forward it moves down, otherwise up.
            zAlpha = Vector3.Dot(transform.up, Vector3.forward);

            if (zAlpha >= 0)
            {
                yMove = new Vector3(0, -masterSpeed, 0);
            }
            else
            {
                yMove = new Vector3(0, masterSpeed, 0);
            }
        }

        // If forward points at all toward world right it moves right, otherwise left; magnitude
        // comes later from FindSpeeds.
        yAlpha = Vector3.Dot(transform.forward, Vector3.right);

        if (yAlpha >= 0)
        {
            xMove = new Vector3(masterSpeed,0,0);
        }
        else
        {
            xMove = new Vector3(-masterSpeed, 0, 0);
        }
    }


    void FindSpeeds()
    {
        // Uses the tangent of the raw quaternion component: a 10° yaw gives y ≈ sin 5° ≈ 0.087, so
        // xSpeed ≈ 1 × 0.087 × 2 ≈ 0.17 per second.
        xSpeed = Mathf.Abs(masterSpeed * Mathf.Tan(transform.rotation.y) * xMult);
        ySpeed = Mathf.Abs(masterSpeed * Mathf.Tan(transform.rotation.x) * yMult);
    }
    void Move(Vector3 xDir, Vector3 yDir)
    {
        FindSpeeds();
        pos = transform.position;
        // yDir is used only while flying, so a stale yMove has no effect while driving.
        if (vState == VehicleState.flying)
        {
            pos += yDir * ySpeed * Time.deltaTime;
            pos.y = Mathf.Clamp(pos.y, minPos.y, maxPos.y);
        }
       
        pos += xDir * xSpeed * Time.deltaTime;
        pos.x = Mathf.Clamp(pos.x, minPos.x, maxPos.x);
        // z is clamped every step even though Move never adds to it.
        pos.z = Mathf.Clamp(pos.z, minPos.z, maxPos.z);
        transform.position = pos;
    }
    public void Moving()
    {
        state = Movement.moving;
        straightCheck = false;

    }
    public void Straightening()
    {
        state = Movement.straighten;
    }
    IEnumerator ResetAngle()
    {
        // Delay before straightening starts, in seconds of scaled time.
        yield return new WaitForSeconds(resetWait);
        straightCheck = true;
    }

    private void OnCollisionEnter(Collision col)
    {
        // Enemy contact takes no action here.
        if (col.gameObject.tag == "Enemy")
        {
           
        }

        else if (col.gameObject.tag == "EnemyBullet")
        {
            manager.DamagePlayer();
            col.gameObject.SetActive(false);
            
        }
        else if (col.gameObject.tag == "Cassette")
        {
            manager.PowerUp();
            col.gameObject.SetActive(false);
        }
    }
    public void DriveState()
    {
        // Clearing both move vectors stops leftover drift when switching to driving; boundaries
        // are not recomputed here.
        xMove = Vector3.zero;
        yMove = Vector3.zero;
        state = Movement.moving;

        vState = VehicleState.driving;
    }
    IEnumerator ResetPlace()
    {
        state = Movement.reset;
        // Eases a tenth of a frame's time toward the centre each frame, and loops until the
        // position equals centerPos exactly.
        while (transform.position != centerPos)
        {
            transform.position = Vector3.Lerp(transform.position, centerPos, Time.deltaTime / 10);
            yield return null;
        }
        // After the pause, the driving bounds are set again before control returns to moving.
        yield return new WaitForSeconds(2);
        SetBoundaries();
        state = Movement.moving;
        vState = VehicleState.driving;
        StopCoroutine(ResetPlace());
    }

    public void ResetPosition(bool b)
    {
        // Snaps to a fixed spawn point with straight rotation; b decides whether the object stays
        // active.
        transform.position = new Vector3(0, 5, 0);
        transform.rotation = straightRot;
        xMove = Vector3.zero;
        yMove = Vector3.zero;
        gameObject.SetActive(b);
    }
    public void FlyState()
    {
        
        vState = VehicleState.flying;
        SetBoundaries();
       
    }
    public void SmallBoost()
    {
        float l = manager.boostLvl;
        // Shake strength grows with the boost level: at level 2, a = 0.07.
        float a = (l * 0.01f) + 0.05f;
        l++;
        // Continuing the example, l becomes 3, so sMult = 0.21 × 10 = 2.1.
        float sMult = a * l;
        sMult *= 10;
        manager.NewShake(a, sMult);
        StartCoroutine(Boosh());
    }
    IEnumerator Boosh()
    {
        if (!smallBoost.activeInHierarchy) { smallBoost.SetActive(true); }
        audio.PlayOneShot(smallBoostNoise);
        yield return new WaitForSeconds(manager.littleBoostWait);
        // The boost effect stays visible after the wait unless the Manager's boost level is 1 or
        // lower.
        if (manager.boostLvl <= 1)
        {
            smallBoost.SetActive(false);
        }
        StopCoroutine(Boosh());

    }

    /// <summary>
    /// reset is set only by ResetPlace; FixedUpdate neither turns nor straightens in that state,
    /// but it still moves.
    /// </summary>
    enum Movement
    {
        moving,
        straighten,
        reset
    }
}
