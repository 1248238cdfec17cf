using UnityEngine;

/// <summary>
/// The atmosphere layer: one child per EnumAtmosphere mode, in the enum's order; only the child of
/// the current mode is shown.
/// </summary>
public class AtmosphereBox : MonoBehaviour
{
    public static AtmosphereBox Main;

    static EnumAtmosphere globalAtmosphere = EnumAtmosphere.SUN;

    void Awake()
    {
        Main = this;
    }

    void Start()
    {
        SetAtmosphere((int)globalAtmosphere);
    }

    /// <summary>
    /// Keeps the handshake's mode for the box that starts later, and shows it on the box already there.
    /// </summary>
    public static void SetGlobalAtmosphere(EnumAtmosphere atmosphere)
    {
        globalAtmosphere = atmosphere;
        if (Main)
        {
            Main.SetAtmosphere((int)atmosphere);
        }
    }

    public void SetAtmosphere(int mode)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i == mode);
        }
    }
}
