/*
 * Keeps this object on BackMirrorPosition every frame and stores the player's speed in km/h (m/s
 * times 3.6). FixedUpdate sets DeltaPos to the change in local z since the stored value, which is
 * refreshed every delay seconds.
 */
using UnityEngine;

public class BackMirror : MonoBehaviour
{
    public Transform BackMirrorPosition;
    public float oldPosition;
    public float newPosition;
    internal float nextUsage;
    public float delay = 1f;
    public float DeltaPos;
    public GameObject BackCamera;
    public GameObject Player;
    public float TractorSpeed;


    void Start()
    {
        // Until the first refresh, oldPosition is 0, so DeltaPos equals the local z.
        nextUsage = Time.time + delay;
    }

    void Update()
    {
        gameObject.transform.position = BackMirrorPosition.position;
        gameObject.transform.rotation = BackMirrorPosition.rotation;
        TractorSpeed = Player.GetComponent<Rigidbody>().velocity.magnitude * 3.6f;
    }

    void FixedUpdate()
    {
        if (Time.time > nextUsage)
        {
            oldPosition = newPosition;
            nextUsage = Time.time + delay;
        }

        newPosition = gameObject.transform.localPosition.z;
        DeltaPos = (newPosition - oldPosition);
    }


}
