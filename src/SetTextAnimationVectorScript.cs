using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Permite mudar os textos durante a animação
/// </summary>
public class SetTextAnimationVectorScript : MonoBehaviour {
    public Text[] t;
    int index;

    /// <summary>
    /// Selects which entry of t the next __SetText call writes to; it must be a valid index into t
    /// or __SetText throws.
    /// </summary>
    public void __SetIndex(int i) {
        index = i;
    }

    public void __SetText(string text) {
        t[index].text = text;
    }
}
