/*
 * The trailer's hook and connection flag; Awake publishes the instance as RConnection, and
 * TerminateRemorkConnection clears the flag.
 */
using UnityEngine;

public class RemorkConnection : MonoBehaviour
{
    public static RemorkConnection RConnection;

    public bool connection;
    public GameObject RemorkHook;

    void Awake()
    {
        RConnection = this;
    }

    public void TerminateRemorkConnection()
    {
        connection = false;
    }
}
