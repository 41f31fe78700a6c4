/*
 * Accumulates scaled time and publishes it as the global shader float _CustomTime, so shaders can
 * animate at an adjustable speed, or freeze when speed is 0.
 */
using UnityEngine;

public class CustomTimeForShader : MonoBehaviour {

    public float speed;

    private float time;
    private int property;

    void Awake ()
    {
        property = Shader.PropertyToID("_CustomTime");
    }
	
	// Update is called once per frame
	void Update ()
    {
        time += Time.deltaTime * speed;
        Shader.SetGlobalFloat(property, time);
	}
}
