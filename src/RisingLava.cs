/*
 * While isEnabled is set, moves this object up by speed units per second; with stopAt on, it turns
 * itself off once it passes stopHeight.
 */
using ChromaCore.Game;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RisingLava : MonoBehaviour
{
    public float speed;
    public bool isEnabled;

    public bool stopAt;
    public float stopHeight;

    void Update()
    {
        if(isEnabled)
        {
            if(stopAt){
                if(transform.position.y > stopHeight)
                    isEnabled = false;
            }
            // The step still runs in the frame that disables it, so the object ends slightly above
            // stopHeight.
            transform.Translate(0, speed * Time.deltaTime, 0);
        }
    }
}
