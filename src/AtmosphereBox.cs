using UnityEngine;

public class AtmosphereBox : MonoBehaviour
{
    public static AtmosphereBox Main;

    void Awake()
    {
        Main = this;
    }

    public static void SetGlobalAtmosphere(EnumAtmosphere atmosphere)
    {
    }

    public void SetAtmosphere(int mode)
    {
    }
}
