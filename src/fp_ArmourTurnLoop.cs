/*
 * Fades an armour rattle in while the view turns fast and out when it slows. It reads the mouse or
 * joystick axes chosen by fp_Camera's static useJoystick.
 */
using UnityEngine;

public class fp_ArmourTurnLoop : MonoBehaviour
{

    float h;
    float y;

    public float camSpeed;

    public float rattleVolume;

    public AudioSource rattleSource;

    // Update is called once per frame
    void LateUpdate()
    {

        if (fp_Camera.useJoystick == false)
        {
            h = Input.GetAxis("Mouse X");
            y = Input.GetAxis("Mouse Y");
        }
        else
        {
            h = Input.GetAxis("Joy X");
            y = Input.GetAxis("Joy Y");
        }

        var camInput = new Vector2(h, y);

        camSpeed = camInput.magnitude;

        // The volume is applied before this frame's change, so the source lags one frame behind.
        rattleSource.volume = rattleVolume;

        // Above 0.3 input, volume rises 1 per second up to about 0.23; otherwise it falls twice as
        // fast.
        if (camSpeed > 0.3f)
        {
            if (rattleVolume < 0.23f)
            {
                rattleVolume += 1f * Time.deltaTime;

            }
        }
        else
        {
            if (rattleVolume > 0f)
            {
                rattleVolume -= 2f * Time.deltaTime;

            }

        }


    }
}
