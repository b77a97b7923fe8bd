// Stand-in for the tractor's driving controller (vehicle physics is not rebuilt): it keeps the control
// type that the settings send.
using UnityEngine;

public class CarController : MonoBehaviour
{
    public int controlType;

    void Type1()
    {
        controlType = 1;
    }

    void Type2()
    {
        controlType = 2;
    }

    void Type3()
    {
        controlType = 3;
    }
}
