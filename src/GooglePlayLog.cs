/*
 * Component with an OnClic handler; its Start, Update and OnClic bodies are empty.
 */
using UnityEngine;

public class GooglePlayLog : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void OnClic()
    {
    }
}
