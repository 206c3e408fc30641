// Stand-in for TextMeshPro's UI text: a uGUI graphic holding the string it shows.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }
}
