/*
 * Each frame turns this object to face RomorkObject while RemorkConnection reports no connection,
 * and ParkPosition once it does.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArrowGuide : MonoBehaviour
{
    public Transform target;
    public Transform RomorkObject;
    /// <summary>
    /// Static, so one value is shared by every instance.
    /// </summary>
    public static Transform ParkPosition;


    void Update()
    {
        if(!RemorkConnection.RConnection.connection)
        {
            target = RomorkObject;
        }

        if (RemorkConnection.RConnection.connection)
        {
            target = ParkPosition;
        }

        gameObject.transform.LookAt(target);
    }
}
