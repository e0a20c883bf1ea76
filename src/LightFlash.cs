/*
 * Fades a material colour back and forth between two colours; isShard edits the shared material
 * instead of an instance.
 */
using UnityEngine;

public class LightFlash : MonoBehaviour
{
    Material mat;
    public Color StartColor;
    public Color EndColor;
    public float During;
    public string ParamName;
    public bool isShard;

    void Start()
    {
        if (isShard)
            mat = this.transform.GetComponent<Renderer>().sharedMaterial;
        else
            mat = this.transform.GetComponent<Renderer>().material;
    }
    void Update()
    {
        // This gives 0 to 1 and back; for example, During 2 at time 3 gives 1/2 = 0.5.
        float param = Mathf.PingPong(Time.time, During) / During;
        mat.SetColor(ParamName, Color.Lerp(StartColor, EndColor, param));
    }

}
