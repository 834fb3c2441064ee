using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One step of the parachute combo prompt.
/// </summary>
public class ComboInput : MonoBehaviour
{
    public Image ComboImage;
}
