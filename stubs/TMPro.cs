// Stand-in for TextMesh Pro's text component (TMPro): it keeps its text and colour.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
