using ChromaCore.Settings;
using UnityEngine;

public class CharCustom : MonoBehaviour
{
   /// <summary>
   /// Static, so one toggle recolors every CharCustom sprite at once.
   /// </summary>
   public static bool rgb = false; //if true it turns rainbow :3
    private Color rgbColor; //what rainbow color it will look like
    private float hue;
    void Start()
    {

    }
    void Update()
    {
        if (rgb) //check if bool is true
        {
            // The color applied is the one computed on the previous frame.
            gameObject.GetComponent<SpriteRenderer>().color = rgbColor; //sets sprite color to rainbow color 
            rgbColor = Color.HSVToRGB(hue, 1, 1); //rainbow color 
            if (hue < 1) //if hue is less then 1
            {
                // Hue climbs by 1/8 per second, so a full rainbow cycle takes about eight seconds.
                hue += Time.deltaTime / 8; //add deltaTime / 8 to hue if the bool is true 
            }
            else //if hue is more then 1
            {
                hue = 0; //hue is instantly 0 go back 
            }
        }
        else //if the bool isnt true
        {
            gameObject.GetComponent<SpriteRenderer>().color = Color.white; //make it the regular white
        }
    }
}
