// Stand-in for TextMeshPro's UI text (TMPro) and its base in UnityEngine.UI: the text and how many
// of its characters show. Nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour { }
}

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.UI.Graphic
	{
		public string text = "";
		public int maxVisibleCharacters = 99999;
	}
}
