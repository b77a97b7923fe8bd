/*
 * A static fail flag, one value shared by every car.
 */
using UnityEngine;

public class CarCollider : MonoBehaviour
{
    public static bool fail;
}
