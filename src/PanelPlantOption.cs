using UnityEngine;
using UnityEngine.UI;


public class PanelPlantOption : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
