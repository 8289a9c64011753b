/*
 * Holds a label for a Button object; Init writes the given name into it.
 */
using UnityEngine;
using UnityEngine.UI;
using RibotFramework;

[RequireComponent(typeof(Button))]
public class ButtonInfos : MonoBehaviour
{
    [SerializeField] Text buttonLabel;

    public void Init(string name)
    {
        buttonLabel.text = name;
    }
}
