/*
 * On Awake, replaces the Text component's text with Lang.GetString of that text, which serves as
 * the key.
 */
using Priravia.Engine.Options;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.UI
{
    public class PlacedText : MonoBehaviour
    {
        protected void Awake()
        {
            Text text = this.GetComponent<Text>();
            text.text = Lang.GetString(text.text);
        }
    }
}
