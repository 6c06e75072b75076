/*
 * Each Action advances the ring one digit, from 0 through 9 and back to 0. It turns the ring 36
 * degrees, so ten steps make a full turn, and reports the new digit with this ring's index to the
 * dial box.
 */
using UnityEngine;

public class DialRingController : MonoBehaviour
{
    public DialBoxMasterController o_DBMController;

    public int v_DialIndex;
    private int v_CurrentDialNumber;

    //Sets the rotation and gets dial number

    private void Action()
    {
        if (v_CurrentDialNumber > 8)
        {
            v_CurrentDialNumber = 0;
        }
        else
            v_CurrentDialNumber++;

        transform.Rotate(Vector3.right * 36);
        o_DBMController.GetDial(v_CurrentDialNumber, v_DialIndex);
    }
}
