// Stand-in for the TextMesh Pro text components (TMPro): they keep their text and colour; the
// input field has the end-of-edit event, which the host raises.
using UnityEngine;
using UnityEngine.Events;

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
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }
}
