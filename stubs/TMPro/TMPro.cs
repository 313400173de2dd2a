// Stand-in for the TextMesh Pro text components (TMPro): they keep their text and colour.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TMP_InputField : Behaviour
    {
        public string text = "";
    }
}
