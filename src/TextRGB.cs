using UnityEngine;
using TMPro;

/// <summary>
/// Cycles text colour red to green to blue and back, one step per frame.
/// </summary>
public class TextRGB: MonoBehaviour
{
    public Color color;

    /// <summary>
    /// The channels count from 0 to 255, one step a frame, and are scaled to 0..1 when applied.
    /// </summary>
    private void Start()
    {
        color.r = 255;
        color.a = 255;
    }
    void Update()
    {
        if (color.r > 0 && color.b == 0)
        {
            color.r -= 1;
            color.g += 1;
        }
        if (color.g > 0 && color.r == 0)
        {
            color.g -= 1;
            color.b += 1;
        }
        if (color.b > 0 && color.g == 0)
        {
            color.b -= 1;
            color.r += 1;
        }
    }

    /// <summary>
    /// Applied in LateUpdate so the text shows the colour after this frame's step.
    /// </summary>
    private void LateUpdate()
    {
        GetComponent<TMP_Text>().color = color / 255f;
    }
}
