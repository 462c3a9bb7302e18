// Stand-in for the CN Controls on-screen touchpad, a device: not rebuilt. The host sets the axes from
// the finger's position; GetAxis reads them back.
public class CNAbstractController : UnityEngine.MonoBehaviour
{
    public float horizontal;
    public float vertical;

    public float GetAxis(string axisName) => axisName == "Horizontal" ? horizontal : axisName == "Vertical" ? vertical : 0f;
}

public class CNTouchpad : CNAbstractController { }
